/*
 * Launches the player standing on it and briefly swaps its body model for an activated pose. The
 * collision callbacks track which player is touching it. Execute, also reached through Interact,
 * sets that player's launch flag, plays the sound and starts the timer. Update then counts the
 * timer down and shows the resting model again once it reaches zero.
 */
using UnityEngine;

/*	EffectTime == 0.1 * 60 fps = aproximadamente 6 frames
 */

public class CatapultScript : Triggerable {
	public GameObject touching_player;
	public float angle;
	public float catapult_force;
	
	private Transform Body;
	private Transform Body_Activated;

	private float timeToBack; /* Effect time to be accountable for the animation*/
	private bool catapultIsUp;
	private float effectTime = 0.1f;

	void Start () {
		AudioSource audio = this.gameObject.AddComponent<AudioSource>();
		audio.clip = (AudioClip)Resources.Load("Catapult");
		audio.playOnAwake = false;
		audio.volume = 0.3f;
	}
	
	void Awake () {
		touching_player = null;

		Body = transform.Find("Body3D");
		Body_Activated = transform.Find("Body3D_Activated");

		if (Body_Activated) // this object can be null
		{
			Body_Activated.gameObject.SetActive(false);
		}
	}


	void Update () {
		if (catapultIsUp) {
			timeToBack -= Time.deltaTime;
			if (timeToBack <= 0) {
				timeToBack = 0f;
				
				// Both models must exist for the swap; a catapult without Body3D_Activated just
				// skips the animation.
				if (Body && Body_Activated) 
				{
					Body.gameObject.SetActive(true);
					Body_Activated.gameObject.SetActive(false);
				}
			}
		}
	}

	void OnCollisionEnter2D (Collision2D coll) {
		if (coll.gameObject.tag == "Player"){
			touching_player = coll.gameObject;
		}
	}

	void OnCollisionExit2D (Collision2D coll) {
		// Only the player leaving clears it.
		if (coll.gameObject == touching_player)
			touching_player = null;
	}

	public void Execute () {
		if(touching_player != null)
		{
			// The launch itself is left to PlayerControllerScript; this only raises its flag.
			touching_player.GetComponent<PlayerControllerScript>().launch = true;
		}
		
		// Uses the AudioSource added in Start, so Execute depends on Start having already run.
		gameObject.GetComponent<AudioSource>().Play();
		
		// catapult animation
		timeToBack = effectTime;
		catapultIsUp = true;
		
		if (Body && Body_Activated)
		{
			Body.gameObject.SetActive(false);
			Body_Activated.gameObject.SetActive(true);	
		}
	}

	public override void Interact() {
		Execute();
	}
}
