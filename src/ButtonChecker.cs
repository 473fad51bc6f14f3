/*
 * Handles a player bullet entering this trigger. It records a bullet_hit event for the bullet's
 * shooter and runs Execute on the TurboBeltScript of every object in turbo_belts. It then plays
 * the bullet's particle effect and destroys the bullet.
 */
using UnityEngine;

public class ButtonChecker : MonoBehaviour {

	public GameObject[] turbo_belts;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnTriggerEnter2D (Collider2D other) {
		if (other.gameObject.tag == "PlayerBullet"){
			MetagameMessenger.RegisterEvent("bullet_hit", other.GetComponent<PlayerBulletScript> ().shooter);

			foreach (GameObject turbo_belt in turbo_belts){
				TurboBeltScript turbo = (TurboBeltScript)turbo_belt.GetComponent(typeof(TurboBeltScript));
				turbo.Execute();
			}
			
			other.gameObject.GetComponent<PlayerBulletScript>().StartParticle();
			Destroy(other.gameObject);
		}
	}
}
