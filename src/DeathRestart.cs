using UnityEngine;

public class DeathRestart : MonoBehaviour {

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

    void OnTriggerEnter2D(Collider2D other) {
        if(other.gameObject.tag == "Player") {
            // Contact during dying is not counted again as a death, but PlayerDeath.Execute still
            // runs on every contact.
            if (!other.GetComponent<PlayerBaseScript>().dying) {
                MetagameMessenger.RegisterEvent("death_floor", other.gameObject.name);
            }

            PlayerDeath.Execute(other.gameObject);
        }
    }
}
