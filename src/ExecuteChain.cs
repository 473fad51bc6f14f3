using UnityEngine;

public class ExecuteChain : MonoBehaviour {

	// Use this for initialization
	public GameObject[] targets;
	public float diftime;
	public bool activated = true;

	
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void Execute() {
		// Unlike the bridge chain, the first target starts with no delay.
		float delaytime = 0;
		foreach (GameObject t in targets) {
			t.GetComponent<Fanpusher>().Execute(delaytime);
			delaytime+=diftime;
		}
	}
}
