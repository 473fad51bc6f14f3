using UnityEngine;
using Holoville.HOTween;

/// <summary>
/// Two walls that slide apart or back together each time Execute is called; each call flips
/// forward, so gates alternate between opened and closed.
/// </summary>
public class OpenDualGate: MonoBehaviour {

	private bool active=false;//triggered by a switch

	public GameObject top;// a moving wall above
	public GameObject bot;// a moving wall below

	public Vector2 dir;// the direction in which the gates will move (idle to execute)
	public bool forward;// if false, they will move on the opposite direction (so if you choose dir= (1,0), when forward= false they will go left

	public float duration;//duration of the movement

	private Vector3 topv;// top Vector
	private Vector3 botv;// bot Vector

	private Vector3 originaltop; //coordinates of the top, to put it back after the execution (when forward =false)
	private Vector3 originalbot; //coordinates of the bot, to put it back after the execution (when forward =false)

	private float time;


	private void Start () {
		HOTween.Init(true,true,true);
		
//Determination of the Vectors
		originalbot=bot.transform.position;
		originaltop= top.transform.position;

		topv=top.transform.position+new Vector3(dir.x,dir.y,0);
		botv=bot.transform.position+new Vector3(-dir.x,-dir.y,0);

		if(forward)//if forward, they start at the moved position
		{
		top.transform.position= topv;
		bot.transform.position= botv;
		}
 	// Starting at duration makes the first Update see time>=duration and keep the gate idle until
 	// Execute.
 	time=duration;	//initialize the timer with the duration, in order to ensure that the gate only moves when
					//triggered
	}	
	

	private void Update () 
	{
		if(active)//when the gate is triggered
		{
			time+= Time.deltaTime;
			if(forward)// determines the movement of the gate (if forward, they move forwards, towards topv and botv)
			{
				// A new tween is started every frame while active; each one targets the same end
				// point, so the walls still arrive there.
				HOTween.To(top.transform, duration,"position",topv);
				HOTween.To(bot.transform, duration,"position",botv);
			}
			else//and if not they move backwards, to the original coords
			{
				HOTween.To(top.transform, duration,"position",originaltop);
				HOTween.To(bot.transform, duration,"position",originalbot);
			}
		}
		// With duration 2, the gate stays active for about 2 seconds of frames, then resets the
		// timer to 0.
		if(time>=duration)//checks if the gate has finished its action, in consequence there's no interaction with the movement parameters
		{
			active=false;
			time=0;
		}
	}

	public void Execute()
	{
		// Calls during a running movement are ignored, so the direction cannot flip mid-move.
		if(!active)
		{
		active=true;
		forward=!forward;
		}
	}
}
