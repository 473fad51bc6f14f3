/*
 * Starts the FanScript on each target with a staggered delay, the first at 0 and each later one
 * diftime after the last; Interact calls the same Execute.
 */
using UnityEngine;

public class FanChainScript: Triggerable {
	public GameObject[] targets;
	public float diftime;
	public bool activated = true;

	public void Execute() {
		float delaytime = 0;
		foreach (GameObject t in targets) {
			t.GetComponent<FanScript>().Execute(delaytime);
			delaytime+=diftime;
		}
	}

	public override void Interact() {
		Execute();
	}
}
