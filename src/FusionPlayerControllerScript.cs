/*
 * Drives one body that two players steer together. Each frame, Update combines both players'
 * inputs and stores the results in fields. Motion needs both left sticks leaning the same way, a
 * jump needs both presses within syncWindow, and the jetpack needs both buttons held. FixedUpdate
 * turns those fields into velocity and forces, using wall rays, a curve-shaped jump and a
 * fuel-limited jetpack. The static button timers are shared by every caller of CheckButtonDown,
 * and Update must call it before SetJumpLight reads the "JetPack" entry.
 */
using UnityEngine;
using System.Collections.Generic;

public class FusionPlayerControllerScript : PlayerBaseScript
{
	public bool godMode;
	public float moveForce = 365f;
	public float maxSpeed = 5f;					// The fastest the player can travel in the x axis.
	public float jumpForce = 500f;
	public AnimationCurve jumpCurve;
	public float jumpDuration = 1.5f;
	public float pow = 3f; 

	public float dampsmoothtimeaccelerate = 1f;
	public float dampvelocity;
	public float airDrag = 0.94f;
	public float gorundedDrag = 0.8f;
	public float offsetojump = 0.2f;
	public bool facingRight = true;			// For determining which way the player is currently facing.

	public float forcex;
	public float distancesides;
	public float currentvelx;
	public bool wallstep;

	public bool jump = false;				// Condition for whether the player should jump.
	/// <summary>
	/// Grace timer for jumping: it is refilled to offsetojump while grounded and counted down in
	/// the air, so a synced jump is still accepted briefly after leaving a ledge.
	/// </summary>
	private float timeTojump;

	public float hStick;

	// Catapult 
	public bool  launch;
	/// <summary>
	/// Used only when launch is set: the angle is in degrees (0 points right, 90 points up) and the
	/// force is the magnitude of a one-off push.
	/// </summary>
	public float catapult_force;
	public float catapult_angle;

	[HideInInspector]
	public int shootPosition = 0;

	private Transform targetp1;
	private Transform targetp2;
	
	public float maxVelY = 150f;

	public float jetpackDelay = 0.5f;
	public float jetpackMinForce = 150f;
	public float jetpackForce = 150f;
	public float jetpackfuel;
	public float jetpackMaxfuel = 10f;
	public float deltaFuel;
	public float deltaFuelRecover;
	private float jetpacktimeStamp;
	private bool propulse_jetpack = false;
	private bool jetpackButtonReleased = true;
	public bool jetpackActive = true;
	public float jetpackMinFuelToUse = 1f;

	public float jetpackCoolDownTime = 1f;
	private float jetpackCoolDownStamp = 0f;
	private bool jetpackCoolDown = false;

	private float jumpElapsed;


	private ParticleSystem JetPackEffect;
	private ParticleSystem Sparks;

    Transform groundCheck_right;
	Transform groundCheck_left;
	Transform groundCheck_bot;
	
	
	
	Transform wallCheck_right_top;
	Transform wallCheck_right_down;
	Transform wallCheck_left_top;
	Transform wallCheck_left_down;
	Transform wallCheck_left_mid;
	Transform wallCheck_right_mid;

	/// <summary>
	/// Stick values within ±0.35 count as neutral; hStick_deadzone_diff (0.65) is the remaining
	/// stick travel, used to normalise the speed curve.
	/// </summary>
	private float hDeadZone = 0.35f;
	private float hStick_deadzone_diff;

	public bool airWall;
	public bool grounded;

	public static float syncWindow = 1f;
	/// <summary>
	/// Per-button countdowns, one dictionary per player, keyed by button name without the
	/// Player1/Player2 suffix; a press sets its entry to syncWindow, and UpdateButtonTimers lowers
	/// every entry each frame.
	/// </summary>
	public static Dictionary<string, float> button1Timers;
	public static Dictionary<string, float> button2Timers;

	private Transform P1Movement;
	private Transform P2Movement;

	private Light jumpLight;
	private Transform coreSphere;

	public float coreRotatingSpeed = 2f;


	public float horizontalstick;
	public float verticalstick;
	
	void Awake()
	{
		
		// Awake rebuilds the shared static dictionaries, so entries added earlier are dropped for
		// every caller.
		button1Timers = new Dictionary<string,float>();
		button2Timers = new Dictionary<string,float>();
		// Setting up references.
		
		targetp1 = transform.Find("TargetRotatorP1");
		targetp2 = transform.Find("TargetRotatorP2");
		JetPackEffect = transform.Find("JetPack").GetComponent<ParticleSystem>();
		Sparks = transform.Find("Sparks").GetComponent<ParticleSystem>();

		P1Movement = transform.Find("P1_Movement");
		P2Movement = transform.Find("P2_Movement");
		coreSphere = transform.Find("Core");
		jumpLight = transform.Find("JumpLight").GetComponent<Light>();

        groundCheck_right = transform.Find("groundCheck_right");
		groundCheck_left = transform.Find("groundCheck_left");
		groundCheck_bot = transform.Find("groundCheck_bot");
		
		wallCheck_right_top = transform.Find("wallCheck_right_top");
		wallCheck_right_down = transform.Find("wallCheck_right_down");
		
		wallCheck_left_top = transform.Find("wallCheck_left_top");
		wallCheck_left_down = transform.Find("wallCheck_left_down");

		wallCheck_right_mid = transform.Find("wallCheck_right_mid");
		
		wallCheck_left_mid = transform.Find("wallCheck_left_mid");
		
		hStick_deadzone_diff = 1f - hDeadZone;
	}


	void Update()
	{
		if (dying) {
			return;
		}
		// Timers tick before CheckButtonDown runs below, so a press made this frame starts at the
		// full syncWindow.
		UpdateButtonTimers();

		hStick = GetHorizontalAxis();
		UpdateAxisForTarget();
         

        // The player is grounded if a linecast to the groundcheck position hits anything on the ground layer.
        grounded = Physics2D.Linecast(transform.position, groundCheck_right.position, 1 << LayerMask.NameToLayer("Ground")) ||
            Physics2D.Linecast (transform.position, groundCheck_left.position, 1 << LayerMask.NameToLayer("Ground"));

        // wallstep records ground directly below; while it is set, the jump in FixedUpdate gets no
        // sideways wall kick.
        wallstep = Physics2D.Linecast(transform.position, groundCheck_bot.position, 1 << LayerMask.NameToLayer("Ground"));
		
		// launch is set from outside and consumed here once. Velocity is cleared so the catapult
		// force alone sets the new direction, and forcing grounded false stops the jump grace
		// timer from being refilled this frame.
		if(launch) {

			launch = false;

			// Example: catapult_angle 90 gives (cos 90°, sin 90°) = (0, 1), straight up;
			// normalising keeps the force length at exactly catapult_force.
			Vector2 forceVector = new Vector2(Mathf.Cos(catapult_angle * Mathf.Deg2Rad) ,Mathf.Sin(catapult_angle * Mathf.Deg2Rad));

			forceVector.Normalize();
			forceVector *= catapult_force; 
			GetComponent<Rigidbody2D>().velocity = new Vector2(0 , 0);

			GetComponent<Rigidbody2D>().AddForce(forceVector, ForceMode2D.Force);
			grounded = false;

		}

		// A synced press starts a jump only while the grace timer from the previous frame is
		// positive. Vertical velocity is zeroed so the jump curve starts from rest, and the timer
		// is emptied so the same airtime allows no second jump.
		if(CheckButtonDown("JetPack") && timeTojump > 0f)
		{
			timeTojump = 0f;
			jump = true;
            jumpElapsed = 0.0f;
            Vector2 v = GetComponent<Rigidbody2D>().velocity;
            v.y = 0f;
            GetComponent<Rigidbody2D>().velocity = v;
			jetpacktimeStamp = Time.realtimeSinceStartup;	
		}

		// Must come after CheckButtonDown("JetPack") above, which creates the "JetPack" entries
		// that SetJumpLight indexes.
		SetJumpLight();

		if(grounded)
		{
			timeTojump = offsetojump;
			airWall = false;

		} else
		{
			timeTojump -= Time.deltaTime;
		}

		// FixedUpdate advances jumpElapsed; once it reaches jumpDuration, the jump flag is dropped
		// here.
		if(jumpElapsed >= jumpDuration) jump = false;
		
		// Plays a cue when one player presses jump while the other is not holding theirs.
		if ((Input.GetButtonDown("JetPackPlayer1") && !Input.GetButton("JetPackPlayer2")) || (Input.GetButtonDown("JetPackPlayer2") && !Input.GetButton("JetPackPlayer1")))
		{
			GetComponent<AudioController>().Play("FusionTryJump");
		}

		// jetpackButtonReleased returns to true only after the two players stop holding together;
		// FixedUpdate clears it when the fuel runs dry.
		if(!CheckButtonPressed("JetPack")) jetpackButtonReleased = true;
		// Holding together requests thrust for the next FixedUpdate; one player holding alone in
		// the air shows sparks instead.
		if(CheckButtonPressed("JetPack"))
		{
			propulse_jetpack = true;
			Sparks.Stop();
		}
		else if(CheckOnePlayerButtonPressed("JetPack") && !grounded)
		{
			Sparks.Play();
		}
		else
		{
			Sparks.Stop();
		}

		// Caps upward speed at maxVelY; falling speed is not limited here.
		if(GetComponent<Rigidbody2D>().velocity.y > maxVelY)
		{
			GetComponent<Rigidbody2D>().velocity = new Vector2(GetComponent<Rigidbody2D>().velocity.x, maxVelY);
		}

		CoreRotation();

		// The effect and sound follow the request flag set above, which FixedUpdate clears after
		// it handles thrust.
		if (jetpackActive && propulse_jetpack && jetpackfuel > 0)
		{
		    JetPackEffect.Play ();
		    if (!GetComponent<AudioController>().IsPlaying("Jetpack"))
		    {
			GetComponent<AudioController>().Play("Jetpack");
		    }
		}
		else
		{
		    GetComponent<AudioController>().Stop("Jetpack");
		    JetPackEffect.Stop ();
		}
	}

	/// <summary>
	/// Spins the core around y by coreRotatingSpeed degrees each frame, in a direction that follows
	/// facingRight.
	/// </summary>
	private void CoreRotation()
	{
		if(facingRight) coreSphere.Rotate(new Vector3(0, 1f, 0), -coreRotatingSpeed);
		else coreSphere.Rotate(new Vector3(0, 1f, 0), coreRotatingSpeed);
	}

	private void SetJumpLight()
	{
		// Shows each player's recent press as brightness. A press sets the timer to syncWindow,
		// giving intensity 8, which falls linearly to 0 once syncWindow seconds have passed. The
		// brighter of the two players is used, and only on the ground.
		float j1 = (button1Timers["JetPack"]/syncWindow) * 8f;
		float j2 = (button2Timers["JetPack"]/syncWindow) * 8f;
		
		if(grounded)
		{
			jumpLight.intensity = Mathf.Max (j1, j2);
		} else
		{
			jumpLight.intensity = 0f;
		}
	}

	void FixedUpdate()
	{
		if(dying) return;
		// vel.y is captured here and written back unchanged below, so the horizontal logic never
		// alters vertical speed.
		Vector2 vel = GetComponent<Rigidbody2D>().velocity;
		currentvelx =  vel.x;

		// Below maxSpeed, the stick sets a target speed that velocity eases toward; at or above
		// it, only a fixed push of 75 and drag apply.
		if(Mathf.Abs(currentvelx) < maxSpeed)
		{
			if(hStick > hDeadZone)
			{
				// Maps stick travel past the dead zone onto 0..maxSpeed with exponent pow. Example
				// with pow 3 and maxSpeed 5: hStick 0.675 gives (0.325³ / 0.65³) × 5 = 0.125 × 5 =
				// 0.625, and hStick 1 gives 5.
				float lerp = Mathf.Pow(hStick -hDeadZone, pow) * maxSpeed / Mathf.Pow(hStick_deadzone_diff, pow);
				float currentVel = Mathf.SmoothDamp(currentvelx, lerp, ref dampvelocity, grounded? dampsmoothtimeaccelerate : dampsmoothtimeaccelerate);
				currentvelx = currentVel;
				
			}
			else if( hStick < -hDeadZone)
			{
				// Same curve for the left side: with pow 3, the odd power keeps the sign, so
				// hStick −0.675 gives −0.625.
				float lerp = Mathf.Pow(hStick +hDeadZone, pow) * maxSpeed / Mathf.Pow(hStick_deadzone_diff, pow);
				float currentVel = Mathf.SmoothDamp(currentvelx, lerp, ref dampvelocity, grounded? dampsmoothtimeaccelerate : dampsmoothtimeaccelerate);
				currentvelx = currentVel;
			}
			else
			{
				// With a neutral stick, speed decays by a factor each physics step: 0.8 when
				// grounded, 0.94 in the air.
				currentvelx =  currentvelx * (grounded? gorundedDrag : airDrag);
			}
		} else
		{
			if(hStick > hDeadZone)
			{			
				GetComponent<Rigidbody2D>().AddForce(new Vector2(1f,0f) * 75);
			}
			else if( hStick < -hDeadZone)
			{
				GetComponent<Rigidbody2D>().AddForce(new Vector2(-1f,0f) * 75);
			}
			currentvelx =  currentvelx * (grounded? gorundedDrag : airDrag);
		}

		RaycastHit2D hitLeft;
		RaycastHit2D hitRight;

		// Casts three rays per side (top, mid, bottom) of length distancesides against the Ground
		// layer. Any hit stops motion into that wall but still allows moving away from it.
		RaycastHit2D rayCheckLeftDown = Physics2D.Raycast(wallCheck_left_down.position, new Vector2(-1f,0f), distancesides, 1 << LayerMask.NameToLayer("Ground"));
		hitLeft = Physics2D.Raycast(wallCheck_left_top.position, new Vector2(-1f,0f), distancesides, 1 << LayerMask.NameToLayer("Ground"));
		hitRight = Physics2D.Raycast(wallCheck_right_top.position, new Vector2(1f,0f), distancesides, 1 << LayerMask.NameToLayer("Ground"));
		RaycastHit2D rayCheckRightDown = Physics2D.Raycast(wallCheck_right_down.position, new Vector2(1f,0f), distancesides, 1 << LayerMask.NameToLayer("Ground"));
		RaycastHit2D rayhitLeftMid = Physics2D.Raycast(wallCheck_left_mid.position, new Vector2(-1f,0f), distancesides, 1 << LayerMask.NameToLayer("Ground"));
		RaycastHit2D rayhitRightMid = Physics2D.Raycast(wallCheck_right_mid.position, new Vector2(1f,0f), distancesides, 1 << LayerMask.NameToLayer("Ground"));
			if(hitLeft.collider || rayCheckLeftDown.collider || rayhitLeftMid.collider)
			{
				if(currentvelx < 0f)
				{
					currentvelx = 0f;
				}
			}
			
			if(hitRight.collider || rayCheckRightDown.collider || rayhitRightMid.collider)
			{
				if(currentvelx > 0f)
				{
					currentvelx = 0f;
				}
			}


		// CanMove returns true for both directions, so these checks leave currentvelx as it is.
		if(currentvelx > 0f)
		{
			if(!CanMove(true)) currentvelx = 0;
		}
		else if(currentvelx < 0f)
		{
			if(!CanMove(false)) currentvelx = 0;
		}
		
		GetComponent<Rigidbody2D>().velocity = new Vector2(currentvelx, vel.y);


		// If the player should jump...
		if (jump && jumpElapsed < jumpDuration)
		{

            forcex = 0f; 
            // The wall kick happens only on the first jump step and only when nothing is directly
            // below. A left wall pushes right and a right wall pushes left; with walls on both
            // sides, the right-wall value wins. After the 0.6 factor, the kick is ±6000 on that
            // one step and 0 on later steps.
            if (!wallstep && jumpElapsed == 0)
			{
				
				if(hitLeft.collider || rayCheckLeftDown.collider)
				{
					forcex = 10000f;

				}
				
				if(hitRight.collider || rayCheckRightDown.collider)
				{
					forcex = -10000f;
				}

			}
		
			jumpElapsed += Time.deltaTime;
			forcex *= 0.6f;
		
			// val runs from near 0 to 1 over the jump, so jumpCurve shapes the upward force over
			// time. Example: jumpDuration 1.5 and jumpElapsed 0.75 give val 0.5, so the force is
			// jumpForce × jumpCurve(0.5).
			float val = jumpElapsed / jumpDuration;
			GetComponent<Rigidbody2D>().AddForce(new Vector2(forcex, jumpForce * jumpCurve.Evaluate(val)));
		
			jetpackCoolDown = false;
			// A jump re-enables the jetpack even after the fuel has run out.
			jetpackActive = true;
			
		}

		// Thrust needs an active jetpack, a request from Update since the last step, and a release
		// by the players since the last empty tank.
		if (jetpackActive && propulse_jetpack && jetpackButtonReleased)
		{
		    if (jetpackfuel > 0)
		    {
				float relative_vely = GetComponent<Rigidbody2D>().velocity.y < 0 ? Mathf.Abs(GetComponent<Rigidbody2D>().velocity.y) : 0;
				// Thrust grows with falling speed. Example with the default values: falling at 75
				// gives 150 + 150 × 75/150 = 225, while rising gives just jetpackMinForce.
				float actual_force = jetpackMinForce + (jetpackForce * (relative_vely / maxVelY));
				GetComponent<Rigidbody2D>().AddForce(Vector2.up * actual_force);    
				jetpackfuel -= deltaFuel;
		        // Running out disables the jetpack until fuel refills above jetpackMinFuelToUse,
		        // and until the players stop holding the button together.
		        if (jetpackfuel < 0)
		        {
		            jetpackfuel = 0;
		            jetpackActive = false;
		            jetpackCoolDownStamp = Time.realtimeSinceStartup;
		            jetpackButtonReleased = false;
		        }
		    }
		    propulse_jetpack = false;
		}
		else
		{
		    // Any step without thrust refills fuel by deltaFuelRecover, up to jetpackMaxfuel, and
		    // the jetpack becomes usable again once fuel passes jetpackMinFuelToUse.
		    jetpackfuel += deltaFuelRecover;
		    if (jetpackfuel > jetpackMaxfuel)
		    {
		        jetpackfuel = jetpackMaxfuel;
		    }
		    if(jetpackfuel > jetpackMinFuelToUse)
		    {
				jetpackActive = true;
		    }    
		    propulse_jetpack = false;
		}
	}

	private bool CanMove(bool right)
    {
	    return true;
    }

	private void UpdateButtonTimers()
	{
		// Keys are copied into a list first so the loop can write to the dictionary it walks.
		// button2Timers is indexed with button1Timers' keys, which works because CheckButtonDown
		// adds each key to both.
		List<string> names = new List<string>(button1Timers.Keys);
		foreach(string n in names)
		{
			button1Timers[n] -= Time.deltaTime;
			button2Timers[n] -= Time.deltaTime;
		}
	}
	
	/// <summary>
	/// Points each player's movement indicator along their left stick while it is outside the dead
	/// zone, and returns one combined horizontal value.
	/// </summary>
	private float GetHorizontalAxis()
	{
		float hp1 = Input.GetAxis("HorizontalPlayer1");
		float hp2 = Input.GetAxis ("HorizontalPlayer2");
		float vp1 = Input.GetAxis("VerticalPlayer1");
		float vp2 = Input.GetAxis ("VerticalPlayer2");
		

		if(Mathf.Abs(hp1) > hDeadZone || Mathf.Abs(vp1) > hDeadZone)
		{
            P1Movement.gameObject.SetActive(true);
            // Atan2(h, v) measures the angle from the up axis: h 1, v 0 gives 90°, and h 0, v 1
            // gives 0°.
            float angle = (Mathf.Atan2(hp1, vp1) * (180f/Mathf.PI));
            P1Movement.transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, angle));
        } else
        {
            P1Movement.gameObject.SetActive(false);
        }

		if(Mathf.Abs(hp2) > hDeadZone || Mathf.Abs(vp2) > hDeadZone)
		{
            P2Movement.gameObject.SetActive(true);
            float angle = (Mathf.Atan2(hp2, vp2) * (180f/Mathf.PI));
            P2Movement.transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, angle));
        } else
        {
            P2Movement.gameObject.SetActive(false);
        }

		

		// Mathf.Sign returns only 1 or −1 (1 for zero), so the first test holds when hp1 is zero
		// or positive and the second when it is negative; both also need hp2 to share that sign.
		// The weaker stick wins: hp1 0.9 and hp2 0.5 give 0.5, while opposite signs give 0.
		if(Mathf.Sign(hp1) > hDeadZone && Mathf.Sign(hp1) == Mathf.Sign(hp2))
		{
			return Mathf.Min (hp1, hp2);
		}
		else if(Mathf.Sign(hp1) < -hDeadZone && Mathf.Sign(hp1) == Mathf.Sign(hp2))
		{
			return Mathf.Max (hp1, hp2);
		} else
		{
			return 0f;
		}
		
	}

	private void UpdateAxisForTarget()
	{
		float hp1 = Input.GetAxis("HorizontalPlayer1RStick");
		float hp2 = Input.GetAxis ("HorizontalPlayer2RStick");
		float vp1 = Input.GetAxis("VerticalPlayer1RStick");
		float vp2 = Input.GetAxis ("VerticalPlayer2RStick");

		horizontalstick = hp1;
		verticalstick = vp1;

		if(Mathf.Abs(hp1) > hDeadZone || Mathf.Abs(vp1) > hDeadZone)
		{
			// The −90° offset turns stick-right (h 1, v 0) into a 0° rotation; a stick left inside
			// the dead zone keeps the last aim.
			float angle = (Mathf.Atan2(hp1, vp1) * (180f/Mathf.PI)) - 90f;
			targetp1.transform.rotation = Quaternion.Euler(new Vector3(0f,0f,angle));
		}

		if(Mathf.Abs(hp2) > hDeadZone || Mathf.Abs(vp2) > hDeadZone)
		{
			float angle = (Mathf.Atan2(hp2, vp2) * (180f/Mathf.PI)) - 90f;
			targetp2.transform.rotation = Quaternion.Euler(new Vector3(0f,0f,angle));
		}
	}

	private float GetVerticlaAxis()
	{
		float vp1 = Input.GetAxis("VerticalPlayer1");
		float vp2 = Input.GetAxis ("VerticalPlayer2");


		// Same rule as the horizontal combination: both sticks must share a sign, and the smaller
		// magnitude wins, so 0.4 and 0.8 give 0.4, and −0.4 and −0.8 give −0.4.
		if(Mathf.Sign(vp1) > 0f && Mathf.Sign(vp1) == Mathf.Sign(vp2))
		{
			return Mathf.Min (vp1, vp2);
		}
		else if(Mathf.Sign(vp1) < 0f && Mathf.Sign(vp1) == Mathf.Sign(vp2))
		{
			return Mathf.Max (vp1, vp2);
		} else
		{
			return 0f;
		}
	}

	/// <summary>
	/// Each player's press restarts that player's timer, and the result is true while both timers
	/// are still positive. Example with syncWindow 1: P1 presses, then P2 presses 0.6 s later, when
	/// P1's timer is at 0.4, so the check fires.
	/// </summary>
	public static bool CheckButtonDown(string keyName)
	{
		if(!button1Timers.ContainsKey(keyName))
		{
			button1Timers.Add(keyName, syncWindow);
		}
		
		if(!button2Timers.ContainsKey(keyName))
		{
			button2Timers.Add(keyName, syncWindow);
		}
		
		if(Input.GetButtonDown(keyName + "Player1"))
		{
			button1Timers[keyName] = syncWindow;
		}
		if(Input.GetButtonDown(keyName + "Player2"))
		{
			button2Timers[keyName] = syncWindow;
		}

		bool returnValue = button1Timers[keyName] > 0 && button2Timers[keyName] > 0;

		if(returnValue)
		{
			// Both timers are zeroed on success, so one pair of presses triggers only once, and
			// each player must press again.
			button1Timers[keyName] = 0;
			button2Timers[keyName] = 0;
		}
		
		return returnValue;
	}
	
	
	public static bool CheckButtonPressed(string keyName)
	{
			return Input.GetButton(keyName + "Player1") && 
				Input.GetButton(keyName + "Player2");
	}

	public static bool CheckOnePlayerButtonPressed(string keyName)
	{
		bool P1 = Input.GetButton(keyName + "Player1");
		bool P2 = Input.GetButton(keyName + "Player2");
			// True when exactly one of the two buttons is held.
			return ( P1 && P2 == false) ||
			(P2 == true && P1 == false);
	}
}
