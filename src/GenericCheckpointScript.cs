/*
 * Handles one half of a checkpoint. The first player contact, or a direct TriggerChange call,
 * turns child 0 magenta, plays a sound, and reports once to the parent master's Trigger.
 */
using UnityEngine;
using Holoville.HOTween;

public class GenericCheckpointScript : MonoBehaviour {
	private bool m_triggered;

	// Use this for initialization
	void Start () {
		if (!transform.parent.GetComponent<GenericCheckpointMasterScript> ().initial) {
			AudioSource src = gameObject.AddComponent<AudioSource> ();
			src.clip = Resources.Load<AudioClip>("Checkpoint");
			src.playOnAwake = false;
			src.volume = 0.3f;
		}
	}

	void Awake()
	{
	}
	
	void OnTriggerEnter2D(Collider2D coll) {
		if (m_triggered)
			return;

		if (coll.gameObject.tag == "Player")
		{
			TriggerChange();
		}
	}

	public void TriggerChange() {
		GameObject portal = transform.GetChild (0).gameObject;

		// Start adds no AudioSource for the initial checkpoint, so playback is skipped here as
		// well.
		if(!transform.parent.GetComponent<GenericCheckpointMasterScript>().initial) {
			AudioSource src = gameObject.GetComponent<AudioSource>();
			src.Play();
		}

		portal.GetComponent<MeshRenderer>().material.SetColor("_Color", Color.magenta);
		transform.parent.GetComponent<GenericCheckpointMasterScript>().Trigger();
		m_triggered = true;
	}
}
