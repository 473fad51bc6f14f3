/*
 * Moves an obstacle left by movVel every frame while easing its height toward destHeight, which
 * ComputeDestHeight sets. It also eases its z rotation toward 180 degrees when upFloor is set, and
 * toward 0 otherwise.
 */
using UnityEngine;

public class Boss2ObstacleScript : MonoBehaviour {

	public bool bothSides;
    public bool upFloor = true;
    public float movVel = 2;
    public float rotInc = 0.1f;
    public float yInc = 0.05f;
    public float midHeight = 2f;
    public float heightOffset = 2f;
    float destHeight = 2;

    void Start() {
    }

    /// <summary>
    /// With offset 0, destHeight is random within heightOffset of midHeight; otherwise offset and
    /// offset2 each move it from midHeight by that many heightOffsets.
    /// </summary>
    public void ComputeDestHeight(float offset = 0, float offset2 = 0) {
        if (offset == 0) {
            destHeight = midHeight + Random.Range(-heightOffset, heightOffset);
        }
        else {
            destHeight = midHeight + heightOffset*offset2 + heightOffset * offset;
        }
    }

    void Update () {
        transform.position += Vector3.left * movVel;
        // Each frame closes the fraction yInc of the remaining vertical gap; with yInc 0.05 and a
        // gap of 2, the obstacle rises 0.1.
        transform.position += Vector3.up * (destHeight - transform.position.y) * yInc;

        if (upFloor) {
            // eulerAngles.z reads back in the 0 to 360 range, so any angle at or past 180 is
            // snapped to exactly 180 rather than rotated.
            if (transform.eulerAngles.z < 180)
                transform.Rotate(Vector3.forward  * (180 - transform.eulerAngles.z) * rotInc);
            else
                transform.eulerAngles = Vector3.forward * 180f;
        }
        else {
			if (transform.eulerAngles.z > 0)
                transform.Rotate(Vector3.forward * (-transform.eulerAngles.z) * rotInc);
            else
                transform.eulerAngles = Vector3.zero;
        }
	}
}
