/*
 * Acts as a bullet-activated switch for a catapult. On a player bullet it records a bullet_hit
 * event, starts the bullet's particles and destroys the bullet. It then fires the linked
 * CatapultScript and, if a sibling named Wire holds a WireScript, calls its Hit.
 */
using UnityEngine;

public class CatapultTriggerScript : MonoBehaviour {

	// Use this for initialization
	public GameObject catapult;
	WireScript Wire;
	void Start () {
		// The wire is looked up under the parent, so it must be a sibling of this trigger; without
		// one Wire stays null and is skipped.
		Transform wireTransform = transform.parent.Find("Wire");
		if (wireTransform != null)
		{
			GameObject wire = wireTransform.gameObject;
			if (wire != null)
			{
				Wire = wire.GetComponent<WireScript>();
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnTriggerEnter2D (Collider2D coll) {
		if (coll.gameObject.tag == "PlayerBullet"){
			MetagameMessenger.RegisterEvent("bullet_hit", coll.GetComponent<PlayerBulletScript> ().shooter);
			coll.gameObject.GetComponent<PlayerBulletScript>().StartParticle();
			DestroyObject(coll.gameObject);
			Execute();
			if (Wire != null)
			{
				Wire.Hit();
			}
		}
	}

	private void Execute(){
		if (catapult != null) {
			CatapultScript catapult_controller = (CatapultScript)catapult.GetComponent(typeof(CatapultScript));
			catapult_controller.Execute();
		}
	}
}
