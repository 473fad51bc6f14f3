using UnityEngine;

public class PlatformPush : MonoBehaviour {

	private bool pressed=false;

	// Use this for initialization
	void Start () {
	
	}

	// Update is called once per frame
	void FixedUpdate () {
		// The flag is cleared after every physics step, so one press gives a single impulse of
		// 1000 to the right.
		if (pressed){
			GetComponent<Rigidbody2D>().AddForce(new Vector2(1,0)*1000, ForceMode2D.Impulse);
		}
		pressed=false;
	
	}

	void Update(){

	}


}
