/*
 * Handles a player's death: PlayerDeath.Execute marks the player dead through Die and, if a scene
 * object named DeathSplash exists, hands the player to its PlayerDeathScript for the splash.
 */
using UnityEngine;

public static class PlayerDeath 
{
	public static void Execute(GameObject dead)
	{
		GameObject splash = GameObject.Find("DeathSplash");
		dead.GetComponent<PlayerBaseScript>().Die();
		if(splash)
		{
			splash.GetComponent<PlayerDeathScript>().Execute(dead);
		}
		else
		{
			Debug.LogWarning("DeathSplash object not found. Necessary for color splash when dying.");
		}
	}
}

public class PlayerBaseScript : MonoBehaviour 
{
	/// <summary>
	/// Set once by Die; PlayerControllerScript skips Update and FixedUpdate while it is true.
	/// </summary>
	public bool dying;
	public GameObject particle;
	public bool inverted;

	
		public void Die()
		{
			// Guards against a second death; the collider becomes a trigger so the body falls
			// through, sparks follow the body as a child, and the knock-back pushes left and up,
			// or left and down while inverted since gravity is flipped then.
			if (!dying) {			
				dying = true;
			
				GetComponent<BoxCollider2D> ().isTrigger = true;
			
				GameObject sparks = Instantiate (particle, transform.position, Quaternion.identity) as GameObject;
				sparks.transform.parent = transform;
			
				GetComponent<Rigidbody2D> ().velocity = Vector2.zero;
			
				if (inverted)
					GetComponent<Rigidbody2D> ().AddForce (new Vector2 (-1000, -5000));
				else
					GetComponent<Rigidbody2D> ().AddForce (new Vector2 (-1000, 5000));
			}
		}

}
