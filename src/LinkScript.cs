/*
 * Ties this player to the other with a SpringJoint2D while the link button is held, or while they
 * drift past the joint's starting distance, and draws a bolt between them. Start reads the other
 * player from PlayerControllerScript, which fills it in Awake, so it is already set when Start
 * runs. Each Update first settles the link state through SetLink. While linked, it then places,
 * stretches and turns the bolt and blinks the light.
 */
using UnityEngine;

public class LinkScript : MonoBehaviour {

	private GameObject P2;
	public GameObject Bolt;
	[HideInInspector] public float angleBetweenPlayers;
	private bool lightOn;
	public GameObject Light;
	private float timeLeft;
	public float lightTime;
	public float maxPlayerDistance;
	[HideInInspector] public bool IsLink;
	private SpringJoint2D Link;
	public float distance;
	public float distanceToShowBolt = 1f;
	// Use this for initialization
	void Start () 
	{		
		 P2 = GetComponent<PlayerControllerScript>().otherPlayer;
		 timeLeft = lightTime;
		 Link = GetComponent<SpringJoint2D>();
		 // The joint's configured distance becomes the free range; beyond it the link switches on
		 // by itself even with the button up.
		 maxPlayerDistance = Link.distance;
	}

	/// <summary>
	/// Sets the flag, the joint and the bolt together; the sound is only started or stopped on a
	/// change, so calling this every frame doesn't restart it.
	/// </summary>
	void SetLink(bool link)
	{
		IsLink = link;
		Link.enabled = link;
		Bolt.SetActive(link);
		AudioController a = GetComponent<AudioController>();
		if(link)
		{
			if(!a.IsPlaying("Link_01"))
			{
				a.Play("Link_01");
			}
		}
		else
		{
			if(a.IsPlaying("Link_01"))
			{
				a.Stop("Link_01");
			}
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(P2)
		{
			distance = Vector3.Distance(transform.position, P2.transform.position);
			if(Input.GetButtonDown("LinkActivate"))
			{				
				// A fresh press locks the rope at the current gap, e.g. players 6 apart get a
				// 6-unit spring.
				Link.distance = distance;				
				SetLink(true);		
			}
			else if(Input.GetButton("LinkActivate"))
			{
				// While held the rope only shortens: from 10, a gap of 9.7 (below 9.8) reels it in
				// to 9.7, a gap of 9.9 leaves it at 10, and drifting apart never lengthens it.
				if(distance < Link.distance * 0.98f)
				{
					Link.distance = distance;
				}
				SetLink(true);
			}
			else
			{
				// Link.distance keeps whatever the last press left, so a link forced on past
				// maxPlayerDistance pulls toward that length.
				if(distance > maxPlayerDistance)
				{					
					SetLink(true);
				}
				else if(distance < maxPlayerDistance * 0.999f)
				{
					SetLink(false);
				}
				else
				{
					SetLink(false);
				}
			}
		}

		if(P2 && IsLink)
		{			
			distance = Vector3.Distance(transform.position, P2.transform.position);
			Bolt.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 0));
			Bolt.transform.position =(transform.position+P2.transform.position)*0.5f;
			
			// Only the y scale follows the gap, linearly: a distance of 37 gives 0.24.
			float scaleValue = distance  * 0.24f/37; 
			float scaleValueX = Bolt.transform.localScale.x;
			Bolt.transform.localScale = new Vector3(scaleValueX, scaleValue, 1);

			
			Vector3 compareVector;
			// Both branches give a vector pointing from the right-hand player to the left-hand
			// one, so its x is never positive; turning counterclockwise by its angle from up (0 to
			// 180) lays the bolt's local y axis along the line between the players.
			if (transform.transform.position.x <= P2.transform.position.x)
			{
				compareVector = (transform.transform.position - P2.transform.position);
			}
			else
			{
				compareVector = (P2.transform.transform.position - transform.transform.position);
			}
			
			compareVector.Normalize();
			
			Vector3 relativeY = new Vector3(0, 1, 0);
			relativeY.Normalize();
			
			angleBetweenPlayers = Vector3.Angle(compareVector, relativeY);
			Bolt.transform.Rotate(new Vector3(0, 0, 1), angleBetweenPlayers);

			// While linked, the light toggles every lightTime seconds.
			timeLeft-=Time.deltaTime;

			if (timeLeft <= 0)
			{
				lightOn = !lightOn;
				timeLeft = lightTime;
				Light.SetActive(lightOn);
			}
		}
	}
}
