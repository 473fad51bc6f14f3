/*
 * Drives a mine that spins and drifts left by a fixed amount each frame. Touching ground, a player
 * or a player bullet spawns the explosion sound prefab and removes the mine. A player it touches
 * is also killed, and a bullet is also destroyed.
 */
using UnityEngine;

public class MineScript : MonoBehaviour {
	public float rotVel = 5.0f;
	public float movVel = 3.0f;
	
	private GameObject sound;

	// Use this for initialization
	void Start () {
		sound = (GameObject)Resources.Load("ExplosionSound");
	}
	
	// Update is called once per frame
	void Update () {
	
		transform.Rotate (Vector3.forward + Vector3.right, rotVel);
		// movVel is applied per frame, not per second, so the drift speed follows the frame rate.
		transform.position += Vector3.left * movVel;
	
	}
	
	void OnTriggerEnter2D (Collider2D coll) {
		if (coll.gameObject.tag == "Ground"){
		
			Instantiate (sound.transform, transform.position, Quaternion.Euler (new Vector3 (0f, 0f, 0f)));
			Destroy(this.gameObject);
		}
		if (coll.gameObject.tag == "Player"){
		
			Instantiate (sound.transform, transform.position, Quaternion.Euler (new Vector3 (0f, 0f, 0f)));
			PlayerDeath.Execute(coll.gameObject);
			Destroy(this.gameObject);
		}
		if (coll.gameObject.tag == "PlayerBullet"){
			
			Destroy(this.gameObject);
			Instantiate (sound.transform, transform.position, Quaternion.Euler (new Vector3 (0f, 0f, 0f)));
			Destroy(coll.gameObject);
			coll.gameObject.GetComponent<PlayerBulletScript>().StartParticle();
		}
	}
}
