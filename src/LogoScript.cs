/*
 * Splash screen: hides the cursor, fades the sprite in for waitTime seconds, fades it out for
 * another waitTime, then loads nextLevel.
 */
using UnityEngine;

public class LogoScript : MonoBehaviour
{
	public string nextLevel;

	public float changeVel = 0.01f;
	public float waitTime = 3.0f;

	private SpriteRenderer spt;
	
	bool inc = true;
	// Use this for initialization
	void Start () 
	{
		spt = gameObject.GetComponent<SpriteRenderer>();
		Invoke("Decrease", waitTime);
		
		Cursor.visible = false;

	}

	void Decrease()
	{
		inc = false;
		Invoke("NextLevel", waitTime);
	}

	void NextLevel()
	{
		Application.LoadLevel(nextLevel);
	}
	
	// Update is called once per frame
	void Update () 
	{
		Color color = spt.color;

		// Alpha moves changeVel per frame, so at 0.01 a full fade takes 100 frames.
		if (inc)
			color.a += changeVel;
		else
			color.a -= changeVel;
		
		spt.color = color;
	
	}
}
