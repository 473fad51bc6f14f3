using UnityEngine;

public class OpenDoors : MonoBehaviour {
	public int lives;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void Execute() {
		lives--;
		// Checks equality, so the door opens exactly on the hit that reaches zero; lives starting
		// at 0 or below never opens it.
		if (lives == 0) 
		{
			gameObject.SetActive(false);
		}
	}
}
