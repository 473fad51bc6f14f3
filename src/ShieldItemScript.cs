/*
 * A shield pickup: when a Player touches it, it spawns a pickup sound, removes itself and switches
 * on a ShieldScript shield.
 */
using UnityEngine;

public class ShieldItemScript : MonoBehaviour {
    private GameObject sound;
	// Use this for initialization
	void Start () {
        sound = Resources.Load<GameObject>("PickShield");
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnTriggerEnter2D(Collider2D col) {
        if(col.gameObject.tag == "Player") {

            Instantiate(sound.transform, this.transform.position, Quaternion.Euler(new Vector3(0, 0, 0)));

            Destroy(this.gameObject);
            // With one player, the toucher gets the shield; otherwise it goes to whichever of the
            // first two found is not the toucher. Destroy only takes effect at the end of the
            // frame, so this code still runs.
            GameObject[] players = GameObject.FindGameObjectsWithTag("Player");
            if (players.Length == 1)
                col.gameObject.GetComponent<ShieldScript>().Activate();
            else if (players[0] == col.gameObject)
                players[1].gameObject.GetComponent<ShieldScript>().Activate();
            else
                players[0].gameObject.GetComponent<ShieldScript>().Activate();
        }
    }
}
