/*
 * Runs the second boss as a state machine polled every frame: UpdateGeneral calls the step for
 * bossState and moves on only when that step returns true. Steps move two shooter children toward
 * mirrored heights above and below the boss and spawn mines, explosives, lasers or barriers.
 * AttackFinished chooses what follows each finished sequence, giving a cycle of vulnerable phase,
 * attack, recovery, a different attack, recovery. Update also checks the two vulnerable parts for
 * hits, flashes the core red, spawns killing floors on a random timer and slides the boss along x;
 * at zero health the boss is destroyed and credits show.
 */
using UnityEngine;
using System.Collections.Generic;

public class Boss2MovementScript : MonoBehaviour {
	/// <summary>
	/// Acts as a per-frame x step at the first frame's rate: Start divides it by that frame's
	/// deltaTime and Update multiplies by the current one, so 4 with a 0.02 s first frame becomes
	/// 200 units a second.
	/// </summary>
	public float movingVel = 4;
	/// <summary>
	/// Drops by one per double hit in CheckHitBoss2; reaching exactly zero destroys the boss and
	/// lets OnDestroy show the credits.
	/// </summary>
	public int health = 10;
	
	/// <summary>
	/// Mirrored local height (+ for shooter1, − for shooter2) the shooters return to after mining,
	/// explosions and the vulnerable phase; endVel is the fraction of the remaining gap closed per
	/// frame.
	/// </summary>
	public float endHeight = 0.5f;
	public float endVel = 0.5f;

	/// <summary>
	/// Each new killing-floor interval is drawn in killingFloorTimeInit ± this offset, for example
	/// 3 ± 1 gives 2 to 4 seconds.
	/// </summary>
	public float killingFloorTimeOffset = 1f;
	public float killingFloorTimeInit = 3;
	/// <summary>
	/// Current randomly drawn interval; the first floor comes after this default.
	/// </summary>
	float killingFloorTime = 3;

	public GameObject shooter1;
	public GameObject shooter2;

	/// <summary>
	/// Position 0 to 4 in AttackFinished's five-step cycle, wrapped with modulo 5.
	/// </summary>
	private int attackNumber = 0;
	/// <summary>
	/// Order matters: AttackFinished draws random values only from the first three, so Recovery and
	/// Vulneraility must stay last.
	/// </summary>
	private enum Boss2Attacks {
		Mining,
		Laser,
		VerticalExplosions,
		Recovery,
		Vulneraility
	}
	/// <summary>
	/// The attack drawn at cycle step 0, kept so step 2 can pick a different one.
	/// </summary>
	private Boss2Attacks lastAttack = Boss2Attacks.Mining;
	/// <summary>
	/// Holds the real-time stamp of the last killing-floor spawn, not a duration.
	/// </summary>
	public float killingFloorTimeElapsed = 0;


	///Mining attack
	public float startHeight = 0.9f;
	/// <summary>
	/// Fraction of the remaining y gap closed per frame on the way to startHeight; 0.5 halves it
	/// each frame.
	/// </summary>
	public float startingVel = 0.5f; //To start mining
	
	public float miningTime = 3;
	public float miningTimeElapsed = 0;
	/// <summary>
	/// Added to shooterOffset each frame in PlaceMines; with 0.1 the shooters take about ten frames
	/// from the middle of the sweep to one end.
	/// </summary>
	public float upDownVel = 0.1f;
	public float movUpDown = 0.9f; //Needs to be a little smaller than startHeight so mines don't collide with bars
	
	/// <summary>
	/// Spacing, in mining-time seconds, between batches of four mines.
	/// </summary>
	public float mineTimer = 0.2f;
	/// <summary>
	/// Mining time at which the last batch was due; it steps by mineTimer so the cadence doesn't
	/// drift.
	/// </summary>
	private float lastMinePlaced = 0;
	public float mineDist = 3;
	
	public GameObject Bullet;

	/// <summary>
	/// Sweep direction for PlaceMines, +1 or -1, flipped at each end and kept between mining
	/// attacks.
	/// </summary>
	private float dir = 1;
	/// <summary>
	/// Sweep position in units of movUpDown, held near -1 to 1 by the flips and zeroed in
	/// StartMining.
	/// </summary>
	private float shooterOffset = 0;
	public GameObject Mine;

    public GameObject KillingFloor;

	///Laser attack
	public float laserDist = 20;
	/// <summary>
	/// Rescaled by the first frame's deltaTime in Start, like movingVel.
	/// </summary>
	public float laserVel = 2;
	public float laserSize = 10;
	/// <summary>
	/// World-space y the shooters gather at (+ and −) in JoinShooters, not relative to the boss.
	/// </summary>
	public float distBetweenShooters = 10;
	public float laserIncVel = 0.5f;
	public float laserDecVel = 2;
	/// <summary>
	/// Seconds the laser holds at full size, counted in real time from the last frame it was still
	/// growing.
	/// </summary>
	public float laserTime = 3f;
	public float laserHeatTime = 1;

	public GameObject laser1;
	public GameObject laser2;

	public ParticleSystem particle1;
	public ParticleSystem particle2;

	/// <summary>
	/// Set by SelectLaserSide: true sends the shooters up, false down.
	/// </summary>
	private bool upLaser = false;
	/// <summary>
	/// Real-time stamps that MaintainLaser and HeatShooters compare against.
	/// </summary>
	private float laserTimeStamp;
	private float laserHeatTimeStamp;

	/// VertExplosions 
	public float vertExpStartHeight = 0.9f;
	public float vertExpStartingVel = 0.5f;
	
	public float vertExpMovingOffset = 0.9f;
	public GameObject VertExp;
	public float vertExpMovingVel = 0.05f;

	/// <summary>
	/// Current local y targets of the shooters in PlaceExplosives; GetRandomPos reads them to pick
	/// the next target on the other side.
	/// </summary>
	private float destPos1 = 0;
	private float destPos2 = 0;

	/// <summary>
	/// Length of PlaceExplosives in summed deltaTime, which stops growing while the game is paused
	/// because Update returns early.
	/// </summary>
	public float explosionTime = 3f;
	public float explosionTimeElapsed = 0;

	/// Recovery
	public float RecoveryTime = 3f;
	/// <summary>
	/// Holds the real-time stamp at which recovery began; Recover waits RecoveryTime past it.
	/// </summary>
	public float RecoveryTimeElapsed = 0;
	
	/// Vulneraility
	public float vulnerableStartHeight = 0.9f;
	public float vulnerableStartingVel = 0.5f;
	
	public float vulnerableMovingOffset = 0.9f;
	/// <summary>
	/// Fraction of the remaining y gap each shooter closes per frame in the vulnerable phase.
	/// </summary>
	public float vulnerableMovingVel = 0.01f;

	private float vulnerableDestPos1 = 0;
	private float vulnerableDestPos2 = 0;
	
	public float vulnerableTime = 3f;
	public float vulnerableTimeElapsed = 0;
	
	/// Vulnerable parts
	public Boss2VulnerablePartScript vulnerable1;
	public Boss2VulnerablePartScript vulnerable2;

	/// <summary>
	/// Vulnerable-phase time of the last barrier spawn; cleared to 0 when the phase ends.
	/// </summary>
	float placeFloorTimeStamp = 0;
	public float placeFloorTimer = 1f;
	public GameObject BarrierUp;
	public GameObject BarrierDown;
	
	public ParticleSystem hitSparks;
	/// <summary>
	/// Red-flash countdown: SetSuffering starts it at maxSufferTime and Update restores MatCol once
	/// it runs out.
	/// </summary>
	float curSufferTime = 0;
	float maxSufferTime = 0.1f;
	bool isSuffering = false;
	/// <summary>
	/// Core material and its colour as captured in Start, restored after each flash.
	/// </summary>
	Material CoreMat;
	Color MatCol;
	Color sufferColor;

	/// <summary>
	/// Maps each attack to the first state of its sequence; filled in Start.
	/// </summary>
	private Dictionary<Boss2Attacks, BossStates> attackState;
	///All states that will happen from start to finish
	public enum BossStates{
		StartMining, 
		PlaceMines, 
		StopMining, 
		SelectLaserSide,
		JoinShooters,
		MoveShooters,
		HeatShooters,
		LaserShoot,
		MaintainLaser,
		ReduceLasers,
		StartVertExplosion,
		PlaceExplosives,
		StopVertExplosion,
		RecoverStart,
		Recover,
		StartVulnerable,
		RotateToVulnerable,
		Vulnerable,
		RotateToProtected,
		StopVulnerable
	}
	/// <summary>
	/// The fight opens with the vulnerable sequence, so AttackFinished first runs with attackNumber
	/// 0.
	/// </summary>
	public BossStates bossState = BossStates.StartVulnerable;

	///decides which attack happens next
	private BossStates AttackFinished(){
		// Int Random.Range excludes the upper bound, so with five entries this draws 0, 1 or 2:
		// Mining, Laser or VerticalExplosions.
		Boss2Attacks next = (Boss2Attacks)Random.Range(0, attackState.Count-2);

		// By attackNumber: 0 keeps the random draw and remembers it, 1 and 3 give Recovery, 2
		// redraws until it differs from the remembered one, 4 gives the vulnerable phase; so after
		// each vulnerable phase comes attack A, Recovery, attack B other than A, Recovery.
		switch(attackNumber){
		case 0://previous Mining
			lastAttack = next;
			break;
		case 1://exit mining
			next = Boss2Attacks.Recovery;
			break;
		case 2://previous laser or explosions
			// With three choices and one excluded, each draw has a two-in-three chance of ending
			// the loop.
			do{
				next = (Boss2Attacks)Random.Range(0, attackState.Count-2);
			}while(next == lastAttack);
			break;
		case 3://exit laser or explosions
			next = Boss2Attacks.Recovery;
			break;
		case 4://exit recovery
			next = Boss2Attacks.Vulneraility;
			break;
		}
		
		attackNumber = (attackNumber+1)%5;
		return attackState[next];
	}

    private void OnDestroy()
    {
        // Credits show only when health is exactly zero, so destruction for any other reason, such
        // as unloading the scene, skips them.
        if (health == 0)
        {
            CreditsScript.ShowCredits();
        }
    }


    void CheckHitBoss2(){
		// A hit counts only while both parts report hit in the same frame; HitTaken is then called
		// on both and health drops by one.
		if (vulnerable1.hit && vulnerable2.hit) {
			SetSuffering ();
			GetComponent<AudioController> ().Play ("KamikazeDeath");
			vulnerable1.HitTaken ();
			vulnerable2.HitTaken ();
			health -= 1;
			hitSparks.Play ();
			if (health == 0) {
				Destroy (this.gameObject);

			}
		}
	}
	
	void Start () {
		sufferColor = Color.red;
		// Expects a child named Body3d with a Renderer; its colour is saved so each red flash can
		// be undone.
		CoreMat = transform.Find ("Body3d").GetComponent<Renderer>().material;
		MatCol = CoreMat.color;

		attackState = new Dictionary<Boss2Attacks, BossStates>();
		attackState.Add(Boss2Attacks.Mining, BossStates.StartMining);
		attackState.Add(Boss2Attacks.Laser, BossStates.SelectLaserSide);
		attackState.Add(Boss2Attacks.VerticalExplosions, BossStates.StartVertExplosion);
		attackState.Add(Boss2Attacks.Recovery, BossStates.RecoverStart);
		attackState.Add(Boss2Attacks.Vulneraility, BossStates.StartVulnerable);

		//Normalize to account for deltaTime (also called within update)
		laserVel /= Time.deltaTime;
		movingVel /= Time.deltaTime;
	}
	
	void Update () {

		// While paused nothing below runs, but waits measured with Time.realtimeSinceStartup
		// (killing floors, laser heat and hold, recovery) keep counting, so they can end right
		// after unpausing.
		if (PauseControllerScript.stop)
		 	return;

		/// Check if hit core
		CheckHitBoss2();

		/// Update general attack movement
		UpdateGeneral ();

		/// Constant movement of the entire boss to the left
		transform.position += new Vector3(movingVel * Time.deltaTime, 0, 0);

		// Spawns a killing floor 100 units toward -x of the boss, then draws the next interval and
		// restamps the time.
		if (killingFloorTimeElapsed + killingFloorTime < Time.realtimeSinceStartup) {
			killingFloorTime = Random.Range(killingFloorTimeInit-killingFloorTimeOffset, killingFloorTimeInit+killingFloorTimeOffset);
			killingFloorTimeElapsed = Time.realtimeSinceStartup;
			Instantiate(KillingFloor, transform.position-Vector3.right*100, Quaternion.identity);
		}

		if (isSuffering) {
			curSufferTime -= Time.deltaTime;
			if (curSufferTime <= 0) {
				isSuffering = false;
				curSufferTime = 0;
				CoreMat.color = MatCol;
			}
		}
	}

	void SetSuffering() {
		isSuffering = true;
		CoreMat.color = sufferColor;
		curSufferTime = maxSufferTime;
	}

	void UpdateGeneral () {
		
		// Each case polls one step per frame and advances only on true, so a step spreads over as
		// many frames as it needs; the last step of each sequence hands over to AttackFinished.
		switch (bossState) {
		case BossStates.StartMining:
			if(StartMining())
				bossState = BossStates.PlaceMines;
			break;
		case BossStates.PlaceMines:
			if(PlaceMines())
				bossState = BossStates.StopMining;
			break;
		case BossStates.StopMining:
			if(StopMining())
				bossState = AttackFinished();
			break;
		case BossStates.SelectLaserSide:
			if(SelectLaserSide())
				bossState = BossStates.JoinShooters;
			break;
		case BossStates.JoinShooters:
			if(JoinShooters())
				bossState = BossStates.MoveShooters;
			break;
		case BossStates.MoveShooters:
			if(MoveShooters())
				bossState = BossStates.HeatShooters;
			break;
		case BossStates.HeatShooters:
			if(HeatShooters())
				bossState = BossStates.LaserShoot;
			break;
		case BossStates.LaserShoot:
			if(LaserShoot())
				bossState = BossStates.MaintainLaser;
			break;
		case BossStates.MaintainLaser:
			if(MaintainLaser())
				bossState = BossStates.ReduceLasers;
			break;
		case BossStates.ReduceLasers:
			if(ReduceLasers())
				bossState =  AttackFinished();
			break;

		case BossStates.StartVertExplosion:
			if(StartVertExplosion())
				bossState = BossStates.PlaceExplosives;
			break;
		case BossStates.PlaceExplosives:
			if(PlaceExplosives())
				bossState = BossStates.StopVertExplosion;
			break;
		case BossStates.StopVertExplosion:
			if(StopVertExplosion())
				bossState =  AttackFinished();
			break;
		case BossStates.RecoverStart:
			if(RecoverStart())
				bossState = BossStates.Recover;
			break;
		case BossStates.Recover:
			if(Recover())
				bossState = AttackFinished();
			break;
		case BossStates.StartVulnerable:
			if(StartVulnerable())
				bossState = BossStates.RotateToVulnerable;
			break;
		case BossStates.RotateToVulnerable:
			if(RotateToVulnerable())
				bossState = BossStates.Vulnerable;
			break;
		case BossStates.Vulnerable:
			if(Vulnerable())
				bossState = BossStates.RotateToProtected;
			break;
		case BossStates.RotateToProtected:
			if(RotateToProtected())
				bossState = BossStates.StopVulnerable;
			break;
		case BossStates.StopVulnerable:
			if(StopVulnerable())
				bossState =  AttackFinished();
			break;
		}
	}


	#region MiningAttack
	bool StartMining(){
		GetComponent<AudioController>().Play("Boos2SpawnMines");

		// Targets are +startHeight for shooter1 and -startHeight for shooter2 in local y.
		float offset1 = startHeight - shooter1.transform.localPosition.y;
		float offset2 = -startHeight - shooter2.transform.localPosition.y;

		float dist1 = Mathf.Abs (offset1);
		float dist2 = Mathf.Abs (offset2);

		///Reached go through mining
		if(dist1 < 0.1f && dist2 < 0.1f) {

			// Snaps the last few hundredths onto the targets, then drops an opening set of four
			// mines, mineDist above and below each shooter.
			shooter1.transform.localPosition += Vector3.up*offset1;
			shooter2.transform.localPosition += Vector3.up*offset2;
			Instantiate(Mine, shooter1.transform.position+Vector3.up*mineDist, Random.rotation);
			Instantiate(Mine, shooter2.transform.position+Vector3.up*mineDist, Random.rotation);
			Instantiate(Mine, shooter1.transform.position+Vector3.down*mineDist, Random.rotation);
			Instantiate(Mine, shooter2.transform.position+Vector3.down*mineDist, Random.rotation);
			return true;
		}

		///Shooters still moving to go through mining
		shooter1.transform.localPosition += Vector3.Normalize(Vector3.up * startHeight - shooter1.transform.localPosition) * dist1 * startingVel;
		shooter2.transform.localPosition += Vector3.Normalize(Vector3.down * startHeight - shooter2.transform.localPosition) * dist2 * startingVel;

		// Held at zero on every approach frame so PlaceMines starts from the middle of its sweep.
		miningTimeElapsed = 0;
		shooterOffset = 0;
		return false;
	}

	bool PlaceMines(){

		// Bounds are tested before this frame's move, so shooter1 can pass startHeight ± movUpDown
		// by one step before dir flips and it is clamped; only shooter1 is tested, since shooter2
		// follows the same offset.
		if(shooter1.transform.localPosition.y >= startHeight+movUpDown) {
			dir *= -1;
			shooter1.transform.localPosition = Vector3.up*(startHeight+movUpDown);
		}
		if(shooter1.transform.localPosition.y <= startHeight-movUpDown) {
			dir *= -1;
			shooter1.transform.localPosition = Vector3.up*(startHeight-movUpDown);
		}
		
		if (miningTime > miningTimeElapsed) {


			shooterOffset += upDownVel*dir;
			
			// Both shooters shift by the same offset, so they sweep up and down together and keep
			// their 2·startHeight spacing.
			shooter1.transform.localPosition = new Vector3(0, startHeight+movUpDown*shooterOffset, 0);
			shooter2.transform.localPosition = new Vector3(0, -startHeight+movUpDown*shooterOffset, 0);
			
			// A batch is due each time mining time passes another mineTimer; with 0.2 and
			// miningTime 3 that is about 14 batches of four. A long frame is made up over the
			// following frames, one batch per frame.
			if (lastMinePlaced + mineTimer < miningTimeElapsed) {
				Instantiate(Mine, shooter1.transform.position+ Vector3.left*2 + Vector3.up*mineDist, Random.rotation);
				Instantiate(Mine, shooter2.transform.position+ Vector3.left*2 + Vector3.up*mineDist, Random.rotation);
				Instantiate(Mine, shooter1.transform.position+ Vector3.left*2 + Vector3.down*mineDist, Random.rotation);
				Instantiate(Mine, shooter2.transform.position+ Vector3.left*2 + Vector3.down*mineDist, Random.rotation);
				lastMinePlaced += mineTimer;
			}
			
			miningTimeElapsed += Time.deltaTime;
		} else {
			// Zeroing both lets the next mining attack time its batches from the start.
			miningTimeElapsed = 0;
			lastMinePlaced = 0;
			return true;
		}
		return false;
	}

	bool StopMining(){
		GetComponent<AudioController>().Stop("Boos2SpawnMines");

		// Same approach as StartMining, but toward ±endHeight at endVel and with no mines.
		float offset1 = endHeight - shooter1.transform.localPosition.y;
		float offset2 = -endHeight - shooter2.transform.localPosition.y;
		
		float dist1 = Mathf.Abs (offset1);
		float dist2 = Mathf.Abs (offset2);
		
		///Reached go through mining
		if(dist1 < 0.1f && dist2 < 0.1f) {
			
			shooter1.transform.localPosition += Vector3.up*offset1;
			shooter2.transform.localPosition += Vector3.up*offset2;
			return true;
		}
		
		///Shooters still moving to go through mining
		shooter1.transform.localPosition += Vector3.Normalize(Vector3.up * endHeight - shooter1.transform.localPosition) * dist1 * endVel;
		shooter2.transform.localPosition += Vector3.Normalize(Vector3.down * endHeight - shooter2.transform.localPosition) * dist2 * endVel;

		return false;
	}
	#endregion



	#region LaserAttack
	bool SelectLaserSide(){
		// The int range excludes 2, so this is 0 or 1, an even chance of firing up or down.
		upLaser = Random.Range (0, 2) == 1;
        return true;
    }

    bool JoinShooters(){
        // Uses world y, so the gathering heights don't follow the boss; each frame closes 10% of
        // the gap, so a 10-unit gap takes about 29 frames to fall under 0.5.
        float offset1 = distBetweenShooters - shooter1.transform.position.y;
        float offset2 = -distBetweenShooters - shooter2.transform.position.y;

        // Finishes as soon as either shooter is within 0.5 of its target, snapping that shooter
        // onto it.
        if (Mathf.Abs (offset1) < 0.5f) {
            // Only the shooter that met the test is snapped; the other stays wherever its 10%
            // steps left it.
            shooter1.transform.position += Vector3.up * offset1;
            return true;
        } else if(Mathf.Abs (offset2) < 0.5f){
            shooter2.transform.position += Vector3.up * offset2;
			return true;
        }

        shooter1.transform.position += Vector3.up * offset1 * 0.1f;
        shooter2.transform.position += Vector3.up * offset2 * 0.1f;

        return false;
    }

	bool MoveShooters(){

		// Midpoint of the two shooters, measured in y from the boss; both move together until it
		// reaches +laserDist or -laserDist. This local dir shadows the field.
		float dir = ((shooter1.transform.position+shooter2.transform.position)/2 - transform.position).y;

		if (upLaser) {
			if (dir < laserDist) {
				shooter1.transform.position += new Vector3 (0, laserVel * Time.deltaTime, 0);
				shooter2.transform.position += new Vector3 (0, laserVel * Time.deltaTime, 0);
			} else {
				// Arrival starts the heat particles and stamps the time HeatShooters waits from.
				particle1.Play ();
				particle2.Play ();
				laserHeatTimeStamp = Time.realtimeSinceStartup;
				return true;
			}
		} else {
			if (dir > -laserDist) {
				shooter1.transform.position -= new Vector3 (0, laserVel * Time.deltaTime, 0);
				shooter2.transform.position -= new Vector3 (0, laserVel * Time.deltaTime, 0);
			} else {
				particle1.Play ();
				particle2.Play ();
				laserHeatTimeStamp = Time.realtimeSinceStartup;
				return true;
			}
		}

		return false;
	}

	bool HeatShooters(){

		// Waits laserHeatTime real seconds past the stamp set in MoveShooters.
		if (laserHeatTimeStamp + laserHeatTime < Time.realtimeSinceStartup) {
			return true;
		}
		
		return false;
	}

	bool LaserShoot(){
		GetComponent<AudioController> ().Play ("Boos1Laser");
		// Grows both lasers along local x each frame; only laser1's size ends the step, so at 0.5
		// a frame from 0 it passes 10 on the 21st frame.
		laser1.transform.localScale += new Vector3(laserIncVel, 0, 0);
        laser2.transform.localScale += new Vector3(laserIncVel, 0, 0);
		if(laser1.transform.localScale.x > laserSize){
			return true;
		}
		// Refreshed on every frame that is still growing, so MaintainLaser counts laserTime from
		// the last of them.
		laserTimeStamp = Time.realtimeSinceStartup;
		return false;
	}

	bool MaintainLaser(){
		if(Time.realtimeSinceStartup - laserTimeStamp > laserTime){
			return true;
		}
		return false;
	}

	bool ReduceLasers(){
		// Shrinks both by laserDecVel per frame; once laser1 goes below zero each laser's x scale
		// is subtracted from itself, leaving exactly 0. From 10.5 at 2 a frame: 8.5, 6.5, 4.5,
		// 2.5, 0.5, then -1.5 and the stop.
		laser1.transform.localScale -= new Vector3(laserDecVel, 0, 0);
		laser2.transform.localScale -= new Vector3(laserDecVel, 0, 0);
		if(laser1.transform.localScale.x < 0){
			laser1.transform.localScale -= new Vector3(laser1.transform.localScale.x, 0, 0);
			laser2.transform.localScale -= new Vector3(laser2.transform.localScale.x, 0, 0);
			GetComponent<AudioController> ().Stop ("Boos1Laser");
			return true;
		}
		return false;
	}

	///RANDOM!
	float GetRandomPos(bool isShooter1){

        // Picks the next target on the opposite side of ±startHeight from the current one, a
        // quarter to all of vertExpMovingOffset away, so shooters zigzag across that centre; with
        // startHeight 0.9 and offset 0.9, a target above 0.9 is followed by one from 0 to 0.675.
        // The sound plays on each call, that is, each time a target is reached.
        GetComponent<AudioController>().Play("Boos2SpawnBombs");

        if (isShooter1) {
			if(destPos1 > startHeight){
				return startHeight+Random.Range(-vertExpMovingOffset, -vertExpMovingOffset/4);
			}
			else{
				return startHeight+Random.Range(vertExpMovingOffset/4, vertExpMovingOffset);
			}
		
		}else{
			if(destPos2 > -startHeight){
				return -startHeight+Random.Range(-vertExpMovingOffset, -vertExpMovingOffset/4);
			}
			else{
				return -startHeight+Random.Range(vertExpMovingOffset/4, vertExpMovingOffset);
			}
		}
	}
	#endregion




	#region VerticalExplosions
	bool StartVertExplosion(){
		// Approach to ±vertExpStartHeight; on arrival the first targets are drawn within
		// ±vertExpMovingOffset of ±startHeight, the same centre GetRandomPos uses.
		float offset1 = vertExpStartHeight - shooter1.transform.localPosition.y;
		float offset2 = -vertExpStartHeight - shooter2.transform.localPosition.y;
		
		float dist1 = Mathf.Abs (offset1);
		float dist2 = Mathf.Abs (offset2);
		
		///Reached go through mining
		if(dist1 < 0.1f && dist2 < 0.1f) {
			
			shooter1.transform.localPosition += Vector3.up*offset1;
			shooter2.transform.localPosition += Vector3.up*offset2;

			destPos1 = startHeight+Random.Range(-vertExpMovingOffset, vertExpMovingOffset);
			destPos2 =  -startHeight+Random.Range(-vertExpMovingOffset, vertExpMovingOffset);

			// Zeroed only here, so the PlaceExplosives clock starts once both shooters are in
			// place.
			explosionTimeElapsed = 0;
			return true;
		}
		
		///Shooters still moving to go through mining
		shooter1.transform.localPosition += Vector3.Normalize(Vector3.up * vertExpStartHeight - shooter1.transform.localPosition) * dist1 * vertExpStartingVel;
		shooter2.transform.localPosition += Vector3.Normalize(Vector3.down * vertExpStartHeight - shooter2.transform.localPosition) * dist2 * vertExpStartingVel;
		
		return false;
	}

	bool PlaceExplosives() {

		// Gaps are read before any target change, so a shooter that reaches its target spends that
		// frame spawning and repicking instead of moving.
		float ofs1 = destPos1 - shooter1.transform.localPosition.y;
		float ofs2 = destPos2 - shooter2.transform.localPosition.y;

		// Each shooter closes vertExpMovingVel of its own gap per frame; at 5% it takes about 32
		// frames to cut 0.5 to under 0.1.
		if (explosionTime > explosionTimeElapsed) {

			if(Mathf.Abs(shooter1.transform.localPosition.y - destPos1) < 0.1f){
				// Each explosive appears 2 units toward -x and mineDist above its shooter, for
				// both shooters alike.
				Instantiate(VertExp, shooter1.transform.position+ Vector3.left*2 + Vector3.up*mineDist, Quaternion.identity);
				destPos1 = GetRandomPos(true);
			}
			else{
				shooter1.transform.localPosition += Vector3.up* ofs1 * vertExpMovingVel;
			}

			if(Mathf.Abs(shooter2.transform.localPosition.y - destPos2) < 0.1f){
				Instantiate(VertExp, shooter2.transform.position+ Vector3.left*2 + Vector3.up*mineDist, Quaternion.identity);
				destPos2 = GetRandomPos(false);
			}
			else{
				shooter2.transform.localPosition += Vector3.up* ofs2 * vertExpMovingVel;
			}

			explosionTimeElapsed += Time.deltaTime;
			return false;
		}
		
		return true;
	}

	bool StopVertExplosion(){
        GetComponent<AudioController>().Stop("Boos2SpawnBombs");

        // Same return to ±endHeight as StopMining.
        float offset1 = endHeight - shooter1.transform.localPosition.y;
		float offset2 = -endHeight - shooter2.transform.localPosition.y;
		
		float dist1 = Mathf.Abs (offset1);
		float dist2 = Mathf.Abs (offset2);
		
		///Reached go through mining
		if(dist1 < 0.1f && dist2 < 0.1f) {
			
			shooter1.transform.localPosition += Vector3.up*offset1;
			shooter2.transform.localPosition += Vector3.up*offset2;
			return true;
		}
		
		///Shooters still moving to go through mining
		shooter1.transform.localPosition += Vector3.Normalize(Vector3.up * endHeight- shooter1.transform.localPosition) * dist1 * endVel;
		shooter2.transform.localPosition += Vector3.Normalize(Vector3.down * endHeight - shooter2.transform.localPosition) * dist2 * endVel;
		
		return false;
	}
	#endregion




	#region Recovery
	bool RecoverStart(){
		// Stores the start time and finishes at once; Recover then ends after RecoveryTime real
		// seconds.
		RecoveryTimeElapsed = Time.realtimeSinceStartup;
		return true;
	}

	bool Recover(){
		if(RecoveryTimeElapsed + RecoveryTime < Time.realtimeSinceStartup){
			return true;
		}
		return false;
	}
	#endregion



	#region Vulneraility
	float GetRandomPosVulnerable(bool isShooter1){
		// Same opposite-side rule as GetRandomPos, but each jump is three quarters to all of
		// vulnerableMovingOffset, for wider swings: with startHeight 0.9 and offset 0.9, a target
		// below 0.9 is followed by one from 1.575 to 1.8.
		if (isShooter1) {
			if(vulnerableDestPos1 > startHeight){
				return startHeight+Random.Range(-vulnerableMovingOffset, -vulnerableMovingOffset*3/4);
			}
			else{
				return startHeight+Random.Range(vulnerableMovingOffset*3/4, vulnerableMovingOffset);
			}
			
		}else{
			if(vulnerableDestPos2 > -startHeight){
				return -startHeight+Random.Range(-vulnerableMovingOffset, -vulnerableMovingOffset*3/4);
			}
			else{
				return -startHeight+Random.Range(vulnerableMovingOffset*3/4, vulnerableMovingOffset);
			}
		}
	}

	bool StartVulnerable(){
		// Approach to ±vulnerableStartHeight; on arrival the first targets are drawn around
		// ±startHeight and the phase clock is zeroed.
		float offset1 = vulnerableStartHeight - shooter1.transform.localPosition.y;
		float offset2 = -vulnerableStartHeight - shooter2.transform.localPosition.y;
		
		float dist1 = Mathf.Abs (offset1);
		float dist2 = Mathf.Abs (offset2);
		
		///Reached go through mining
		if(dist1 < 0.1f && dist2 < 0.1f) {
			
			shooter1.transform.localPosition += Vector3.up*offset1;
			shooter2.transform.localPosition += Vector3.up*offset2;

            vulnerableDestPos1 = startHeight + Random.Range(-vulnerableMovingOffset, vulnerableMovingOffset);
            vulnerableDestPos2 = -startHeight + Random.Range(-vulnerableMovingOffset, vulnerableMovingOffset);

            vulnerableTimeElapsed = 0;
			return true;
		}
		
		///Shooters still moving to go through mining
		shooter1.transform.localPosition += Vector3.Normalize(Vector3.up * vulnerableStartHeight - shooter1.transform.localPosition) * dist1 * vulnerableStartingVel;
		shooter2.transform.localPosition += Vector3.Normalize(Vector3.down * vulnerableStartHeight - shooter2.transform.localPosition) * dist2 * vulnerableStartingVel;
		
		return false;
	}

	bool RotateToVulnerable(){
		bool s1 = false, s2 = false;
		// eulerAngles.z reads from 0 to 360, so 2 degrees a frame from 0 reaches 180 after about
		// 90 frames; the snap also zeroes the x and y angles, and a shooter that has arrived is
		// re-snapped each frame until the other arrives.
		if (shooter1.transform.eulerAngles.z < 180) {
			shooter1.transform.Rotate (Vector3.forward * 2);
		} else {
			s1 = true;
			shooter1.transform.eulerAngles = Vector3.forward * 180;
		}
		
		if (shooter2.transform.eulerAngles.z < 180) {
			shooter2.transform.Rotate (Vector3.forward * 2);
		} else {
			s2 = true;
			shooter2.transform.eulerAngles = Vector3.forward * 180;
		}

		return s1 && s2;
	}

	bool Vulnerable() {
		
		float ofs1 = vulnerableDestPos1 - shooter1.transform.localPosition.y;
		float ofs2 = vulnerableDestPos2 - shooter2.transform.localPosition.y;

		// A barrier is due once placeFloorTimer of phase time has passed since the last; the stamp
		// is set to the current time rather than advanced, so each gap is longer than the timer.
		if(placeFloorTimeStamp+placeFloorTimer < vulnerableTimeElapsed){
			// About equal thirds: upper barrier alone, lower barrier alone, or both, where the
			// pair passes heights randY and randY-1 with a shared randYOffset to ComputeDestHeight
			// and the singles pass 0, 0.
			float rand = Random.Range(0f, 1f);
			if(rand < 0.33f){
				GameObject clone = Instantiate(BarrierUp, transform.position + new Vector3(20, 59, 34), Quaternion.Euler(Vector3.forward*90)) as GameObject;
				clone.GetComponent<Boss2ObstacleScript>().ComputeDestHeight(0, 0);
			}
			else if(rand < 0.66f){
				GameObject clone = Instantiate(BarrierDown, transform.position + new Vector3(20, -61, 34), Quaternion.Euler(Vector3.forward*90)) as GameObject;
				clone.GetComponent<Boss2ObstacleScript>().ComputeDestHeight(0, 0);
			}
			else{
				float randY = Random.Range(0f, 1f), randYOffset = Random.Range(-1f, 1f);
				GameObject clone = Instantiate(BarrierUp, transform.position + new Vector3(20, 59, 34), Quaternion.Euler(Vector3.forward*90)) as GameObject;
				clone.GetComponent<Boss2ObstacleScript>().ComputeDestHeight(randY, randYOffset);

				GameObject clone2 = Instantiate(BarrierDown, transform.position + new Vector3(20, -61, 34), Quaternion.Euler(Vector3.forward*90)) as GameObject;
				clone2.GetComponent<Boss2ObstacleScript>().ComputeDestHeight(randY-1, randYOffset);
			}
			
			placeFloorTimeStamp = vulnerableTimeElapsed;
		}

		// Shooter movement matches PlaceExplosives without spawning, using vulnerableMovingVel and
		// GetRandomPosVulnerable.
		if (vulnerableTime > vulnerableTimeElapsed) {
			
			if(Mathf.Abs(shooter1.transform.localPosition.y - vulnerableDestPos1) < 0.1f){
				vulnerableDestPos1 = GetRandomPosVulnerable(true);
			}
			else{
				shooter1.transform.localPosition += Vector3.up* ofs1 * vulnerableMovingVel;
			}
			
			if(Mathf.Abs(shooter2.transform.localPosition.y - vulnerableDestPos2) < 0.1f){
				vulnerableDestPos2 = GetRandomPosVulnerable(false);
			}
			else{
				shooter2.transform.localPosition += Vector3.up* ofs2 * vulnerableMovingVel;
			}
			
			vulnerableTimeElapsed += Time.deltaTime;
			return false;
		}
		
		// Cleared so the next vulnerable phase, whose clock restarts at 0, spawns again once it
		// passes placeFloorTimer.
		placeFloorTimeStamp = 0;
		return true;
	}

	bool RotateToProtected(){
		bool s1 = false, s2 = false;
		// Within one degree of zero, either side, counts as there, since float rotations rarely land
		// on it and a step just past it reads near 360.
		if (shooter1.transform.eulerAngles.z > 1 && shooter1.transform.eulerAngles.z < 359) {
			// From 180 at 2 degrees a frame this takes about 90 frames; the snap to Vector3.zero
			// resets all three angles.
			shooter1.transform.Rotate (-Vector3.forward * 2);
		} else {
			s1 = true;
			shooter1.transform.eulerAngles = Vector3.zero;
		}
		
		if (shooter2.transform.eulerAngles.z > 1 && shooter2.transform.eulerAngles.z < 359) {
			shooter2.transform.Rotate (-Vector3.forward * 2);
		} else {
			s2 = true;
			shooter2.transform.eulerAngles = Vector3.zero;
		}
		
		return s1 && s2;
	}

	bool StopVulnerable() {
		// Same return to ±endHeight as StopMining; attackNumber is then 0, so AttackFinished draws
		// a fresh attack.
		float offset1 = endHeight - shooter1.transform.localPosition.y;
		float offset2 = -endHeight - shooter2.transform.localPosition.y;
		
		float dist1 = Mathf.Abs (offset1);
		float dist2 = Mathf.Abs (offset2);
		
		///Reached go through mining
		if(dist1 < 0.1f && dist2 < 0.1f) {
			
			shooter1.transform.localPosition += Vector3.up*offset1;
			shooter2.transform.localPosition += Vector3.up*offset2;
			return true;
		}
		
		///Shooters still moving to go through mining
		shooter1.transform.localPosition += Vector3.Normalize(Vector3.up * endHeight- shooter1.transform.localPosition) * dist1 * endVel;
		shooter2.transform.localPosition += Vector3.Normalize(Vector3.down * endHeight - shooter2.transform.localPosition) * dist2 * endVel;
		
		return false;
	}

	#endregion
}
