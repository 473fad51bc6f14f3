/*
 * Kills any player entering this trigger. The death_enemy event is recorded only when that player
 * is not already dying, so a repeated touch is not counted twice.
 */
using UnityEngine;

public class KillOnTouchScript : MonoBehaviour {

	void OnTriggerEnter2D (Collider2D coll) {
		if (coll.gameObject.tag == "Player"){
			if (!coll.GetComponent<PlayerBaseScript>().dying) {
				MetagameMessenger.RegisterEvent("death_enemy", coll.gameObject.name);
			}
			PlayerDeath.Execute(coll.gameObject);
		}
	}
}
