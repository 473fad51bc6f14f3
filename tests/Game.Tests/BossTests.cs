/*
 * Plays both bosses through frames: the two-half first boss with its attacks, hit counting and
 * level end, the shared attack decisioner, the AIState machine, and the second boss with its
 * cycle, vulnerable parts and spawned hazards. Helpers assemble each boss from named children and
 * prefabs; Boss1Level registers and loads a level holding two halves, each tied to one player and
 * linked to the other. Tests step frames and compare recorded boss states, object activity,
 * colours and velocities with expected sequences. The up, down, p1, p2 and transitionMenu fields
 * are set only when the Boss1Level level is built.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Zendato;
using States = Boss1MovementScript.BossStates;

public class BossTests : SceneTest
{
    /// <summary>
    /// Enter, update and exit steps are given as method names on the owner; an empty name means no
    /// step.
    /// </summary>
    static AIState State(string id, string enter, string update, string exit, params AIState[] states)
    {
        return new AIState { stateId = id, EnterFn = enter, UpdateFn = update, ExitFn = exit, states = states.ToList() };
    }

    static AIState Phases()
    {
        return State("Root", "", "", "",
            State("Phase1", "OnEnterPhase1", "OnUpdatePhase1", ""),
            State("Phase2Part1", "OnEnterPhase2Part1", "OnUpdatePhase2", "OnExitPhase2"),
            State("Phase3", "OnEnterPhase3", "OnUpdatePhase3", "OnExitPhase3"));
    }

    /// <summary>
    /// The prefab gets component T, a Rigidbody2D and empty named children, and MarkPrefab takes it
    /// out of the scene so only its clones act.
    /// </summary>
    static GameObject Prefab<T>(string name, params string[] children) where T : Component
    {
        GameObject prefab = Scene.Add<T>(name).gameObject;
        prefab.AddComponent<Rigidbody2D>();
        foreach (string child in children) Scene.Object(child, prefab.transform);
        return Host.MarkPrefab(prefab);
    }

    Boss1MovementScript up, down;
    PlayerControllerScript p1, p2;
    GameObject transitionMenu;

    /// <summary>
    /// One first-boss half at height y that dies after two phase-one hits; its target, laser and
    /// side lasers are separate scene objects, not its children.
    /// </summary>
    Boss1MovementScript Boss1(string name, PlayerControllerScript player, float y)
    {
        Boss1MovementScript boss = Scene.Object(name).AddComponent<Boss1MovementScript>();
        boss.transform.position = new Vector3(0, y, 0);
        boss.gameObject.AddComponent<AudioController>();
        Scene.Add<MeshRenderer>("Body3d_up", boss.transform).transform.localPosition = new Vector3(0, 0.25f, 0);
        Scene.Add<MeshRenderer>("Body3d_down", boss.transform).transform.localPosition = new Vector3(0, -0.25f, 0);
        Scene.Object("Gun", boss.transform).transform.localPosition = new Vector3(1, 0, 0);
        Scene.Object("Explosion", boss.transform).transform.localScale = new Vector3(0, 0, 1);
        Transform arms = Scene.Object("TwoSideGun", boss.transform).transform;
        Scene.Object("Vertical", arms);
        Scene.Object("Horizontal", arms);
        boss.targetMarker = Scene.Object(name + " Target");
        Scene.Object("SemiSphere", boss.targetMarker.transform);
        Scene.Add<Light>("ExtraLight", boss.targetMarker.transform);
        boss.laser = Scene.Object(name + " Laser");
        boss.TwoSideLaserRight = Scene.Object(name + " Right").transform;
        boss.TwoSideLaserLeft = Scene.Object(name + " Left").transform;
        // The attack theory treats the left side laser becoming active as the two-sided gun being
        // shown.
        boss.TwoSideLaserRight.gameObject.SetActive(false);
        boss.TwoSideLaserLeft.gameObject.SetActive(false);
        boss.Bullet = Prefab<NormalBulletScript>("BossBullet", "Body3D");
        boss.rootState = Phases();
        boss.initState = "Phase1";
        boss.myPlayer = boss.attachedPlayer = player.gameObject;
        boss.hitsPhase1 = 2;
        return boss;
    }

    void Boss1Level()
    {
        // Host.LoadLevel builds the level at once; the following frame runs the scripts on the new
        // objects.
        Host.RegisterLevel("Level1", () =>
        {
            Scene.Camera();
            Scene.Ground("Floor", new Vector2(0, -10), new Vector2(200, 1));
            Scene.Add<Boss1DecisionerScript>("Decisioner");
            p1 = Scene.Player("Player1", new Vector3(0, -8, 0));
            p2 = Scene.Player("Player2", new Vector3(0, -8, 0));
            // Halves sit at y 0 and -3, each following one player and each pointing at the other.
            up = Boss1("Boss1 Up", p1, 0f);
            down = Boss1("Boss1 Down", p2, -3f);
            up.otherEnemy = down;
            down.otherEnemy = up;
            transitionMenu = Scene.Object("TransitionMenu");
            transitionMenu.SetActive(false);
            Scene.Add<TransitionControllerScript>("Transition").TransitionMenu = transitionMenu;
        });
        Host.LoadLevel("Level1");
        Host.Frame();
    }

    /// <summary>
    /// The first state of each of the five attacks listed by Attacks.
    /// </summary>
    static readonly States[] Heads = { States.Shooting, States.SelectSweepSide, States.UpToOpen, States.ActivateTarget, States.ShowTwoSideGun };

    /// <summary>
    /// Each row is one attack's states in order, from its head to its last state before the next
    /// attack.
    /// </summary>
    public static IEnumerable<object[]> Attacks()
    {
        yield return new object[] { new[] { States.Shooting, States.StopRotating } };
        yield return new object[] { new[] { States.SelectSweepSide, States.ChargeToSweep, States.Sweeping } };
        yield return new object[] { new[] { States.UpToOpen, States.OpenToExplode, States.CloseToExplode, States.Explode, States.BackToHeight } };
        yield return new object[] { new[] { States.ActivateTarget, States.SelectTargetSide, States.LocateTarget, States.FixTarget, States.BombExplosion } };
        yield return new object[] { new[] { States.ShowTwoSideGun, States.ExtendGuns, States.ChargeTwoGuns, States.ShootTwoGuns, States.ReduceGuns, States.ShrinkTwoGuns, States.HideGuns } };
    }

    [Theory]
    [MemberData(nameof(Attacks))]
    public void EachBossOneAttackRunsThroughItsStatesAndHandsOverToTheNextAttack(States[] attack)
    {
        Boss1Level();
        up.bossState = down.bossState = attack[0];
        List<States> seen = new List<States> { attack[0] };
        bool laser = false, marker = false, arms = false, bullets = false, outward = false;
        // Stops once one state past the attack is recorded, or after 1500 frames, 30 s.
        for (int i = 0; i < 1500 && seen.Count <= attack.Length; i++)
        {
            Host.Frame();
            // Only changes are recorded, so a state lasting many frames appears once.
            if (up.bossState != seen[seen.Count - 1]) seen.Add(up.bossState);
            laser |= up.laser.activeSelf;
            marker |= up.targetMarker.activeSelf;
            arms |= up.TwoSideLaserLeft.gameObject.activeSelf;
            GameObject shot = GameObject.Find("BossBullet(Clone)");
            // Only the first bullet seen is checked; the halves sit at y 0 and -3, so a bullet
            // above -1.5 is measured from up and otherwise from down, and an angle under 90° means
            // it moves away from that half.
            if (shot && !bullets) outward = Vector3.Angle(shot.GetComponent<Rigidbody2D>().velocity, shot.transform.position - (shot.transform.position.y > -1.5f ? up : down).transform.position) < 90;
            bullets |= shot != null;
        }
        Assert.Equal(attack, seen.Take(attack.Length));
        // The state after the attack must be a head, showing control passed to a new attack.
        Assert.Contains(seen[attack.Length], Heads);
        Assert.Equal(attack[0] == States.Shooting, bullets);
        Assert.Equal(bullets, outward);
        Assert.Equal(attack[0] == States.SelectSweepSide, laser);
        Assert.Equal(attack[0] == States.ActivateTarget, marker);
        Assert.Equal(attack[0] == States.ShowTwoSideGun, arms);
        // The half stays level with its player on x throughout.
        Assert.Equal(p1.transform.position.x, up.transform.position.x);
    }

    [Fact]
    public void PlayerBulletsCountHitsAndTheLevelEndsWhenBothHalvesAreGone()
    {
        Boss1Level();
        // The first hit turns up's upper body red; six frames, 0.12 s, later it is white again.
        Scene.Enter(up, Scene.Shot("Player1"));
        Assert.Equal(Color.red, up.transform.Find("Body3d_up").GetComponent<Renderer>().material.color);
        Host.Run(0.12f);
        Assert.Equal(Color.white, up.transform.Find("Body3d_up").GetComponent<Renderer>().material.color);
        // The second hit reaches hitsPhase1 of 2; after a frame up is gone along with its laser
        // and target, but the level has not ended.
        Scene.Enter(up, Scene.Shot("Player2"));
        Host.Frame();
        Assert.False(up);
        Assert.False(up.laser || up.targetMarker);
        Assert.Null(GameObject.Find("TotalTime"));

        Scene.Enter(down, Scene.Shot("Player1"));
        Scene.Enter(down, Scene.Shot("Player1"));
        // TotalTime appears on the second half's second hit, before any frame runs; the next frame
        // shows the transition menu and stops scaled time.
        Assert.NotNull(GameObject.Find("TotalTime"));
        Host.Frame();
        Assert.False(down);
        Assert.True(transitionMenu.activeSelf);
        Assert.Equal(0f, Time.timeScale);
    }

    [Fact]
    public void TheDecisionerGivesBothHalvesOneAttackAndNeverRepeatsItsExplosions()
    {
        Scene.Add<Boss1DecisionerScript>("Decisioner");
        Host.Frame();
        // currentAttack is static; after TwoSides both calls return UpToOpen, the head of the
        // explosion attack.
        Boss1DecisionerScript.currentAttack = Boss1DecisionerScript.Boss1Attacks.TwoSides;
        Assert.Equal(States.UpToOpen, Boss1DecisionerScript.AttackFinished());
        Assert.Equal(States.UpToOpen, Boss1DecisionerScript.AttackFinished());
        List<Boss1DecisionerScript.Boss1Attacks> picks = new List<Boss1DecisionerScript.Boss1Attacks>();
        for (int i = 0; i < 200; i++)
        {
            States first = Boss1DecisionerScript.AttackFinished();
            // Calls come in pairs and both calls of a pair return the same head state.
            Assert.Equal(first, Boss1DecisionerScript.AttackFinished());
            // Explode is never picked twice in a row and TwoSides is always followed by Explode;
            // over 200 pairs all five attacks appear.
            if (picks.Count > 0 && picks[picks.Count - 1] == Boss1DecisionerScript.Boss1Attacks.Explode)
                Assert.NotEqual(Boss1DecisionerScript.Boss1Attacks.Explode, Boss1DecisionerScript.currentAttack);
            picks.Add(Boss1DecisionerScript.currentAttack);
        }
        Assert.Equal(5, picks.Distinct().Count());
        Assert.DoesNotContain(picks.Zip(picks.Skip(1), (a, b) => (a, b)), p => p.a == Boss1DecisionerScript.Boss1Attacks.TwoSides && p.b != Boss1DecisionerScript.Boss1Attacks.Explode);

        // After BossDeath one call is enough to move on: the second call already returns a
        // different head and finished is 0.
        Boss1DecisionerScript.BossDeath();
        Boss1DecisionerScript.currentAttack = Boss1DecisionerScript.Boss1Attacks.TwoSides;
        Assert.Equal(States.UpToOpen, Boss1DecisionerScript.AttackFinished());
        Assert.NotEqual(States.UpToOpen, Boss1DecisionerScript.AttackFinished());
        Assert.Equal(0, Boss1DecisionerScript.finished);
    }

    /// <summary>
    /// Records each call as text so the order of enter, update and exit steps can be compared.
    /// </summary>
    class Recorder : MonoBehaviour
    {
        public readonly List<string> calls = new List<string>();
        void Enter(AIState s) { calls.Add("enter " + s.stateId); }
        void Exit(AIState s) { calls.Add("exit " + s.stateId); }
        void Tick(AIState s) { calls.Add("update " + s.stateId); }
    }

    [Fact]
    public void AStateMachineExitsBeforeItEntersIgnoresUnknownStatesAndStartsNestedMachinesAtTheirOwnInitialState()
    {
        Recorder owner = Scene.Object("Owner").AddComponent<Recorder>();
        AIState nested = State("B", "Enter", "Tick", "Exit", State("B1", "Enter", "Tick", "Exit"), State("B2", "Enter", "Tick", "Exit"));
        nested.initState = "B2";
        AIState root = State("Root", "", "", "", State("A", "Enter", "Tick", "Exit"), nested);
        root.Initialize(owner.gameObject, "A");
        root.Update();
        root.Update();
        // The unknown id is ignored, so the next Update still ticks A, the third update in the
        // expected list.
        root.NextState("Missing");
        root.Update();
        // Switching to B exits A before entering B, and B's nested machine starts at its initState
        // B2, not its first child B1.
        root.NextState("B");
        root.Update();
        root.Update();
        Assert.Equal(new[] { "enter A", "update A", "update A", "update A", "exit A", "enter B", "enter B2" }, owner.calls);
    }

    /// <summary>
    /// Each shooter holds a laser, a heat particle system and a vulnerable part; all phase times
    /// are 0.5 s and health is 2.
    /// </summary>
    Boss2MovementScript Boss2()
    {
        Boss2MovementScript boss = Scene.Object("Boss2").AddComponent<Boss2MovementScript>();
        boss.gameObject.AddComponent<AudioController>();
        Scene.Add<MeshRenderer>("Body3d", boss.transform);
        boss.shooter1 = Scene.Object("Shooter1", boss.transform);
        boss.shooter2 = Scene.Object("Shooter2", boss.transform);
        boss.laser1 = Scene.Object("Laser1", boss.shooter1.transform);
        boss.laser2 = Scene.Object("Laser2", boss.shooter2.transform);
        boss.particle1 = Scene.Add<ParticleSystem>("Heat1", boss.shooter1.transform);
        boss.particle2 = Scene.Add<ParticleSystem>("Heat2", boss.shooter2.transform);
        boss.hitSparks = Scene.Add<ParticleSystem>("HitSparks", boss.transform);
        boss.vulnerable1 = Scene.Add<Boss2VulnerablePartScript>("Weak1", boss.shooter1.transform);
        boss.vulnerable2 = Scene.Add<Boss2VulnerablePartScript>("Weak2", boss.shooter2.transform);
        boss.Mine = Prefab<MineScript>("Mine");
        boss.VertExp = Prefab<VertExpScript>("VertExp", "Explosive");
        boss.KillingFloor = Prefab<Boss2KillingFloorScript>("KillingFloor");
        boss.BarrierUp = Prefab<Boss2ObstacleScript>("BarrierUp");
        boss.BarrierDown = Prefab<Boss2ObstacleScript>("BarrierDown");
        boss.BarrierDown.GetComponent<Boss2ObstacleScript>().upFloor = false;
        boss.health = 2;
        boss.vulnerableTime = boss.RecoveryTime = boss.miningTime = boss.laserTime = boss.explosionTime = 0.5f;
        return boss;
    }

    [Fact]
    public void BossTwoCyclesVulnerableAttackRecoveryAndDiesToHitsOnBothPartsIntoTheCredits()
    {
        Boss2MovementScript boss = null;
        Host.Build(() =>
        {
            Scene.Camera();
            Scene.FusionPlayer(Vector3.zero);
            boss = Boss2();
            boss.vulnerableStartHeight = 0.5f;
        });
        Boss2MovementScript.BossStates[] heads = { Boss2MovementScript.BossStates.StartVulnerable, Boss2MovementScript.BossStates.StartMining, Boss2MovementScript.BossStates.SelectLaserSide, Boss2MovementScript.BossStates.StartVertExplosion, Boss2MovementScript.BossStates.RecoverStart };
        List<Boss2MovementScript.BossStates> seen = new List<Boss2MovementScript.BossStates> { boss.bossState };
        // Head states are recorded only when they change, until six are seen or 3000 frames, 60 s,
        // pass.
        for (int i = 0; i < 3000 && seen.Count < 6; i++)
        {
            Host.Frame();
            if (heads.Contains(boss.bossState) && boss.bossState != seen[seen.Count - 1]) seen.Add(boss.bossState);
        }

        // Expected cycle: vulnerable, an attack, recovery, a different attack, recovery,
        // vulnerable again.
        Assert.Equal(Boss2MovementScript.BossStates.StartVulnerable, seen[0]);
        Assert.Equal(Boss2MovementScript.BossStates.RecoverStart, seen[2]);
        Assert.Equal(Boss2MovementScript.BossStates.RecoverStart, seen[4]);
        Assert.Equal(Boss2MovementScript.BossStates.StartVulnerable, seen[5]);
        Assert.NotEqual(seen[1], seen[3]);
        Assert.DoesNotContain(Boss2MovementScript.BossStates.StartVulnerable, new[] { seen[1], seen[3] });
        Assert.NotEmpty(Object.FindObjectsOfType(typeof(Boss2KillingFloorScript)));

        // A hit on one part alone marks that part but costs no health.
        Scene.Enter(boss.vulnerable1, Scene.Shot("Player1"));
        Host.Frame();
        Assert.Equal(2, boss.health);
        Assert.True(boss.vulnerable1.hit);
        Scene.Enter(boss.vulnerable2, Scene.Shot("Player2"));
        Host.Frame();
        // Hitting both parts costs one health, clears both marks, turns the body red and plays the
        // hit sparks.
        Assert.Equal(1, boss.health);
        Assert.False(boss.vulnerable1.hit || boss.vulnerable2.hit);
        Assert.Equal(Color.red, boss.transform.Find("Body3d").GetComponent<Renderer>().material.color);
        Assert.True(boss.hitSparks.isPlaying);
        Scene.Enter(boss.vulnerable1, Scene.Shot("Player1"));
        Scene.Enter(boss.vulnerable2, Scene.Shot("Player2"));
        // The second pair of hits is fatal, but the boss is destroyed and the credits start only
        // after the next frame.
        Assert.False(CreditsScript.activate);
        Host.Frame();
        Assert.False(boss);
        Assert.True(CreditsScript.activate);
    }

    [Fact]
    public void BossTwoSpawnsFloorsBarriersAndBombsThatMoveAndBlowUp()
    {
        FusionPlayerControllerScript fused = null;
        Boss2MovementScript boss = null;
        Host.Build(() =>
        {
            Scene.Camera();
            fused = Scene.FusionPlayer(Vector3.zero);
            boss = Boss2();
        });
        // The hazards are cloned from the prefabs and the boss is destroyed, so their behaviour
        // cannot depend on it.
        GameObject floor = Object.Instantiate(boss.KillingFloor, new Vector3(-100, 0, 0), Quaternion.identity);
        GameObject barrier = Object.Instantiate(boss.BarrierUp, new Vector3(20, 59, 34), Quaternion.Euler(0, 0, 90));
        barrier.GetComponent<Boss2ObstacleScript>().ComputeDestHeight(0.5f, 0);
        VertExpScript bomb = Object.Instantiate(boss.VertExp, new Vector3(10, 0, 0), Quaternion.identity).GetComponent<VertExpScript>();
        bomb.mintimeToExplode = bomb.maxtimeToExplode = 0.2f;
        Object.Destroy(boss.gameObject);
        Host.Frame();
        Assert.Equal(199f, floor.transform.position.x, 3);
        Assert.Contains(floor.transform.position.y, new[] { 45f, -43f });
        Assert.Equal(18f, barrier.transform.position.x, 3);
        // ComputeDestHeight(0.5, 0) leads to a resting height of 3; one frame closes 5% of the 56
        // gap from 59, while the barrier moves 2 left and turns past 90°.
        Assert.Equal(59f - 56f * 0.05f, barrier.transform.position.y, 3);
        Assert.True(barrier.transform.eulerAngles.z > 90f);
        Assert.True(bomb.transform.position.x < 10f);
        // After 100 more frames the barrier rests at 3 turned to 180°, and the bomb, set to
        // explode at 0.2 s, is gone, leaving an explosion sound.
        Host.Run(2f);
        Assert.Equal(3f, barrier.transform.position.y, 0);
        Assert.Equal(180f, barrier.transform.eulerAngles.z, 1);
        Assert.False(bomb);
        Assert.NotNull(GameObject.Find("ExplosionSound(Clone)"));

        VertExpScript second = Object.Instantiate(boss.VertExp).GetComponent<VertExpScript>();
        Host.Frame();
        // A second bomb touching the fused player sets it dying and is destroyed itself.
        Scene.Enter(second, fused);
        Host.Frame();
        Assert.True(fused.dying);
        Assert.False(second);
    }
}
