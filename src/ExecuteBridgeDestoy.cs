/*
 * Acts as a one-shot bullet trigger that tears down a bridge in sequence. A hit records a
 * bullet_hit event, spawns the ChainInit sound prefab and gives each target's DestroyObject an
 * increasing delay. It then destroys both the bullet and this trigger.
 */
using UnityEngine;

public class ExecuteBridgeDestoy : MonoBehaviour {

	// Use this for initialization
	public GameObject[] targets;
	public float diftime;
	private GameObject sound;

	void Start () {
		sound = (GameObject)Resources.Load("ChainInit");
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	void OnTriggerEnter2D (Collider2D coll) {
		if (coll.gameObject.tag == "PlayerBullet"){
			MetagameMessenger.RegisterEvent("bullet_hit", coll.GetComponent<PlayerBulletScript> ().shooter);
			Execute();
			coll.gameObject.GetComponent<PlayerBulletScript>().StartParticle();
			Destroy(gameObject);
			Destroy(coll.gameObject);
		}
	}
	
	public void Execute() {
		Instantiate (sound.transform, transform.position, Quaternion.Euler (new Vector3 (0f, 0f, 0f)));
		float delaytime = diftime;
		// Delays start at diftime itself and grow by diftime per target: with diftime 0.5, three
		// targets get 0.5, 1.0 and 1.5.
		foreach (GameObject t in targets) {
			t.GetComponent<DestroyObject>().Execute(delaytime);
			delaytime+=diftime;
		}
	}
}
