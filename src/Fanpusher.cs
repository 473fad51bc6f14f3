using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Same push logic as FanScript, driven by a parent ExecuteChain and without sound.
/// </summary>
public class Fanpusher : MonoBehaviour{
	public float maxdistance;
	public float stabledistance;
	public float forcemagnitude;
	public GameObject[] targets;
	public float maxvel;
	private int executions_in_queue = 0;
	private float delaytime = 0;
	private ExecuteChain chain = null;
	private bool prevChainActive;
	public float multi;

	void Start () {
		// Requires an ExecuteChain on the parent; it is looked up in Start, so FixedUpdate relies
		// on Start having run.
		chain = transform.parent.GetComponent<ExecuteChain>();
		prevChainActive = chain.activated;
	}
	
	void FixedUpdate() {
		/* This code block counts inside how many of the controlling objects the object is
		 * and if it's less than the necessary (inside all objects) it will
		 * go towards the machine */
		int controlling_count = 0;
		Vector3 desired_stay_pos = transform.position + (Vector3.up * stabledistance);
		if (!chain.activated) {
			foreach (GameObject g in targets) {
				// Targets within 0.5 units of the hover height are pinned there with zero
				// velocity.
				if (desired_stay_pos.y - 0.5f < g.transform.position.y) {
					if (desired_stay_pos.y + 0.5f > g.transform.position.y) {
						g.transform.position = transform.position + (Vector3.up * stabledistance);
						g.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
					}
					controlling_count++;
				}
			}
		}

		// All targets held means the step ends without queueing or pushing.
		if (controlling_count == targets.Length) {
			prevChainActive = chain.activated;
			return;
		}
		
		/* This code block controls the max velocity of the object and
		 * prevents it from grow to fast no the negative 'y' axis */
		foreach(GameObject g in targets) {
			// Speed is capped only while moving upward.
			if (g.GetComponent<Rigidbody2D>().velocity.y > 0) {
				if (g.GetComponent<Rigidbody2D>().velocity.magnitude > maxvel) {
					g.GetComponent<Rigidbody2D>().velocity = g.GetComponent<Rigidbody2D>().velocity.normalized * maxvel;
				}
			}
		}

		/* This adds to the queue of executions a new execution if
		 * the chain was not activated */
		if (!chain.activated) {
			// An inactive chain queues a push on every physics step.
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
			// At most one push starts per step; queued ones wait for later steps.
			StartCoroutine(PushObject());
			executions_in_queue--;
		}

		prevChainActive = chain.activated;
	}

	public void Execute(float val) {
		// The newest delay applies to every push still queued.
		delaytime = val;
		executions_in_queue++;
	}
	
	IEnumerator PushObject() {
		yield return new WaitForSeconds (delaytime);

		foreach (GameObject obj in targets) {
			float distance = Mathf.Min(Vector2.Distance(transform.position, obj.transform.position), maxdistance);
			// Scales force linearly to zero at maxdistance: 10 and 4 give 0.6.
			float dismul = (maxdistance - distance) / maxdistance;
			float mul = 1f;
			if (obj.GetComponent<Rigidbody2D>().velocity.y < 0) {
				// Extra force for falling targets: velocity.y -2 gives a multiplier of 2.
				mul = 1f + (obj.GetComponent<Rigidbody2D>().velocity.y * -0.5f);
			}

			mul = mul * dismul;

			obj.GetComponent<Rigidbody2D>().AddForce(new Vector2(0, 1) * (forcemagnitude * mul), ForceMode2D.Impulse);
		}
	}
	void Update () {

	}
}
