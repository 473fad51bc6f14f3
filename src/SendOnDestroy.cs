using UnityEngine;

public class SendOnDestroy : MonoBehaviour {

	public GameObject[] targets;
	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Every target must carry an OpenDoors component, since the result of GetComponent is used
	/// directly.
	/// </summary>
	void OnDestroy(){
		foreach (GameObject target in targets) {
			target.GetComponent<OpenDoors>().Execute();	
		}
	}
}
