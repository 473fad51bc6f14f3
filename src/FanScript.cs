using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FanScript : MonoBehaviour{
	public float maxdistance;
	public float stabledistance;
	public float forcemagnitude;
	public GameObject[] targets;
	public float maxvel;
	private int executions_in_queue = 0;
	private float delaytime = 0;
	private FanChainScript chain = null;
	private bool prevChainActive;
	public float multi;
	private GameObject camera;

	private GameObject sound;

	void Awake() {
		// Requires a FanChainScript on the parent; it is read in Awake so FixedUpdate can use it.
		chain = transform.parent.GetComponent<FanChainScript>();
		prevChainActive = chain.activated;
	}

	void Start () {
		sound = (GameObject)Resources.Load("FanActive");
	}

	void FixedUpdate() {
		/* This code block counts inside how many of the controlling objects the object is
		 * and if it's less than the necessary (inside all objects) it will
		 * go towards the machine */
		int controlling_count = 0;
		Vector3 desired_stay_pos = transform.position + (Vector3.up * stabledistance);
		if (!chain.activated) {
			foreach (GameObject g in targets) {
				// Targets within 0.5 units of the hover height are snapped there and stopped; any
				// target above the lower bound counts as held.
				if (desired_stay_pos.y - 0.5f < g.transform.position.y) {
					if (desired_stay_pos.y + 0.5f > g.transform.position.y) {
						g.transform.position = transform.position + (Vector3.up * stabledistance);
						g.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
					}
					controlling_count++;
				}
			}
		}

		// While every target is held, no push is queued or run.
		if (controlling_count == targets.Length) {
			prevChainActive = chain.activated;
			return;
		}
		
		/* This code block controls the max velocity of the object and
		 * prevents it from grow to fast no the negative 'y' axis */
		foreach(GameObject g in targets) {
			// Caps speed only while rising, so falling targets keep their speed.
			if (g.GetComponent<Rigidbody2D>().velocity.y > 0) {
				if (g.GetComponent<Rigidbody2D>().velocity.magnitude > maxvel) {
					g.GetComponent<Rigidbody2D>().velocity = g.GetComponent<Rigidbody2D>().velocity.normalized * maxvel;
				}
			}
		}

		/* This adds to the queue of executions a new execution if
		 * the chain was not activated */
		if (!chain.activated) {
			// While the chain is inactive, one push is queued every physics step.
			executions_in_queue++;
		}

		/* This adds to the queue of executions a new execution if
		 * the chain was activated after not being activated */
		if (chain.activated && chain.activated != prevChainActive) { //onload
			executions_in_queue++;
		}

		/* This if is the only spot where an execution is done,
		 * as it is activated in case there's any execution in queue
		 * it then removes it from the queue by it's end */
		if (executions_in_queue > 0) {
			// Only one push starts per step, so a backlog drains one per step; every queued push
			// shares the latest delaytime.
			StartCoroutine(PushObject());
			executions_in_queue--;
		}

		prevChainActive = chain.activated;
	}

	public void Execute(float val) {
		// A later Execute overwrites the delay used by all pushes not yet started.
		delaytime = val;
		executions_in_queue++;
	}
	
	IEnumerator PushObject() {
		yield return new WaitForSeconds (delaytime);

		foreach (GameObject obj in targets) {
			// A sound is spawned per target, not once per push.
			Instantiate (sound.transform, transform.position, Quaternion.Euler (new Vector3 (0f, 0f, 0f)));
			float distance = Mathf.Min(Vector2.Distance(transform.position, obj.transform.position), maxdistance);
			// Force fades with distance: maxdistance 10 at distance 4 gives 0.6; at or beyond
			// maxdistance it is zero.
			float dismul = (maxdistance - distance) / maxdistance;
			float mul = 1f;
			if (obj.GetComponent<Rigidbody2D>().velocity.y < 0) {
				// Falling targets get extra force: velocity.y -4 gives 1 + 2 = 3.
				mul = 1f + (obj.GetComponent<Rigidbody2D>().velocity.y * -0.5f);
			}

			mul = mul * dismul;

			obj.GetComponent<Rigidbody2D>().AddForce(new Vector2(0, 1) * (forcemagnitude * mul), ForceMode2D.Impulse);
		}
	}
}
