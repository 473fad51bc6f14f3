/*
 * Moves this trail object after whichever player holds the weapon: Player1 when its controller's
 * gotWeapon is set, otherwise Player2. Awake places it on that player, and Update closes part of
 * the gap every frame.
 */
using UnityEngine;

public class GunVisualScript : MonoBehaviour 
{

	private Transform player1Trans;
	private Transform player2Trans;
	
	private PlayerControllerScript player1Controller;
	private TrailRenderer trail;

	public float dampVal = 0.25f;

	void Awake()
	{
		trail = transform.GetComponent<TrailRenderer>();
		GameObject player1 = GameObject.Find("Player1");
		
		if(player1 != null)
		{
			player1Trans = player1.transform;
			player1Controller = player1.GetComponent<PlayerControllerScript>();
			
		}
		
		GameObject player2 = GameObject.Find("Player2");
		
		if(player2 != null)
		{
			player2Trans = player2.transform;
		}

		if(player1Controller.gotWeapon)
		{
			transform.position = player1Trans.position;
		} else
			transform.position = player2Trans.position;
	}
	

	void Update () 
	{
		float dist = 0f;
		trail.time = 0.1f;

		Vector3 dir, playerp;

		if(player1Controller.gotWeapon)
		{
			playerp = player1Trans.position;
		} else
			playerp = player2Trans.position;

		
		dist = Vector3.Distance(transform.position, playerp);
		dir = Vector3.Normalize(playerp - transform.position);

		// With the default dampVal of 0.25, beyond 8 units it covers half the gap per frame, and
		// between 2 and 8 units it moves 1.25 times the gap. Within 2 units it snaps onto the
		// player and hides the trail by setting its time to 0.
		if(dist > 8f)
		{
			transform.position +=  dir* dist * dampVal * 2f;
		} else if(dist > 2f)
		{
			transform.position += dir * dist * dampVal* 5f;
		} else
		{
			transform.position = playerp;		
			trail.time = 0f;
		}
	}
}
