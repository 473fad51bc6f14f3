using UnityEngine;

public class ExpandExplosion : MonoBehaviour {

	public float ExplosionYMax = 15;
	public float ExplosionXMax = 15;
	public float time = 0.5f;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Each axis grows by a tenth of its own remaining gap each frame, so it only nears the
		// maximum; the 0.1 margin ends it.
		float delta = (ExplosionYMax - transform.localScale.y) * 0.1f;
		float deltaX = (ExplosionXMax - transform.localScale.x) * 0.1f;
		if (transform.localScale.y < ExplosionYMax) {
			transform.localScale += new Vector3 (0, delta, 0);
		}
		if (transform.localScale.x < ExplosionXMax) {
			transform.localScale += new Vector3 (deltaX, 0, 0);
		}
		if (transform.localScale.y >= ExplosionYMax - 0.1 &&
			transform.localScale.x >= ExplosionXMax - 0.1) {
			// Runs every frame once near full size, rescheduling destruction repeatedly.
			Destroy (gameObject, time);
		}
	}
}
