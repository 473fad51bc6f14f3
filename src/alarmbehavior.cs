using UnityEngine;

public class alarmbehavior : MonoBehaviour {

    public float angularVelocity = 4;
	// Use this for initialization
	void Start () {
        // The spin is set once; after that the Rigidbody keeps it going.
        this.GetComponent<Rigidbody>().angularVelocity = new Vector3(0,angularVelocity,0);
	}
	
	// Update is called once per frame
	void Update () {

	}
}
