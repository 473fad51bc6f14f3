using UnityEngine;

public class TriggerActiveObjectsScript : MonoBehaviour {

	//Targets of this trigger
	public GameObject[] targets;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Only objects tagged Player activate the targets; targets already active stay active and
	/// nothing ever deactivates them.
	/// </summary>
	void OnTriggerEnter2D(Collider2D other){
		if (other.gameObject.tag == "Player")
		{
			foreach (GameObject target in targets) {
				target.SetActive(true);
			}
		}
		
	}
}
