/*
 * Kills a player entering this trigger, but only while the player is positioned above this object.
 */
using UnityEngine;

public class KillFloorExplosionScript : MonoBehaviour {

	void OnTriggerEnter2D (Collider2D coll) {
		if (coll.gameObject.tag == "Player"){

			if (coll.transform.position.y > transform.position.y)
			{
				PlayerDeath.Execute(coll.gameObject);
			}
		}
	}
}
