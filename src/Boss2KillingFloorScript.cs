/*
 * Moves a killing floor dist units along x to a height of 45 or -43, an even random pick, then
 * slides it left by moveVel every frame.
 */
using UnityEngine;

public class Boss2KillingFloorScript : MonoBehaviour {

    public float moveVel = 1;
    public float dist = 300;

    void Start () {
        if (Random.Range(0f, 1f) > 0.5f) { 
            transform.position = new Vector3(transform.position.x + dist, 45f, 35f);
        }
        else { 
            transform.position = new Vector3(transform.position.x + dist, -43f, 35f);
        }
    }

    void Update () {
        transform.position += Vector3.left * moveVel;
    }
}
