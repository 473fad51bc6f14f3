/*
 * Drives one player through a Rigidbody2D from input axes whose names end in playerName. Awake
 * caches the child check points, the other tagged player, the camera and the shared LinkScript.
 * Update reads sticks and buttons, detects ground, and handles catapult launches, jump requests,
 * timers, weapon handover and god mode. FixedUpdate turns the state Update leaves (jump,
 * jumpElapsed, meta_bool, grounded, the sticks) into forces, velocity and aim. Invert flips the
 * body, gravity and jump force and swaps the side check points, while the inherited dying flag
 * halts both loops.
 */
using UnityEngine;

public class PlayerControllerScript : PlayerBaseScript
{
	public string playerName;
	public bool gotWeapon = true;
	public bool godMode;
	public AnimationCurve jumpCurve;
	public float maxSpeed = 5;
	public float dampvelocity;
	public float forcex;
	public float distancesides;
	public float currentvelx;
	public bool wallstep;
	public bool jump;
	public float jumpForce = 500;
	public float jumpDuration = 1.5f;
	public float pow = 3f;
	/// <summary>
	/// Grace timer for a ground jump: refilled to offsetojump while grounded, counted down in the
	/// air.
	/// </summary>
	private float timeTojump;
	public float hStick;
	public float dampsmoothtimeaccelerate = 1f;
	public float dampsmoothtimeaccelerateAir = 0.5f;
	public float airDrag = 0.94f;
	public float gorundedDrag = 0.8f;
	public float offsetojump = 0.2f;
	public bool doublejump_active = true;
	public bool facingRight = true;
	public bool launch;
	public float catapult_force;
	public float catapult_angle;
	/// <summary>
	/// Aim slot: 0 with the target at 0°, 1 at 180°, 2 at 90°, 3 at -90°.
	/// </summary>
	[HideInInspector] public int shootPosition;

	private float hDeadZone = 0.35f;
	private float vDeadZone = 0.5f;
	private Transform target;
	private Transform weapon;
	[HideInInspector] public GameObject otherPlayer;		//Other player
	private float vStick;
	private float jumpElapsed;
	private Transform groundCheck_right;
	private Transform groundCheck_left;	
	private Transform groundCheck_bot;	
	private Transform wallCheck_right_top;
	private Transform wallCheck_right_down;
	private Transform wallCheck_left_top;
	private Transform wallCheck_left_down;
	private Transform wallCheck_left_mid;
	private Transform wallCheck_right_mid;	
	
	private bool TwoPlayers;

	private float hStick_deadzone_diff;
	
	public bool airWall;	

	public bool grounded;
	private CameraScript mainCam;
	private LinkScript Link;

	public bool isFusioning;
	/// <summary>
	/// Set when a jump starts in Update and cleared by FixedUpdate once it has reported the jump
	/// kind to MetagameMessenger.
	/// </summary>
	public bool meta_bool;


	void Awake() 
	{
		//Get objects as children of player
		weapon = transform.Find("Gun");
		target = transform.Find("TargetRotator");

		groundCheck_right = transform.Find("groundCheck_right");
		groundCheck_left = transform.Find("groundCheck_left");
		groundCheck_bot = transform.Find("groundCheck_bot");
		wallCheck_right_top = transform.Find("wallCheck_right_top");
		wallCheck_right_down = transform.Find("wallCheck_right_down");
		wallCheck_left_top = transform.Find("wallCheck_left_top");
		wallCheck_left_down = transform.Find("wallCheck_left_down");
		wallCheck_right_mid = transform.Find("wallCheck_right_mid");
		wallCheck_left_mid = transform.Find("wallCheck_left_mid");
		
		//Check that player is not alone
		GameObject[] players = GameObject.FindGameObjectsWithTag("Player");
		// Exactly one tagged Player means solo; any other count is treated as two players.
		if(players.Length == 1)
		{
			TwoPlayers = false;
		}
		else 
		{
			TwoPlayers = true;
		}

		//Check who is otherPlayer
		if(TwoPlayers==true)
		{
			// Takes whichever of the first two tagged players isn't this one.
			if(players[0] == gameObject)
			{
				otherPlayer = players[1];
			}
			else
			{
				otherPlayer = players[0];
			}
		}		

		// Stick travel past the dead zone, 1 - 0.35 = 0.65, used so a full stick reaches exactly
		// maxSpeed.
		hStick_deadzone_diff = 1-hDeadZone;
		mainCam = GameObject.Find("Camera").GetComponent<CameraScript>();

		// Both controllers resolve to Player1's LinkScript, so the link state is shared; the other
		// path needs otherPlayer to be set.
		if(playerName=="Player1")
		{
			Link = gameObject.GetComponent<LinkScript>();
		}
		else
		{
			Link = otherPlayer.GetComponent<LinkScript>();
		}
	}

	void Update() 
	{				
		//If PLayer is dead, do nothing 
		if (dying) return;
		// Pause only stops this input step; FixedUpdate has no pause check.
		if (PauseControllerScript.stop) return;
		if (!isFusioning) {

			//If player does not have weapon, don't show it
			weapon.gameObject.SetActive (gotWeapon);
			target.gameObject.SetActive (gotWeapon);

			#region INPUT
			//Maps keys to variables: updates them		
			hStick = Input.GetAxis ("Horizontal" + playerName);
			vStick = Input.GetAxis ("Vertical" + playerName);	

				// Grounded means a linecast from the centre to either side ground check hits the
				// Ground or Fans layer; wallstep uses the bottom check the same way.
				grounded = Physics2D.Linecast (transform.position, groundCheck_right.position, 1 << LayerMask.NameToLayer ("Ground")) || Physics2D.Linecast (transform.position, groundCheck_left.position, 1 << LayerMask.NameToLayer ("Ground"));
				wallstep = Physics2D.Linecast (transform.position, groundCheck_bot.position, 1 << LayerMask.NameToLayer ("Ground"));
				grounded = grounded || Physics2D.Linecast (transform.position, groundCheck_right.position, 1 << LayerMask.NameToLayer ("Fans")) || Physics2D.Linecast (transform.position, groundCheck_left.position, 1 << LayerMask.NameToLayer ("Fans"));
				wallstep = wallstep || Physics2D.Linecast (transform.position, groundCheck_bot.position, 1 << LayerMask.NameToLayer ("Fans"));			
					
			//--------------------------------------------RAMPA SALTO
			if (launch) {
				launch = false;
				Vector2 catapult_velocity = new Vector2 (Mathf.Cos (catapult_angle * Mathf.Deg2Rad), Mathf.Sin (catapult_angle * Mathf.Deg2Rad));
			
				catapult_velocity.Normalize ();
				catapult_velocity *= catapult_force;
			
				GetComponent<Rigidbody2D> ().velocity = new Vector2 (0f, 0f);
				GetComponent<Rigidbody2D> ().AddForce (catapult_velocity, ForceMode2D.Force);
			
				grounded = false;
			}

			if (Input.GetButtonDown("Jump" + playerName)) 
			{			
				// A jump is allowed inside the grace window or with the double jump left. With
				// offsetojump 0.2, a press within 0.2 s of walking off a ledge is a ground jump
				// that zeroes the timer and keeps the double jump; a later press spends the double
				// jump.
				if ((timeTojump > 0 || doublejump_active)) {
					GetComponent<AudioController> ().Play ("Jump_01");
					meta_bool = true;
					if (timeTojump <= 0) {
						doublejump_active = false;
					} else {
						timeTojump = 0;
					}

					jump = true;
					// Resetting jumpElapsed restarts the jump curve in FixedUpdate, and zeroing
					// vertical velocity keeps a fall from eating the new jump's force.
					jumpElapsed = 0;

						Vector2 velo = GetComponent<Rigidbody2D> ().velocity;
						velo.y = 0;
				
						GetComponent<Rigidbody2D> ().velocity = velo;
				}
			}					
			#endregion
			
			#region Timers & Counters
				// Grounded frames keep the grace timer full and restore the double jump and
				// airWall.
				if (grounded) {
					doublejump_active = true;
					timeTojump = offsetojump;
					airWall = false;
				} else {
					timeTojump -= Time.deltaTime;
				}
			//---- Jump related
			if (jumpElapsed >= jumpDuration) {
				jump = false;
			}
			#endregion
			
			#region Weapon
			//Simple weapon change
			if (Input.GetButtonDown("WeaponChange" + playerName)) 
				{
				//If other player does not have it, force
				if (TwoPlayers) 
						{
						//Quite verbose, but it is what it is (target remains unmodified)
						PlayerControllerScript otherCS = otherPlayer.GetComponent<PlayerControllerScript> ();
						// Only a player without a weapon acts: the other player's flag is flipped
						// and this one is armed, so a weapon held by the other moves over.
						if (!gotWeapon)
							otherCS.gotWeapon = !otherCS.gotWeapon;						
						}
					//If asking without weapon
					if (!gotWeapon)
						gotWeapon = !gotWeapon;
				}
			#endregion

			#region God Mode
			// Each controller reads G, so both toggle together. In god mode velocity is zeroed
			// every frame; only Player1 moves, 5 units per frame times the stick, and it drags the
			// other player to its x.
			if (Input.GetKeyDown(KeyCode.G))
				{
					godMode = !godMode;
				GodMode(godMode);
				}
				if (godMode)
				{
					GetComponent<Rigidbody2D>().velocity = Vector3.zero;
				if(playerName=="Player1")
				{
					Vector3 p = transform.position;

					if(Mathf.Abs(hStick)>hDeadZone)
						transform.position = p + Vector3.right*5*hStick;

					if(otherPlayer!=null)
					{
						Vector3 op = otherPlayer.transform.position;
						otherPlayer.transform.position = new Vector3(transform.position.x ,op.y, op.z);
					}
				}

				}
			#endregion
		}
	}


	void FixedUpdate () 
	{				
		//If PLayer is dead, do nothing 
		if (dying)return;
		if (!isFusioning) {
			RaycastHit2D hit1, hit2, wall_right, wall_left;
			// Horizontal rays of length distancesides on the Ground layer from the side check
			// points find walls; Invert swaps which transforms these fields hold.
			RaycastHit2D hit3 = Physics2D.Raycast (wallCheck_left_down.position, new Vector2 (-1, 0), distancesides, 1 << LayerMask.NameToLayer ("Ground"));
			hit1 = Physics2D.Raycast (wallCheck_left_top.position, new Vector2 (-1, 0), distancesides, 1 << LayerMask.NameToLayer ("Ground"));
			wall_right = Physics2D.Raycast (wallCheck_right_top.position, new Vector2 (1, 0), distancesides, 1 << LayerMask.NameToLayer ("Ground"));
			RaycastHit2D wall_right2 = Physics2D.Raycast (wallCheck_right_down.position, new Vector2 (1, 0), distancesides, 1 << LayerMask.NameToLayer ("Ground"));
			RaycastHit2D mid_left = Physics2D.Raycast (wallCheck_left_mid.position, new Vector2 (-1, 0), distancesides, 1 << LayerMask.NameToLayer ("Ground"));
			RaycastHit2D mid_right = Physics2D.Raycast (wallCheck_right_mid.position, new Vector2 (1, 0), distancesides, 1 << LayerMask.NameToLayer ("Ground"));

			#region jump related
			if (jump && jumpElapsed < jumpDuration) {

				forcex = 0;

				// The wall kick applies only on the first physics step of a jump and not when the
				// bottom check touches ground; a left wall pushes right, and a right wall
				// overrides it with a push left.
				if (!wallstep && jumpElapsed == 0) {
					if (hit1.collider || hit3.collider)
						forcex = 10000;
					if (wall_right.collider || wall_right2.collider)
						forcex = -10000;
				}						
						
						// Reports the jump once: wall_jump if a kick was set, else double_jump
						// when Update spent the double jump, else jump.
						if(meta_bool)
				{
					if(Mathf.Abs(forcex)<=Mathf.Epsilon)
					{
						if(!doublejump_active)
							MetagameMessenger.RegisterEvent("double_jump", name);
						else
							MetagameMessenger.RegisterEvent("jump", name);
					}
					else
					{
						MetagameMessenger.RegisterEvent("wall_jump", name);
					}			

				}

				jumpElapsed += Time.deltaTime;

				// The kick, e.g. 10000 becoming 6000, lasts one step because forcex resets to 0 at
				// the top of each step.
				forcex *= 0.6f;

				// f runs from just above 0 to 1 over the jump, so jumpCurve shapes the lift;
				// jumpDuration 1.5 with 0.02 s steps gives f = 0.0133 first. jumpForce's sign
				// follows Invert.
				float f = (jumpElapsed / jumpDuration);								
				GetComponent<Rigidbody2D> ().AddForce (new Vector2 (forcex, 1 * jumpForce * jumpCurve.Evaluate (f)));
				meta_bool = false;
			} 
			#endregion

			// While linked in the air the spring carries the motion, so the stick only adds a
			// 20-unit push instead of setting velocity.
			if (Link.IsLink && !grounded)
			{
				if (hStick > hDeadZone)
				{
					GetComponent<Rigidbody2D>().AddForce(new Vector2(1,0) * 20);
					facingRight = true;
				}			
				else if(hStick < -hDeadZone)
				{
					GetComponent<Rigidbody2D>().AddForce(new Vector2(-1,0) * 20);
					facingRight = false;
				}
				
				// Aim: a negative vStick past vDeadZone points to 90°, a positive one in the air
				// to -90°, otherwise the facing side.
				if(!inverted)
				{
					if (vStick < -vDeadZone)
					{
						target.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 90));
						shootPosition = 2;
					}
					else if (vStick > vDeadZone)
					{
						if(!grounded)
						{
							target.transform.rotation = Quaternion.Euler(new Vector3(0, 0, -90));
							shootPosition = 3;
						}
						else
						{
							if(facingRight)
							{
								target.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 0));
								shootPosition = 0;
							}
							else
							{
								target.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 180));
								shootPosition = 1;
							}
						}
					}
					else if(facingRight)
					{
						target.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 0));
						shootPosition = 0;
					}
					else
					{
						target.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 180));
						shootPosition = 1;
					}   
				}			
				else
				{
					// Mirror of the rule above for the inverted body, turned 180°: positive vStick
					// gives -90° and negative gives 90° in the air.
					if (vStick > vDeadZone)
					{
						target.transform.rotation = Quaternion.Euler(new Vector3(0, 0, -90));
						shootPosition = 3;
					}
					else if (vStick < -vDeadZone)
					{
						if(!grounded)
						{
							target.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 90));
							shootPosition = 2;
						}
						else
						{
							if(facingRight)
							{
								target.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 0));
								shootPosition = 0;
							}
							else
							{
								target.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 180));
								shootPosition = 1;
							}
						}
					}
					else if(facingRight)
					{
						target.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 0));
						shootPosition = 0;
					}
					else
					{
						target.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 180));
						shootPosition = 1;
					}   					
				}


			}
			else
			{
				#region horizontal movement				
				//Allow human-willed momentum and gravity-willed momentum when not grounded
				currentvelx = GetComponent<Rigidbody2D> ().velocity.x;		
				
				//If it is not moving too fast, do joystick movement
				if (Mathf.Abs (currentvelx) < maxSpeed) {					
					// Target speed grows with travel past the dead zone raised to pow: with 0.35,
					// pow 3 and maxSpeed 5, a full stick gives 0.65³·5/0.65³ = 5 and 0.675 gives
					// 0.325³·5/0.2746 ≈ 0.63.
					if (hStick > hDeadZone) {
						/*controlled by target velocity*/
						float targetvel = Mathf.Pow (hStick - hDeadZone, pow)*maxSpeed/Mathf.Pow(hStick_deadzone_diff, pow);						
						// SmoothDamp eases toward it, keeping its rate in dampvelocity across
						// steps; the smooth time depends on grounded.
						float finalvel = Mathf.SmoothDamp (currentvelx, targetvel, ref dampvelocity, grounded ? dampsmoothtimeaccelerate : dampsmoothtimeaccelerateAir);
						currentvelx = finalvel;																				
					} else if (hStick < -hDeadZone) {
						// With the default odd pow of 3 the power keeps the minus sign, so a full
						// left stick gives -5.
						float targetvel = Mathf.Pow (hStick + hDeadZone, pow)*maxSpeed/Mathf.Pow(hStick_deadzone_diff, pow);						
						float finalvel = Mathf.SmoothDamp (currentvelx, targetvel, ref dampvelocity, grounded ? dampsmoothtimeaccelerate : dampsmoothtimeaccelerateAir);
						currentvelx = finalvel;
					} else {
						// No input: drag per step of 0.8 on ground or 0.94 in air, so 5 falls to 4
						// then 3.2 on ground.
						currentvelx *= grounded ? gorundedDrag : airDrag;
					}
				} else {
					if (hStick > hDeadZone) {
						GetComponent<Rigidbody2D> ().AddForce (new Vector2 (1, 0) * 75);
					} else if (hStick < -hDeadZone) {
						GetComponent<Rigidbody2D> ().AddForce (new Vector2 (-1, 0) * 75);
					}
					currentvelx *= grounded ? gorundedDrag : airDrag;
				}
				
				// Touching a wall restores the double jump and cancels only velocity into that
				// wall.
				if (hit1.collider || hit3.collider || mid_left.collider) { 
					doublejump_active = true;					
					if (currentvelx < 0)
						currentvelx = 0;
				}
				if (wall_right.collider || wall_right2.collider || mid_right.collider) {
					doublejump_active = true;
					if (currentvelx > 0)
						currentvelx = 0;
				}
				
				//Set velocity
				GetComponent<Rigidbody2D> ().velocity = new Vector2 (currentvelx, GetComponent<Rigidbody2D> ().velocity.y);


				//Flip horizontally if needed				
				if (hStick > hDeadZone && !facingRight)
				{
					// Turning only flips facingRight and the aim; the transform's scale isn't
					// changed here.
					facingRight = !facingRight;
					target.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 0));
					shootPosition = 0;
				}
				else if (hStick < -hDeadZone && facingRight)
				{
					facingRight = !facingRight;
					target.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 180));
					shootPosition = 1;
				}
				#endregion

				//Set position of the Weapon Slot

				if(!inverted)
				{
					// Same aim rule as in the linked branch, applied after the turn so it
					// overrides the turn's aim.
					if (vStick < -vDeadZone)
					{
						target.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 90));
						shootPosition = 2;
					}
					else if (vStick > vDeadZone)
					{
						if(!grounded)
						{
							target.transform.rotation = Quaternion.Euler(new Vector3(0, 0, -90));
							shootPosition = 3;
						}
						else
						{
							if(facingRight)
							{
								target.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 0));
								shootPosition = 0;
							}
							else
							{
								target.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 180));
								shootPosition = 1;
							}
						}
					}
					else if(facingRight)
					{
						target.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 0));
						shootPosition = 0;
					}
					else
					{
						target.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 180));
						shootPosition = 1;
					}   
				}			
				else
				{
					if (vStick > vDeadZone)
					{
						target.transform.rotation = Quaternion.Euler(new Vector3(0, 0, -90));
						shootPosition = 3;
					}
					else if (vStick < -vDeadZone)
					{
						if(!grounded)
						{
							target.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 90));
							shootPosition = 2;
						}
						else
						{
							if(facingRight)
							{
								target.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 0));
								shootPosition = 0;
							}
							else
							{
								target.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 180));
								shootPosition = 1;
							}
						}
					}
					else if(facingRight)
					{
						target.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 0));
						shootPosition = 0;
					}
					else
					{
						target.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 180));
						shootPosition = 1;
					}   					
				}


			}
		}
	}

	#region RemoveX
	/// <summary>
	/// Zeroes horizontal velocity and keeps vertical.
	/// </summary>
	private void RemoveXVel()
	{
		Vector2 newVel = gameObject.GetComponent<Rigidbody2D>().velocity;
		newVel.x = 0;
		gameObject.GetComponent<Rigidbody2D>().velocity = newVel;
	}
	#endregion
	
	#region CanMove
	/// <summary>
	/// When the camera reports max distance, movement is allowed only toward the other player:
	/// right only if this player is left of it, left only if right of it; otherwise any direction.
	/// Needs otherPlayer whenever the camera is at max.
	/// </summary>
	private bool CanMove( bool right){		
		if (right) {
			if ( ( mainCam.IsMaxDistance && transform.localPosition.x < otherPlayer.transform.localPosition.x ) || !mainCam.IsMaxDistance)
				return true;
			return false;
		} else {
			if (( mainCam.IsMaxDistance && transform.localPosition.x > otherPlayer.transform.localPosition.x ) || !mainCam.IsMaxDistance)
				return true;
			return false;
		}
	}
	#endregion

	#region flip
	/// <summary>
	/// Toggles facing and mirrors the transform's x scale.
	/// </summary>
	private void Flip()
	{
		facingRight = !facingRight;
		Vector3 theScale = transform.localScale;
		theScale.x *= -1;
		transform.localScale = theScale;
	}
	#endregion
	
	#region God Mode
	/// <summary>
	/// Called once per G press with the new state.
	/// </summary>
	private void GodMode(bool activate)
	{
		if (activate) {
			// Moving the collider far away disables contacts without removing it; turning off sets
			// gravity back to 10, negative while inverted.
			BoxCollider2D capsule = GetComponent ("BoxCollider2D") as BoxCollider2D;			
			capsule.offset = new Vector2 (0, 1000);
			GetComponent<Rigidbody2D> ().gravityScale = 0;
		} else {
			BoxCollider2D capsule = GetComponent ("BoxCollider2D") as BoxCollider2D;			
			capsule.offset = new Vector2 (0, 0);
			GetComponent<Rigidbody2D> ().gravityScale = inverted ? -10 : 10;
		}
	}
	#endregion

	/// <summary>
	/// Calling twice restores the start. The side check transforms swap because after the 180° turn
	/// a child named left sits on the world right; then the body turns and jumpForce and
	/// gravityScale change sign.
	/// </summary>
	public void Invert()
	{
		if (!inverted) {
						inverted = true;
						groundCheck_right = transform.Find ("groundCheck_left");
						groundCheck_left = transform.Find ("groundCheck_right");
						
						wallCheck_right_top = transform.Find ("wallCheck_left_top");
						wallCheck_right_down = transform.Find ("wallCheck_left_down");
						wallCheck_left_top = transform.Find ("wallCheck_right_top");
						wallCheck_left_down = transform.Find ("wallCheck_right_down");
						wallCheck_right_mid = transform.Find ("wallCheck_left_mid");
						wallCheck_left_mid = transform.Find ("wallCheck_right_mid");
				} else {
						inverted = false;
						groundCheck_right = transform.Find ("groundCheck_right");
						groundCheck_left = transform.Find ("groundCheck_left");	
						groundCheck_bot = transform.Find ("groundCheck_bot");
						
						wallCheck_right_top = transform.Find ("wallCheck_right_top");
						wallCheck_right_down = transform.Find ("wallCheck_right_down");
						wallCheck_left_top = transform.Find ("wallCheck_left_top");
						wallCheck_left_down = transform.Find ("wallCheck_left_down");
						wallCheck_right_mid = transform.Find ("wallCheck_right_mid");	
						wallCheck_left_mid = transform.Find ("wallCheck_left_mid");	
				}

		transform.Rotate (new Vector3 (0, 0, 180));
		jumpForce *= -1;
		GetComponent<Rigidbody2D> ().gravityScale *= -1;
	}
}
