/*
 * Tests for level gadgets that react to shots or players. The bridge switch drops its planks one
 * after another, and the dual triggers open and close a two-part gate only when both players shoot
 * them. The rest cover doors counting enemy deaths, activators that wake hidden objects, the first
 * boss gate tied to a checkpoint, and the second boss area's camera lock. These tests rely on the
 * base class's Level builder and its checkpoint field for the stats.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class GateTests : SceneTest
{
    [Fact]
    public void AShotBridgeSwitchDropsItsPlanksDiftimeApartOnce()
    {
        ExecuteBridgeDestoy bridge = null;
        GameObject[] planks = null;
        Level(() =>
        {
            // A diftime of 0.1 spaces the planks 0.1 s apart; the timing asserts below follow that
            // spacing.
            bridge = Scene.Add<ExecuteBridgeDestoy>("BridgeSwitch");
            bridge.diftime = 0.1f;
            planks = new[] { "Plank1", "Plank2", "Plank3" }.Select(n => Scene.Add<DestroyObject>(n).gameObject).ToArray();
            bridge.targets = planks;
        });
        PlayerBulletScript bullet = Scene.Shot("Player1");
        // The shot is credited to Player 1's hit stats straight away, and a ChainInit clone is
        // spawned.
        Scene.Enter(bridge, bullet);
        Assert.Equal(1u, checkpoint.player_1_stats.bullets_hit);
        Assert.NotNull(GameObject.Find("ChainInit(Clone)"));
        Host.Frame();
        // By the next frame both the switch and the bullet are destroyed.
        Assert.False(bridge || bullet);
        // At 0.06 s every plank still exists. By 0.14 s the first has gone and a ChainDestroy
        // clone has appeared; the next two go by 0.24 s and 0.34 s.
        Host.Run(0.06f);
        Assert.True(planks.All(p => p));
        Host.Run(0.08f);
        Assert.Equal(new[] { false, true, true }, planks.Select(p => (bool)p));
        Assert.NotNull(GameObject.Find("ChainDestroy(Clone)"));
        Host.Run(0.1f);
        Assert.Equal(new[] { false, false, true }, planks.Select(p => (bool)p));
        Host.Run(0.1f);
        Assert.False(planks[2]);
    }

    DualActivationTrigger a, b;
    OpenDualGate gate;

    /// <summary>
    /// Two triggers under one DualActivation object that points at the gate. Each trigger has a
    /// Body3D renderer whose colour shows who shot it, and each resets after one second.
    /// </summary>
    void DualGate()
    {
        Level(() =>
        {
            DualActivation dual = Scene.Add<DualActivation>("DualGate");
            foreach (string name in new[] { "TriggerA", "TriggerB" })
            {
                DualActivationTrigger t = Scene.Add<DualActivationTrigger>(name, dual.transform);
                t.obj = dual.gameObject;
                t.timetodeactivate = 1f;
                Scene.Add<MeshRenderer>("Body3D", t.transform);
            }
            a = dual.transform.Find("TriggerA").GetComponent<DualActivationTrigger>();
            b = dual.transform.Find("TriggerB").GetComponent<DualActivationTrigger>();
            gate = Scene.Add<OpenDualGate>("Gate");
            gate.top = Scene.Object("Top");
            gate.top.transform.position = new Vector3(0, 5, 0);
            gate.bot = Scene.Object("Bottom");
            gate.bot.transform.position = new Vector3(0, -5, 0);
            // The top and bottom halves each move by dir in opposite directions over duration: top
            // from y 5 to 8, bottom from -5 to -8.
            gate.dir = new Vector2(0, 3);
            gate.duration = 1f;
            dual.obj_toTrigger = new[] { gate.gameObject };
        });
    }

    /// <summary>
    /// The material colour of a trigger's Body3D child.
    /// </summary>
    static Color Body(Component trigger) { return trigger.transform.Find("Body3D").GetComponent<MeshRenderer>().material.color; }

    [Fact]
    public void BothPlayersShootingTheTriggersInTimeOpensTheGateAndNextTimeClosesIt()
    {
        DualGate();
        Scene.Enter(a, Scene.Shot("Player1"));
        Scene.Enter(b, Scene.Shot("Player2"));
        // The trigger colour shows which player shot it: blue for Player 1, red for Player 2.
        Assert.Equal(Color.blue, Body(a));
        Assert.Equal(Color.red, Body(b));
        Host.Frame();
        Assert.True(gate.forward);
        Host.Run(0.5f);
        // Execute is called while the gate is still opening, and the gate is expected to keep
        // moving forward to its open position.
        gate.Execute();
        Host.Run(1.6f);
        Assert.True(gate.forward);
        Near(new Vector3(0, 8, 0), gate.top.transform.position);
        Near(new Vector3(0, -8, 0), gate.bot.transform.position);
        // One second after being hit, the trigger has reset to white.
        Assert.Equal(Color.white, Body(a));

        // The triggers are swapped between players this time; any pairing of the two players
        // counts. The gate runs backward to its closed position.
        Scene.Enter(b, Scene.Shot("Player1"));
        Scene.Enter(a, Scene.Shot("Player2"));
        Host.Run(2.2f);
        Assert.False(gate.forward);
        Near(new Vector3(0, 5, 0), gate.top.transform.position);
    }

    [Fact]
    public void OnePlayerShootingBothTriggersOpensNothing()
    {
        DualGate();
        // Both hits come from Player 2, so they do not count as a pair and the gate stays shut at
        // y 5.
        Scene.Enter(a, Scene.Shot("Player2"));
        Scene.Enter(b, Scene.Shot("Player2"));
        Host.Run(0.5f);
        Assert.False(gate.forward);
        Near(new Vector3(0, 5, 0), gate.top.transform.position);
    }

    [Fact]
    public void DoorsOpenOnTheirLastLifeAndActivatorsWakeTheirTargets()
    {
        OpenDoors door = null, stuck = null;
        GameObject[] enemies = null;
        TriggerActiveObjectsScript activator = null;
        Boss1Activator boss = null;
        GenericCheckpointMasterScript gateCheckpoint = null;
        PlayerControllerScript player = null;
        Level(() =>
        {
            door = Scene.Add<OpenDoors>("Door");
            // The door opens after two enemy deaths. The Stuck door is given no lives value here.
            door.lives = 2;
            stuck = Scene.Add<OpenDoors>("Stuck");
            enemies = new[] { "Enemy1", "Enemy2" }.Select(n => Scene.Add<SendOnDestroy>(n)).Select(s => { s.targets = new[] { door.gameObject, stuck.gameObject }; return s.gameObject; }).ToArray();
            activator = Scene.Add<TriggerActiveObjectsScript>("Activator");
            activator.targets = new[] { Scene.Object("Platform") };
            activator.targets[0].SetActive(false);
            gateCheckpoint = Scene.Checkpoint("BossGate", Scene.Object("BossSection").transform);
            boss = Scene.Add<Boss1Activator>("BossActivator");
            boss.checkpoint = gateCheckpoint;
            boss.targets = new[] { Scene.Object("Boss1") };
            boss.targets[0].SetActive(false);
            boss.capsuleup = Scene.Add<MeshRenderer>("CapsuleUp");
            boss.capsuledown = Scene.Add<MeshRenderer>("CapsuleDown");
            player = Scene.Player("Player1", Vector3.zero);
        });
        // Each destroyed SendOnDestroy notifies both doors. The frame after each Destroy lets the
        // destruction happen first.
        Object.Destroy(enemies[0]);
        Host.Frame();
        Assert.True(door.gameObject.activeSelf);
        Object.Destroy(enemies[1]);
        Host.Frame();
        Assert.False(door.gameObject.activeSelf);
        Assert.True(stuck.gameObject.activeSelf);
        // Stuck counts down past zero to -2 and stays active.
        Assert.Equal(-2, stuck.lives);

        // A bullet passing through the activator does not wake its target; a player entering it
        // does.
        Scene.Enter(activator, Scene.Shot("Player1"));
        Assert.False(activator.targets[0].activeSelf);
        Scene.Enter(activator, player);
        Assert.True(activator.targets[0].activeSelf);

        // Entering the boss activator after only the CheckpointUp trigger does nothing. After the
        // CheckpointDown trigger, the boss wakes.
        Scene.Enter(gateCheckpoint.transform.Find("CheckpointUp"), player);
        Scene.Enter(boss, player);
        Assert.False(boss.targets[0].activeSelf);
        Scene.Enter(gateCheckpoint.transform.Find("CheckpointDown"), player);
        Scene.Enter(boss, player);
        Assert.True(boss.targets[0].activeSelf);
        Host.Frame();
        // The next frame destroys both capsule renderers, yet an object named CapsuleUp still
        // exists in the scene.
        Assert.False(boss.capsuleup || boss.capsuledown);
        Assert.NotNull(GameObject.Find("CapsuleUp"));
        // Entering again after the capsules are gone must not throw.
        Scene.Enter(boss, player);
    }

    [Fact]
    public void TheBossTwoFixerLocksTheCameraShowsTheWallAndBossAndStartsTheBackground()
    {
        CameraFixerScript fixer = null;
        Boss2BGScript background = null;
        FusionPlayerControllerScript fused = null;
        CameraScript cam = null;
        Host.Build(() =>
        {
            cam = Scene.Camera();
            cam.ViewOffset = 5f;
            fused = Scene.FusionPlayer(Vector3.zero);
            fixer = Scene.Add<CameraFixerScript>("CameraFixer");
            fixer.transform.position = new Vector3(100, 0, 0);
            fixer.invisibleWall = Scene.Object("InvisibleWall");
            fixer.invisibleWall.SetActive(false);
            fixer.Boss2 = Scene.Object("Boss2");
            fixer.Boss2.SetActive(false);
            background = Scene.Add<MeshRenderer>("Background").gameObject.AddComponent<Boss2BGScript>();
            background.BGVel = 2f;
        });
        // The static multiplier is set before the first frame, so the background's first updates
        // use 0.5.
        Boss2BGScript.multiplier = 0.5f;
        Host.Frame();
        // The background stays still until the fixer is entered.
        Assert.Equal(0f, background.vel);
        Scene.Enter(fixer, fused);
        Assert.True(fixer.invisibleWall.activeSelf && fixer.Boss2.activeSelf);
        Host.Run(1f);
        Assert.Equal(0.5f, Boss2BGScript.multiplier, 3);
        // After 1 s the multiplier is still 0.5, so the speed is BGVel 2 times 0.5, which gives 1.
        Assert.Equal(1f, background.vel, 3);
        Host.Run(2f);
        // Two seconds later the multiplier has risen to about 1, and the camera is locked at the
        // fixer's x of 100.
        Assert.InRange(Boss2BGScript.multiplier, 1f, 1.01f);
        Assert.Equal(100f, cam.transform.position.x, 2);
        // Restarting the camera sends it back to the fused player at x 0 plus the ViewOffset of 5.
        cam.RestartCamera();
        Assert.Equal(5f, cam.transform.position.x, 3);
    }
}
