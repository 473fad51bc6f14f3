using UnityEngine;

public class TurboBeltScript : MonoBehaviour {
	public Vector2 direction; //direction of the belt
	public float force; //intensity by which the belt acts
	/// <summary>
	/// In seconds; each Execute restarts this countdown.
	/// </summary>
	public float time_to_change; //how long the inversion of the belt will last

	private bool changed; // true if the belt has been changed
	private float time_changed; //time since the belt has changed
	private Vector2 initial_direction; //initial direction when the game begins, in order to change it back
	private Vector3 initial_scale;
	// Use this for initialization
	void Awake () {
		changed = false; //initializing booleans, floats and others
		time_changed = 0;
		initial_direction = direction;
		initial_scale = this.transform.localScale;
	}

	// Use this for initialization
	void Start () {

	}

	// Update
	void Update () {
		if (changed){ //if belt has been changed
			time_changed += Time.deltaTime; //increase time 
			if (time_changed >= time_to_change){ //when the time has passed, we set the direction back to normal
				this.transform.localScale = initial_scale;
				direction = initial_direction;
				changed = false;
				time_changed = 0;
			}
		}
	}

	/// <summary>
	/// Force is applied every physics step while a body touches the belt.
	/// </summary>
	void OnCollisionStay2D (Collision2D coll){
		coll.rigidbody.AddForce(force * direction);
	}

	public void Execute(){ // invert the direction (this function is called for example by the trigger)
		//only if it hasn't been inverted already
		if (!changed){
			direction = -direction;
		}
		// Scale is set from the initial value, so the sprite is mirrored exactly once however
		// often Execute runs.
		Vector3 dir = initial_scale;
		dir.x *= -1;
		this.transform.localScale = dir;
		changed = true;
		time_changed = 0;
	}
}
