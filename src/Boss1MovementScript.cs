/*
 * Runs one half of a two-part boss fight in Unity. Update ticks rootState, and the phase update
 * methods run GeneralUpdate, a switch over bossState that advances one attack step per frame. Each
 * step method moves transforms, lasers or lights by a small amount and returns true once its
 * target is reached, which moves bossState to the next step. The last step of each attack calls
 * ChangeAttack, which takes the next attack from Boss1DecisionerScript and starts its sound. Start
 * must run first, because it caches the named child transforms and marker lights that every step
 * uses. Player bullets flash the body red and count hits, and reaching hitsPhase1 destroys this
 * half.
 */
using System.Collections.Generic;
using UnityEngine;

public class Boss1MovementScript : MonoBehaviour
{
    /// <summary>
    /// Steps of five attack chains, run in this order by GeneralUpdate: Shooting and StopRotating;
    /// SelectSweepSide, ChargeToSweep and Sweeping; UpToOpen through BackToHeight; ActivateTarget
    /// through BombExplosion; ShowTwoSideGun through HideGuns.
    /// </summary>
    public enum BossStates
    {
        Shooting, StopRotating,
        SelectSweepSide, ChargeToSweep, Sweeping,
        UpToOpen, OpenToExplode, CloseToExplode, Explode, BackToHeight,
        ActivateTarget, SelectTargetSide, LocateTarget, FixTarget, BombExplosion,
        ShowTwoSideGun, ExtendGuns, ChargeTwoGuns, ShootTwoGuns, ReduceGuns, ShrinkTwoGuns, HideGuns
    };
    /// <summary>
    /// Start initializes this with this object and initState, Update ticks it on every unpaused
    /// frame, and OnUpdatePhase1 moves it to "Phase2Part1".
    /// </summary>
    public Zendato.AIState rootState;
    public string initState;
    public int hitsPhase1 = 8;
    public int hitsPhase2 = 8;
    public int hitsPhase3 = 8;
    public GameObject Bullet;


    /// <summary>
    /// Share of the remaining gap to endShootRate and endRotateVel closed per second in Shooting.
    /// With 0.1 and a 0.02 s frame, shootRate goes from 0.5 to 0.5 + (0.1 - 0.5) * 0.1 * 0.02 =
    /// 0.4992.
    /// </summary>
    public float changeRate = 0.1f;
    public float startShootRate = 0.5f;
    public float endShootRate = 0.1f;
    public float shootRate = 0.5f;
    public float BulletVel = 10.0f;
    public float startRotateVel = 0.0f;
    public float endRotateVel = 800.0f;
    /// <summary>
    /// Degrees per second of spin in Shooting, after Start has rescaled the inspector value.
    /// Shooting then eases it toward endRotateVel.
    /// </summary>
    public float rotateVel = 5.0f;
    /// <summary>
    /// Seconds spent in Shooting. GeneralUpdate leaves Shooting once this passes shootingTime, and
    /// StopRotating and ChargeToSweep set it back to 0.
    /// </summary>
    public float stateElapsedTimer = 0.0f;
    public float shootingTime = 2.0f;
    /// <summary>
    /// Every child transform named "Gun", filled in Start. Each volley fires one bullet from each
    /// of them.
    /// </summary>
    private List<Transform> gunList;
    /// <summary>
    /// Seconds since the last volley, compared with shootRate.
    /// </summary>
    private float shootElapsedRate = 0.0f;
    public float sweepSpeed = 5.0f;
    public float sweepTime = 2.0f;
    /// <summary>
    /// Its x position decides the sweep and target side and where the target marker locks.
    /// </summary>
    public GameObject myPlayer;
    /// <summary>
    /// The boss copies this object's x position on every unpaused frame.
    /// </summary>
    public GameObject attachedPlayer;
    /// <summary>
    /// The other half, whose hitCount OnUpdatePhase1 reads.
    /// </summary>
    public Boss1MovementScript otherEnemy;
    /// <summary>
    /// Player bullets counted by OnTriggerEnter2D. Nothing in this class resets it.
    /// </summary>
    public int hitCount = 0;
    public float laserDivisor = 50.0f;
    public GameObject laser;
    /// <summary>
    /// ChargeToSweep widens the laser by LaserIncWidth per call until its x scale reaches this.
    /// From 0 in steps of 0.05, that takes about twelve calls.
    /// </summary>
    public float LaserMaxWidth = 0.6f;
    public float LaserIncWidth = 0.05f;
    /// <summary>
    /// Degrees the boss turns per call in Sweep. With 1, a sweep from 0 to 180 degrees takes 180
    /// frames.
    /// </summary>
    public float sweepAngle = 1.0f;
    /// <summary>
    /// Local y that BodyUp must reach in OpenToExplode. From a rest of 0.25 at OpeningSpeed 0.005,
    /// that takes 50 calls.
    /// </summary>
    public float OpenessExplosion = 0.5f;
    public float OpeningSpeed = 0.005f;
    public float ClosingSpeed = 0.03f;
    public float UpDownVel = 0.08f;
    /// <summary>
    /// Both heights default to 0.5. UpToOpen and BackToHeight then finish on their first call,
    /// because each step overshoots and is clamped back.
    /// </summary>
    public float OriginalHeight = 0.50f;
    public float ExplosionHeight = 0.5f;
    /// <summary>
    /// Written by SelectSweepSide and read by both Sweep and LocateTarget, so the sweep attack and
    /// the target attack share it.
    /// </summary>
    private bool sweepLeft;
    private Transform BodyUp;
    private Transform BodyDown;
    private Transform Explosive;
    private Transform SemiExplosive;
    public float ExplosionXInc = 0.5f;
    public float ExplosionYInc = 0.5f;
    public float ExplosionXMax = 20.0f;
    public float ExplosionYMax = 10.0f;
    /// <summary>
    /// Lights under targetMarker named "ExtraLight". Start sets them to 0 and the target attack
    /// ramps and pulses them.
    /// </summary>
    private List<Light> TargetLights;
    public float targetFixElapsed = 0.0f;
    public float lightIntesityInc = 0.5f;
    public float lightIntesityMax = 8.0f;
    public float SemiExplosionInc = 0.05f;
    public float SemiExplosionMax = 5.0f;
    /// <summary>
    /// How far the target marker has travelled along x from the boss. ActivateTarget resets it and
    /// LocateTarget adds to it.
    /// </summary>
    private float distanceFromEnemy;
    public GameObject targetMarker;
    public float targetVel = 2.0f;
    public float targetFixTime = 1.0f;
    public float Height2SideGunMax = 25.0f;
    public float Height2SideGunInc = 3.0f;
    public float Width2SideGunMax = 25.0f;
    public float Width2SideGunInc = 3.0f;
    private Transform TwoSideGun;
    private Transform TwoSideGunVert;
    private Transform TwoSideGunHori;
    public float TwoGunsLaserMaxWidth = 0.5f;
    public float TwoGunsLaserIncWidth = 0.05f;
    public Transform TwoSideLaserRight;
    public Transform TwoSideLaserLeft;
    /// <summary>
    /// Degrees each side beam has turned away from horizontal. ChargeTwoGuns aims with it, and
    /// ShootTwoGuns raises it to 90 and then sets it back to 0.
    /// </summary>
    private float rotationZ;
    public float rotationZInc = 1.0f;
    /// <summary>
    /// Body colour read from BodyUp in Start. It is restored to both halves when the hit flash
    /// ends.
    /// </summary>
    private Color MatCol;
    private Color sufferColor;
    private float curSufferTime;
    /// <summary>
    /// Seconds the red hit tint lasts.
    /// </summary>
    private float maxSufferTime = 0.1f;
    private bool isSuffering;
   
    /// <summary>
    /// Current attack step, read and advanced only by GeneralUpdate and ChangeAttack.
    /// </summary>
    public BossStates bossState;
    /// <summary>
    /// Passes a state name straight to rootState.
    /// </summary>
    private void SetState(string stateName)
    {
        rootState.NextState(stateName);
    }


    /// <summary>
    /// Caches child transforms by exact GameObject name, so a renamed child leaves its field null
    /// and the step that uses it fails. If names repeat, the last match found wins, except for
    /// "Gun", which collects every match.
    /// </summary>
    void Start()
    {
        sufferColor = Color.red;
        gunList = new List<Transform>();
        TargetLights = new List<Light>();
        foreach (Transform t in GetComponentsInChildren<Transform>())
        {
            if (t.gameObject.name == "Gun")
            {
                gunList.Add(t);
            }
            if (t.gameObject.name == "Body3d_down")
            {
                BodyDown = t;
            }
            if (t.gameObject.name == "Body3d_up")
            {
                BodyUp = t;
            }
            if (t.gameObject.name == "Explosion")
            {
                Explosive = t;
            }
            if (t.gameObject.name == "TwoSideGun")
            {
                TwoSideGun = t;
            }
            if (t.gameObject.name == "Vertical")
            {
                TwoSideGunVert = t;
            }
            if (t.gameObject.name == "Horizontal")
            {
                TwoSideGunHori = t;
            }
        }
        // BodyUp must have been found above, or this line throws before the rest of setup runs.
        MatCol = BodyUp.GetComponent<Renderer>().material.color;
        foreach (Transform t in targetMarker.GetComponentsInChildren<Transform>())
        {
            if (t.gameObject.name == "SemiSphere")
            {
                SemiExplosive = t;
            }
            if (t.gameObject.name == "ExtraLight")
            {
                Light l = t.GetComponent<Light>();
                // The lights start dark, so that ActivateTarget's ramp from 0 sets how long the
                // target attack charges.
                l.intensity = 0;
                TargetLights.Add(l);
            }
        }
        // The marker and the sweep laser stay hidden until their attacks turn them on.
        targetMarker.SetActive(false);
        laser.SetActive(false);
        rootState.Initialize(gameObject,initState);
        // Converts the inspector value from per fixed step to per second. With a 0.02 s fixed
        // step, 5 becomes 250, and Shooting then multiplies it by Time.deltaTime.
        rotateVel /= Time.fixedDeltaTime;
        // Picks the first attack and starts its sound. Unlike ChangeAttack, this also plays a
        // sound for UpToOpen.
        bossState = Boss1DecisionerScript.AttackFinished();
        switch (bossState)
        {
            case BossStates.SelectSweepSide:
                GetComponent<AudioController>().Play("Boos1Laser");
                break;
            case BossStates.Shooting:
                GetComponent<AudioController>().Play("Boos1Shooting");
                break;
            case BossStates.UpToOpen:
                GetComponent<AudioController>().Play("Boos1Explosion");
                break;
            case BossStates.ActivateTarget:
                GetComponent<AudioController>().Play("Boos1Target");
                break;
            case BossStates.ShowTwoSideGun:
                GetComponent<AudioController>().Play("Boos1OpenArms");
                break;
        }
    }


    /// <summary>
    /// Ends the hit flash when its timer runs out, ticks the state machine, then pins x to
    /// attachedPlayer. Anything a step does to x is overwritten here.
    /// </summary>
    void Update()
    {
        // While paused, the flash timer, the attack steps and the x pinning are all frozen.
        if (PauseControllerScript.stop)
            return;
        if (isSuffering)
        {
            curSufferTime -= Time.deltaTime;
            if (curSufferTime <= 0.0f)
            {
                isSuffering = false;
                curSufferTime = 0.0f;
                BodyUp.GetComponent<Renderer>().material.color = MatCol;
                BodyDown.GetComponent<Renderer>().material.color = MatCol;
            }
        }
        rootState.Update();
        // Only x is copied. y and z stay under the control of the attack steps.
        transform.position = new Vector3(attachedPlayer.transform.position.x, transform.position.y, transform.position.z);
    }

    /// <summary>
    /// Tells the decisioner this half is gone, and removes the laser and marker objects this boss
    /// drives.
    /// </summary>
    void OnDestroy()
    {
        Boss1DecisionerScript.BossDeath();
        Destroy(TwoSideLaserRight.gameObject);
        Destroy(TwoSideLaserLeft.gameObject);
        Destroy(laser.gameObject);
        Destroy(targetMarker.gameObject);
    }

    /// <summary>
    /// The Bullet prefab needs a Rigidbody2D. The speed is BulletVel times velDir, which Shooting
    /// passes as a unit vector from the boss centre out through gun i.
    /// </summary>
    private void Shoot(int i, Vector3 velDir)
    {
        GameObject newBullet = Instantiate(Bullet, gunList[i].position, Quaternion.identity) as GameObject;
        newBullet.GetComponent<Rigidbody2D>().velocity = velDir * BulletVel;
    }

    /// <summary>
    /// Handles only objects tagged "PlayerBullet". Each one flashes the body, counts one hit,
    /// removes the bullet and plays a hit sound.
    /// </summary>
    void OnTriggerEnter2D(Collider2D coll)
    {
        if (coll.gameObject.tag == "PlayerBullet")
        {
            SetSuffering();
            hitCount++;
            // Unity destroys objects at the end of the frame, so the bullet can still start its
            // particles a few lines below.
            Destroy(coll.gameObject);
            GetComponent<AudioController>().Play("KamikazeDeath");
            // The check is for equality, so the destruction and transition logic runs only on the
            // exact hit that reaches hitsPhase1.
            if (hitCount == hitsPhase1)
            {
                // Destruction is deferred to the end of the frame, so the name check and the Find
                // for the partner below still run.
                Destroy(gameObject);
                if (transform.name == "Boss1 Up")
                {
                    // The transition starts only when the partner half can no longer be found,
                    // that is, when this is the second half to fall.
                    if (GameObject.Find("Boss1 Down") == null)
                    {
                        TransitionControllerScript.Activate();
                    }
                }
                else
                {
                    if (GameObject.Find("Boss1 Up") == null)
                    {
                        TransitionControllerScript.Activate();
                    }
                }
            }
            // PlayerBulletScript must be on the bullet, or this call throws.
            coll.gameObject.GetComponent<PlayerBulletScript>().StartParticle();
        }
    }

    /// <summary>
    /// Runs one step of the current attack per call. When a step returns true, bossState moves to
    /// the next step of the chain, or ChangeAttack picks a new attack after the last step. Unknown
    /// states do nothing.
    /// </summary>
    private void GeneralUpdate()
    {
        switch (bossState)
        {
            case BossStates.Shooting:
                Shooting();
                if (stateElapsedTimer > shootingTime)
                {
                    bossState = BossStates.StopRotating;
                }
                break;
            case BossStates.StopRotating:
                if (StopRotating())
                {
                    ChangeAttack();
                }
                break;
            case BossStates.SelectSweepSide:
                SelectSweepSide();
                // SelectSweepSide finishes in a single call, so the laser starts charging on the
                // next frame.
                bossState = BossStates.ChargeToSweep;
                break;
            case BossStates.ChargeToSweep:
                if (ChargeToSweep())
                {
                    bossState = BossStates.Sweeping;
                }
                break;
            case BossStates.Sweeping:
                if (Sweep())
                {
                    ChangeAttack();
                }
                break;
            case BossStates.UpToOpen:
                if (UpToOpen())
                {
                    bossState = BossStates.OpenToExplode;
                }
                break;
            case BossStates.OpenToExplode:
                if (OpenToExplode())
                {
                    bossState = BossStates.CloseToExplode;
                }
                break;
            case BossStates.CloseToExplode:
                if (CloseToExplode())
                {
                    bossState = BossStates.Explode;
                }
                break;
            case BossStates.Explode:
                if (Explode())
                {
                    bossState = BossStates.BackToHeight;
                }
                break;
            case BossStates.BackToHeight:
                if (BackToHeight())
                {
                    ChangeAttack();
                }
                break;
            case BossStates.ActivateTarget:
                if (ActivateTarget())
                {
                    bossState = BossStates.SelectTargetSide;
                }
                break;
            case BossStates.SelectTargetSide:
                // The target attack reuses the sweep side choice, so the marker travels toward the
                // player.
                SelectSweepSide();
                bossState = BossStates.LocateTarget;
                break;
            case BossStates.LocateTarget:
                if (LocateTarget())
                {
                    bossState = BossStates.FixTarget;
                }
                break;
            case BossStates.FixTarget:
                if (FixTarget())
                {
                    bossState = BossStates.BombExplosion;
                }
                break;
            case BossStates.BombExplosion:
                if (BombExplosion())
                {
                    ChangeAttack();
                }
                break;
            case BossStates.ShowTwoSideGun:
                if (ShowTwoSideGun())
                {
                    bossState = BossStates.ExtendGuns;
                }
                break;
            case BossStates.ExtendGuns:
                if (ExtendGuns())
                {
                    bossState = BossStates.ChargeTwoGuns;
                }
                break;
            case BossStates.ChargeTwoGuns:
                if (ChargeTwoGuns())
                {
                    bossState = BossStates.ShootTwoGuns;
                }
                break;
            case BossStates.ShootTwoGuns:
                if (ShootTwoGuns())
                {
                    bossState = BossStates.ReduceGuns;
                }
                break;
            case BossStates.ReduceGuns:
                if (ReduceGuns())
                {
                    bossState = BossStates.ShrinkTwoGuns;
                }
                break;
            case BossStates.ShrinkTwoGuns:
                if (ShrinkTwoGuns())
                {
                    bossState = BossStates.HideGuns;
                }
                break;
            case BossStates.HideGuns:
                if (HideGuns())
                {
                    ChangeAttack();
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Asks Boss1DecisionerScript for the next attack and starts its sound. The laser sound is
    /// stopped first because ExtendGuns starts it again for the two-gun attack. UpToOpen gets no
    /// sound here; CloseToExplode plays the explosion later.
    /// </summary>
    void ChangeAttack()
    {
        bossState = Boss1DecisionerScript.AttackFinished();
        GetComponent<AudioController>().Stop("Boos1Laser");
        switch (bossState)
        {
            case BossStates.SelectSweepSide:
                GetComponent<AudioController>().Play("Boos1Laser");
                break;
            case BossStates.Shooting:
                GetComponent<AudioController>().Play("Boos1Shooting");
                break;
            case BossStates.UpToOpen:
                break;
            case BossStates.ActivateTarget:
                GetComponent<AudioController>().Play("Boos1Target");
                break;
            case BossStates.ShowTwoSideGun:
                GetComponent<AudioController>().Play("Boos1OpenArms");
                break;
        }
    }
    /// <summary>
    /// Eases shootRate and rotateVel toward their end values, spins the boss, and fires a volley
    /// from every gun each time shootElapsedRate passes shootRate.
    /// </summary>
    void Shooting()
    {
        // Keeps easing while shootRate has not yet reached endShootRate in the direction from
        // startShootRate. Once it reaches or passes the end value, or when start equals end, it
        // snaps to endShootRate.
        if (shootRate < endShootRate && endShootRate > startShootRate || shootRate > endShootRate && endShootRate < startShootRate)
        {
            shootRate += (endShootRate-shootRate) * changeRate * Time.deltaTime;
        }
        else
        {
            shootRate = endShootRate;
        }
        if (rotateVel < endRotateVel && endRotateVel > startRotateVel || rotateVel > endRotateVel && endRotateVel < startRotateVel)
        {
            rotateVel += (endRotateVel - rotateVel) * changeRate * Time.deltaTime;
        }
        else
        {
            rotateVel = endRotateVel;
        }
        transform.Rotate(Vector3.forward * rotateVel * Time.deltaTime);
        // Timer and volley alternate, so the frame that fires adds no time. The gap between
        // volleys is therefore slightly more than shootRate.
        if (shootElapsedRate > shootRate)
        {
            for (int i = 0; i < gunList.Count; i++)
            {
                Shoot(i, Vector3.Normalize(gunList[i].position - transform.position));
            }
            shootElapsedRate = 0.0f;
        }
        else
        {
            shootElapsedRate += Time.deltaTime;
        }
        stateElapsedTimer += Time.deltaTime;
    }

    /// <summary>
    /// Turns toward a z rotation of 360, that is upright, by a tenth of the remaining angle per
    /// call. It snaps the rest once under 0.5 degrees and stops the shooting sound. Example: at 300
    /// degrees it turns 6 degrees to 306.
    /// </summary>
    bool StopRotating()
    {
        // Resets the shooting timer so that the next Shooting attack starts from 0.
        stateElapsedTimer = 0.0f;
        float angle = transform.rotation.eulerAngles.z;
        transform.Rotate(Vector3.forward * (360 - angle)*0.1f);
        if ((360 - angle) < 0.5f)
        {
            transform.Rotate(Vector3.forward * (360 - angle));
            GetComponent<AudioController>().Stop("Boos1Shooting");
            return true;
        }
        return false;
    }

    /// <summary>
    /// Stretches the laser straight down from the boss to the ground and widens it each call. It
    /// returns true once the width reaches LaserMaxWidth.
    /// </summary>
    bool ChargeToSweep()
    {
        laser.SetActive(true);
        RaycastHit2D hit = Physics2D.Raycast(transform.position, Vector3.down, 1000.0f, LayerMask.GetMask("Ground"));
        // A cast that misses returns a default hit whose point is the zero vector, so the laser
        // would stretch toward the world origin.
        float dist = Vector3.Distance(transform.position, hit.point);
        laser.transform.position = (transform.position + new Vector3(hit.point.x, hit.point.y)) * 0.5f;
        // The y scale is half the distance, so a mesh two units long at scale 1 spans exactly from
        // the boss to the hit point.
        laser.transform.localScale = new Vector3(laser.transform.localScale.x, dist / 2.0f, laser.transform.localScale.z);
        if (LaserMaxWidth > laser.transform.localScale.x)
        {
            laser.transform.localScale += new Vector3(LaserIncWidth, 0.0f, LaserIncWidth);
            return false;
        }
        else
        {
            stateElapsedTimer = 0.0f;
            return true;
        }
    }

    /// <summary>
    /// A player exactly at the boss's x counts as left.
    /// </summary>
    private void SelectSweepSide()
    {
        if (myPlayer.transform.position.x > transform.position.x)
        {
            sweepLeft = false;
        }
        else
        {
            sweepLeft = true;
        }
    }

    /// <summary>
    /// Turns the boss sweepAngle degrees per call and re-aims the laser along the boss's z angle.
    /// It starts from a z rotation of 0 and ends at 180, with the beam pointing up.
    /// </summary>
    bool Sweep()
    {
        if (sweepLeft)
        {
            transform.Rotate(Vector3.forward * -sweepAngle);
        }
        else
        {
            transform.Rotate(Vector3.forward * sweepAngle);
        }
        float angle = Mathf.Abs(transform.rotation.eulerAngles.z);
        // Rotates the down vector by the z angle. Turning the boss positive swings the beam
        // through right, and turning it negative (359, 358 and so on) swings it through left.
        Vector3 dir = Quaternion.AngleAxis(angle, Vector3.forward) * Vector3.down;
        RaycastHit2D hit = Physics2D.Raycast(transform.position, dir, 2000.0f, LayerMask.GetMask("Ground"));
        float dist = Vector3.Distance(transform.position, hit.point);
        laser.transform.position = (transform.position + new Vector3(hit.point.x, hit.point.y)) * 0.5f;
        laser.transform.localScale = new Vector3(laser.transform.localScale.x, dist / 2.0f, laser.transform.localScale.z);
        Vector3 angles = laser.transform.rotation.eulerAngles;
        laser.transform.rotation = Quaternion.Euler(angles.x,angles.y,angle);
        // A right sweep climbs from 0 to 180 and a left sweep falls from 360 to 180. Either way it
        // stops at 180, and the first step (1 or 359) never ends it early.
        if ((!sweepLeft && angle >= 180.0f) || (sweepLeft && angle <= 180.0f))
        {
            laser.SetActive(false);
            // Resets the laser's width to 0 for the next ChargeToSweep, and resets both rotations
            // to upright.
            laser.transform.localScale = new Vector3(0.0f, 10.0f, 0.0f);
            laser.transform.rotation = Quaternion.Euler(0.0f, 0.0f, 0.0f);
            transform.rotation = Quaternion.Euler(0.0f, 0.0f, 0.0f);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Rises UpDownVel per call, a fixed amount not scaled by Time.deltaTime, until above
    /// ExplosionHeight, then clamps to it. The blast sprite is recentred first.
    /// </summary>
    bool UpToOpen()
    {
        Explosive.transform.localPosition = Vector3.zero;
        transform.position += new Vector3(0.0f, UpDownVel,0.0f);
        if (transform.position.y > ExplosionHeight)
        {
            transform.position = new Vector3(transform.position.x, ExplosionHeight, transform.position.z);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Moves the two body halves apart by OpeningSpeed per call until BodyUp reaches
    /// OpenessExplosion.
    /// </summary>
    bool OpenToExplode()
    {
        BodyDown.localPosition -= new Vector3(0.0f, OpeningSpeed, 0.0f);
        BodyUp.localPosition += new Vector3(0.0f, OpeningSpeed, 0.0f);
        if (BodyUp.transform.localPosition.y >= OpenessExplosion)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Moves the halves back together by ClosingSpeed per call. From 0.5 at 0.03 it passes 0.25 on
    /// the ninth call (0.23), snaps both halves to their rest of plus and minus 0.25, and plays the
    /// explosion.
    /// </summary>
    bool CloseToExplode()
    {
        BodyDown.localPosition += new Vector3(0.0f, ClosingSpeed, 0.0f);
        BodyUp.localPosition -= new Vector3(0.0f, ClosingSpeed, 0.0f);
        if (BodyUp.transform.localPosition.y <= 0.25f)
        {
            BodyDown.localPosition = new Vector3(0.0f, -0.25f, 0.0f);
            BodyUp.localPosition = new Vector3(0.0f, 0.25f, 0.0f);
            GetComponent<AudioController>().Play("Boos1Explosion");
            return true;
        }
        return false;
    }

    /// <summary>
    /// Grows the blast in y until ExplosionYMax and in x until ExplosionXMax. Only x decides when
    /// it ends. With the defaults, y stops after 20 calls, and x reaches 20 after 40 calls and ends
    /// on the 41st.
    /// </summary>
    bool Explode()
    {
        if (Explosive.localScale.y < ExplosionYMax)
        {
            Explosive.localScale += new Vector3(0.0f, ExplosionYInc, 0.0f);
        }
        if (Explosive.localScale.x < ExplosionXMax)
        {
            Explosive.localScale += new Vector3(ExplosionXInc, 0.0f, 0.0f);
        }
        else
        {
            // The blast is reset to zero width and height so that the next explosion grows from
            // nothing.
            Explosive.localScale = new Vector3(0.0f, 0.0f,1.0f);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Descends UpDownVel per call until below OriginalHeight, then clamps to it.
    /// </summary>
    bool BackToHeight()
    {
        transform.position -= new Vector3(0.0f, UpDownVel, 0.0f);
        if (transform.position.y < OriginalHeight)
        {
            transform.position = new Vector3(transform.position.x, OriginalHeight, transform.position.z);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Shows the marker at the boss and brightens every light by lightIntesityInc per call. It
    /// returns true once any light reaches lightIntesityMax; from 0 at 0.5 per call toward 8, that
    /// takes 16 calls. With no lights, it never returns true.
    /// </summary>
    bool ActivateTarget()
    {
        targetMarker.SetActive(true);
        bool lightOn = false;
        targetMarker.transform.rotation = Quaternion.Euler(90.0f, 90.0f, 0.0f);
        targetMarker.transform.position = transform.position;
        for (int i = 0; i < TargetLights.Count; i++)
        {
            TargetLights[i].gameObject.SetActive(true);
            TargetLights[i].intensity += lightIntesityInc;
            if (TargetLights[i].intensity >= lightIntesityMax)
            {
                TargetLights[i].intensity = lightIntesityMax;
                lightOn = true;
            }
        }
        // The marker's travel starts from the boss again each time the attack begins.
        distanceFromEnemy = 0.0f;
        return lightOn;
    }

    /// <summary>
    /// Moves the marker 2 units per call along x from the boss toward sweepLeft's side. It locks on
    /// the call after the marker passes the player's x.
    /// </summary>
    bool LocateTarget()
    {
        targetMarker.transform.rotation = Quaternion.Euler(90.0f, 90.0f, 0.0f);
        // The step is fixed at 2 on every call, whatever targetVel held before.
        targetVel = 2.0f;
        distanceFromEnemy += targetVel;
        if (sweepLeft)
        {
            // The check runs before the move. With the boss at x 0 and the player at -7, the
            // marker goes to -2, -4, -6 and -8, and the next call locks.
            if (targetMarker.transform.position.x < myPlayer.transform.position.x)
            {
                GetComponent<AudioController>().Stop("Boos1Target");
                GetComponent<AudioController>().Play("Boos1TargetLock");
                return true;
            }
            targetMarker.transform.position = transform.position + Vector3.left * distanceFromEnemy;
        }
        else
        {
            if (targetMarker.transform.position.x > myPlayer.transform.position.x)
            {
                GetComponent<AudioController>().Stop("Boos1Target");
                GetComponent<AudioController>().Play("Boos1TargetLock");
                return true;
            }
            targetMarker.transform.position = transform.position + Vector3.right * distanceFromEnemy;
        }
        // Clears the pulse timer while the marker travels, so FixTarget starts its timing at lock.
        targetFixElapsed = 0.0f;
        return false;
    }

    /// <summary>
    /// Pulses the lights with |cos(2π·t/targetFixTime)| for targetFixTime seconds, then plays the
    /// explosion. Example: at a quarter of the time the lights are at 0, and at half the time they
    /// are back at full.
    /// </summary>
    bool FixTarget()
    {
        if (targetFixElapsed > targetFixTime)
        {
            GetComponent<AudioController>().Play("Boos1Explosion");
            return true;
        }
        float shineFactor =Mathf.Abs(Mathf.Cos(targetFixElapsed / targetFixTime * 2.0f * Mathf.PI));
        for (int i=0;i < TargetLights.Count; i++)
        {
            TargetLights[i].intensity = 8.0f*shineFactor;
        }
        targetFixElapsed += Time.deltaTime;
        return false;
    }

    /// <summary>
    /// Shows the semisphere and grows it by SemiExplosionInc per axis each call until its y scale
    /// reaches SemiExplosionMax. From 0 at 0.05 toward 5, that takes about 100 calls. It then
    /// resets the sphere, the lights and the marker's position.
    /// </summary>
    bool BombExplosion()
    {
        SemiExplosive.gameObject.SetActive(true);
        if (SemiExplosive.localScale.y < SemiExplosionMax)
        {
            SemiExplosive.localScale += new Vector3(SemiExplosionInc, SemiExplosionInc, SemiExplosionInc);
        }
        else
        {
            SemiExplosive.localScale = new Vector3(0.0f, 0.0f, 0.0f);
            SemiExplosive.gameObject.SetActive(false);
            for (int i = 0; i < TargetLights.Count; i++)
            {
                TargetLights[i].intensity = 0.0f;
            }
            targetMarker.transform.localPosition = Vector3.zero;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Grows the vertical arm by Height2SideGunInc per call and clamps it once past the maximum.
    /// From 0 at 3 toward 25, the ninth call gives 27, which is clamped to 25.
    /// </summary>
    bool ShowTwoSideGun()
    {
        TwoSideGunVert.localScale += new Vector3(0.0f, Height2SideGunInc);
        if (Height2SideGunMax < TwoSideGunVert.localScale.y)
        {
            TwoSideGunVert.localScale = new Vector3(TwoSideGunVert.localScale.x, Height2SideGunMax, TwoSideGunVert.localScale.z);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Puts the horizontal bar at local y Height2SideGunMax / 10 + 0.1 (2.6 with the defaults) and
    /// widens it until past Width2SideGunMax. It then clamps the width and starts the laser sound
    /// for the beams.
    /// </summary>
    bool ExtendGuns()
    {
        TwoSideGunHori.gameObject.SetActive(true);
        TwoSideGunHori.localPosition = new Vector3(0.0f, Height2SideGunMax/10.0f + 0.1f,0.0f);
        TwoSideGunHori.localScale += new Vector3(Width2SideGunInc, 0.0f);
        if (Width2SideGunMax < TwoSideGunHori.localScale.x)
        {
            TwoSideGunHori.localScale = new Vector3(Width2SideGunMax, TwoSideGunHori.localScale.y, TwoSideGunHori.localScale.z);
            GetComponent<AudioController>().Play("Boos1Laser");
            return true;
        }
        return false;
    }

    /// <summary>
    /// Places both beams, each on every call, from points at the bar's height out along horizontal
    /// rays turned by rotationZ. It widens them until the right beam reaches TwoGunsLaserMaxWidth;
    /// the left beam gets the same increments.
    /// </summary>
    bool ChargeTwoGuns()
    {
        TwoSideLaserRight.gameObject.SetActive(true);
        TwoSideLaserLeft.gameObject.SetActive(true);
        // With the defaults, the beams start at (12.6, 25) and (-12.4, 25) relative to the boss.
        Vector3 posLaserRight = transform.position + new Vector3(Width2SideGunMax/2 + 0.1f, Height2SideGunMax);
        Vector3 posLaserLeft = transform.position + new Vector3(-Width2SideGunMax / 2 + 0.1f, Height2SideGunMax);
        Vector3 dirRightRay = Quaternion.AngleAxis(-rotationZ, Vector3.forward) * Vector3.right;
        Vector3 dirLeftRay = Quaternion.AngleAxis(rotationZ, Vector3.forward) * Vector3.left;
        RaycastHit2D hitRight = Physics2D.Raycast(posLaserRight, dirRightRay, 2000.0f, LayerMask.GetMask("Ground"));
        float distRight = Vector3.Distance(posLaserRight, hitRight.point);
        TwoSideLaserRight.transform.position = (posLaserRight + new Vector3(hitRight.point.x, hitRight.point.y)) * 0.5f;
        TwoSideLaserRight.transform.localScale = new Vector3(TwoSideLaserRight.transform.localScale.x, distRight / 2.0f, TwoSideLaserRight.transform.localScale.z);
        TwoSideLaserRight.transform.localScale = new Vector3(TwoSideLaserRight.transform.localScale.x, distRight / 2.0f, TwoSideLaserRight.transform.localScale.z);
        RaycastHit2D hitLeft = Physics2D.Raycast(posLaserLeft, dirLeftRay, 2000.0f, LayerMask.GetMask("Ground"));
        float distLeft = Vector3.Distance(posLaserLeft, hitLeft.point);
        TwoSideLaserLeft.transform.position = (posLaserLeft + new Vector3(hitLeft.point.x, hitLeft.point.y)) * 0.5f;
        TwoSideLaserLeft.transform.localScale = new Vector3(TwoSideLaserLeft.transform.localScale.x, distLeft / 2.0f, TwoSideLaserLeft.transform.localScale.z);
        TwoSideLaserLeft.transform.localScale = new Vector3(TwoSideLaserLeft.transform.localScale.x, distLeft / 2.0f, TwoSideLaserLeft.transform.localScale.z);
        // Only the right beam's width is checked, so both beams must start at the same width to
        // finish together.
        if (TwoGunsLaserMaxWidth > TwoSideLaserRight.transform.localScale.x)
        {
            TwoSideLaserRight.transform.localScale += new Vector3(TwoGunsLaserIncWidth, 0.0f, TwoGunsLaserIncWidth);
            TwoSideLaserLeft.transform.localScale += new Vector3(TwoGunsLaserIncWidth, 0.0f, TwoGunsLaserIncWidth);
            return false;
        }
        else
        {
            return true;
        }
    }

    /// <summary>
    /// Turns both beams rotationZInc degrees per call, the right one clockwise from right and the
    /// left one anticlockwise from left, and refits them to the ground. It ends when both point
    /// straight down at 90 degrees, which takes 90 calls at 1 degree.
    /// </summary>
    bool ShootTwoGuns()
    {
        Vector3 posLaserRight = transform.position + new Vector3(Width2SideGunMax / 2 + 0.1f, Height2SideGunMax);
        Vector3 posLaserLeft = transform.position + new Vector3(-Width2SideGunMax / 2 + 0.1f, Height2SideGunMax);
        // The beam transforms turn by the same amount as rotationZ, so each mesh stays lined up
        // with its ray.
        TwoSideLaserRight.Rotate(Vector3.forward*-rotationZInc);
        TwoSideLaserLeft.Rotate(Vector3.forward * rotationZInc);
        rotationZ += rotationZInc;
        Vector3 dirRightRay = Quaternion.AngleAxis(-rotationZ, Vector3.forward) * Vector3.right;
        Vector3 dirLeftRay = Quaternion.AngleAxis(rotationZ, Vector3.forward) * Vector3.left;
        RaycastHit2D hitRight = Physics2D.Raycast(posLaserRight, dirRightRay, 2000.0f, LayerMask.GetMask("Ground"));
        float distRight = Vector3.Distance(posLaserRight, hitRight.point);
        TwoSideLaserRight.transform.position = (posLaserRight + new Vector3(hitRight.point.x, hitRight.point.y)) * 0.5f;
        TwoSideLaserRight.transform.localScale = new Vector3(TwoSideLaserRight.transform.localScale.x, distRight / 2.0f, TwoSideLaserRight.transform.localScale.z);
        RaycastHit2D hitLeft = Physics2D.Raycast(posLaserLeft, dirLeftRay, 2000.0f, LayerMask.GetMask("Ground"));
        float distLeft = Vector3.Distance(posLaserLeft, hitLeft.point);
        TwoSideLaserLeft.transform.position = (posLaserLeft + new Vector3(hitLeft.point.x, hitLeft.point.y)) * 0.5f;
        TwoSideLaserLeft.transform.localScale = new Vector3(TwoSideLaserLeft.transform.localScale.x, distLeft / 2.0f, TwoSideLaserLeft.transform.localScale.z);
        // On finish, resets the angle, hides both beams, resets their width to 0, and sets their
        // rotations to 90 and 270, the rotations they start from at the next charge.
        if (rotationZ >= 90)
        {
            rotationZ = 0.0f;
            TwoSideLaserRight.gameObject.SetActive(false);
            TwoSideLaserRight.transform.localScale = new Vector3(0.0f, 10.0f, 0.0f);
            TwoSideLaserRight.transform.rotation = Quaternion.Euler(0.0f, 0.0f, 90.0f);
            TwoSideLaserLeft.gameObject.SetActive(false);
            TwoSideLaserLeft.transform.localScale = new Vector3(0.0f, 10.0f, 0.0f);
            TwoSideLaserLeft.transform.rotation = Quaternion.Euler(0.0f, 0.0f, 270.0f);
            GetComponent<AudioController>().Stop("Boos1Laser");
            return true;
        }
        return false;
    }


    /// <summary>
    /// Completes at once, so the chain goes straight on to shrinking the bar.
    /// </summary>
    bool ReduceGuns()
    {
        return true;
    }

    /// <summary>
    /// Narrows the bar by Width2SideGunInc per call until below 0, then clamps to 0. From 25 at 3,
    /// that takes nine calls.
    /// </summary>
    bool ShrinkTwoGuns()
    {
        TwoSideGunHori.localScale -= new Vector3(Width2SideGunInc, 0.0f);
        if (0.0f > TwoSideGunHori.localScale.x)
        {
            TwoSideGunHori.localScale = new Vector3(0.0f, TwoSideGunHori.localScale.y, TwoSideGunHori.localScale.z);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Hides the bar, then shortens the vertical arm the same way until it reaches 0, which ends
    /// the two-gun attack.
    /// </summary>
    bool HideGuns()
    {
        TwoSideGunHori.gameObject.SetActive(false);
        TwoSideGunVert.localScale -= new Vector3(0.0f, Height2SideGunInc);
        if (0.0f > TwoSideGunVert.localScale.y)
        {
            TwoSideGunVert.localScale = new Vector3(TwoSideGunVert.localScale.x, 0.0f, TwoSideGunVert.localScale.z);
            return true;
        }
        return false;
    }



    //PHASE 1
    void OnEnterPhase1()
    {

    }

    /// <summary>
    /// Runs the attack steps during phase 1, then checks the hit condition for phase 2.
    /// </summary>
    void OnUpdatePhase1()
    {
        GeneralUpdate();
        // The next phase needs both halves to reach hitsPhase1. Reaching it also destroys this
        // object, so this check may not get the chance to run.
        if (hitCount >= hitsPhase1 && otherEnemy.hitCount >= hitsPhase1)
        {
            rootState.NextState("Phase2Part1");
        }
    }
    /// <summary>
    /// Tints both halves red and starts the maxSufferTime countdown that Update uses to restore
    /// MatCol. A repeated hit restarts the countdown.
    /// </summary>
    void SetSuffering()
    {
        isSuffering = true;
        BodyUp.GetComponent<Renderer>().material.color = sufferColor;
        BodyDown.GetComponent<Renderer>().material.color = sufferColor;
        curSufferTime = maxSufferTime;
    }
	//PHASE 2
    void OnEnterPhase2Part1()
	{

	}

    void OnEnterPhase2Part2()
    {

    }

    void OnUpdatePhase2()
	{

	}

	void OnExitPhase2()
	{

	}
    
	void UpdateTriggers() 
	{

	}
	//PHASE 3
    void OnEnterPhase3()
    {

    }

    /// <summary>
    /// Phase 3 runs the same attack steps as phase 1, but with no phase change check.
    /// </summary>
    void OnUpdatePhase3()
    {
        GeneralUpdate();
    }

    void OnExitPhase3()
    {

    }
}
