using UnityEngine;

/// <summary>
/// One of the two fusion pads under a MasterFusionerScript: a player entering turns the pad on, a
/// player leaving turns it off.
/// </summary>
public class FusionerScript : MonoBehaviour {

	void OnTriggerEnter2D(Collider2D coll) {
		if (coll.gameObject.tag == "Player") {
			transform.parent.GetComponent<MasterFusionerScript>().FusionerON();
		}
	}

	void OnTriggerExit2D(Collider2D coll) {
		if (coll.gameObject.tag == "Player") {
			transform.parent.GetComponent<MasterFusionerScript>().FusionerOFF();
		}
	}
}
