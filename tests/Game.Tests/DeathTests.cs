/*
 * Covers player death and respawn. Kill floors, enemies, explosions and gas start a death, and
 * PlayerDeathScript tints the wall during the fade. After death_to_restart_delay,
 * CheckpointManagerScript puts the players back at the last checkpoint. Level builds the camera, a
 * section with a Resettable child, an initial checkpoint with halves at (-10, ±2), the splash with
 * two 0.5 s delays, a blue wall, a kill floor, an enemy, and the players at x 20 and 26.
 */
using System;
using UnityEngine;
using Xunit;

public class DeathTests : SceneTest
{
    PlayerControllerScript p1, p2;
    GameObject section, floor, enemy;
    MeshRenderer wall;
    CameraScript cam;

    void Level()
    {
        Host.Build(() =>
        {
            cam = Scene.Camera();
            section = Scene.Object("Section");
            Scene.Object("Resettable", section.transform);
            checkpoint = Scene.Checkpoint("Start", section.transform, initial: true);
            checkpoint.transform.Find("CheckpointUp").position = new Vector3(-10, 2, 0);
            checkpoint.transform.Find("CheckpointDown").position = new Vector3(-10, -2, 0);
            PlayerDeathScript splash = Scene.Add<PlayerDeathScript>("DeathSplash");
            splash.death_to_restart_delay = 0.5f;
            splash.restart_to_normal_delay = 0.5f;
            wall = Scene.Add<MeshRenderer>("Wall");
            wall.material.color = Color.blue;
            floor = Scene.Object("KillFloor");
            floor.AddComponent<DeathRestart>();
            enemy = Scene.Object("Enemy");
            enemy.AddComponent<KillOnTouchScript>();
            p1 = Scene.Player("Player1", new Vector3(20, 0, 0));
            p2 = Scene.Player("Player2", new Vector3(26, 0, 0));
        });
        Host.Frame();
    }

    [Fact]
    public void DyingFadesToThePlayersColourRespawnsAtTheCheckpointAndFadesBack()
    {
        Level();
        // Death turns the collider into a trigger, attaches sparks and launches the body at (-20,
        // 100). The floor death is counted on the checkpoint's Player1 stats.
        Scene.Enter(floor.transform, p1);
        Assert.True(p1.dying);
        Assert.True(p1.GetComponent<BoxCollider2D>().isTrigger);
        Transform sparks = p1.transform.Find("DeathSparks(Clone)");
        Assert.NotNull(sparks);
        Assert.Equal(new Vector2(-20, 100), p1.GetComponent<Rigidbody2D>().velocity);
        Assert.Equal(1u, checkpoint.player_1_stats.death_floor);
        Assert.Equal(Color.white, RenderSettings.ambientLight);

        // A dying player is not killed again: neither the floor nor the enemy adds a count or a
        // second spark.
        Scene.Enter(floor.transform, p1);
        Scene.Enter(enemy.transform, p1);
        Assert.Equal(1u, checkpoint.player_1_stats.death_floor);
        Assert.Equal(0u, checkpoint.player_1_stats.death_enemy);
        Scene.Enter(enemy.transform, p2);
        Assert.Equal(1u, checkpoint.player_2_stats.death_enemy);
        Assert.True(p2.dying);
        Assert.Single(p1.GetComponentsInChildren<ParticleSystem>(), s => s.name == "DeathSparks(Clone)");

        // About half way through the 0.5 s death delay, the wall's red is near 0.5 while its blue
        // stays at 1.
        Host.Run(0.26f);
        Assert.Equal(0.5f, wall.material.color.r, 1);
        Assert.Equal(1f, wall.material.color.b, 3);
        // Captured before the restart, to show that the restart destroys the original Resettable.
        Transform before = section.transform.Find("Resettable");

        // By 0.56 s the restart has run. Player1 stands on the up half and Player2 on the down
        // half, both stopped and solid again. The sparks are detached and destroyed, and the
        // camera has moved toward the checkpoint, left of the origin.
        Host.Run(0.3f);
        Assert.False(p1.dying || p2.dying);
        Assert.False(p1.GetComponent<BoxCollider2D>().isTrigger);
        Assert.Equal(new Vector3(-10, 2, 0), p1.transform.position);
        Assert.Equal(new Vector3(-10, -2, 0), p2.transform.position);
        Assert.Equal(Vector2.zero, p1.GetComponent<Rigidbody2D>().velocity);
        Assert.Null(sparks.parent);
        Assert.False(sparks);
        Assert.False(before);
        Assert.True(cam.transform.position.x < 0f);

        // After the second 0.5 s delay the wall is back to blue, and the ambient light returns
        // from white to grey 0.2.
        Host.Run(0.6f);
        Assert.InRange(wall.material.color.r, 0f, 0.041f);
        Assert.Equal(1f, wall.material.color.b, 3);
        Assert.Equal(new Color(0.2f, 0.2f, 0.2f, 1f), RenderSettings.ambientLight);
        Assert.False(p1.dying);
    }

    /// <summary>
    /// The blast kills only a player above it. At y 1, over a player at y 0, nothing happens; at y
    /// -1 the player dies.
    /// </summary>
    [Fact]
    public void ExplosionsKillOnlyPlayersAboveAndGasOnlyWithoutAShield()
    {
        Level();
        GameObject blast = Scene.Object("Blast");
        blast.AddComponent<KillFloorExplosionScript>();
        blast.transform.position = new Vector3(0, 1, 0);
        Scene.Enter(blast.transform, p1);
        Assert.False(p1.dying);
        blast.transform.position = new Vector3(0, -1, 0);
        Scene.Enter(blast.transform, p1);
        Assert.True(p1.dying);

        GasScript gas = Scene.Object("Gas").AddComponent<GasScript>();
        p2.GetComponent<ShieldScript>().Activate();
        // Gas is driven by sending OnTriggerStay2D directly, and an active shield blocks the kill.
        gas.SendMessage("OnTriggerStay2D", p2.GetComponent<Collider2D>());
        Assert.False(p2.dying);
        p2.GetComponent<ShieldScript>().Deactivate();
        gas.SendMessage("OnTriggerStay2D", p2.GetComponent<Collider2D>());
        Assert.True(p2.dying);
    }

    [Fact]
    public void RespawnTurnsPlayersToTheCheckpointsGravityAndNeedsACheckpoint()
    {
        Level();
        // Manual positions and p2inverted decide how the restart places and turns the players.
        checkpoint.p2inverted = true;
        checkpoint.useManualPositions = true;
        checkpoint.player1Pos = new Vector3(1, 1, 0);
        checkpoint.player2Pos = new Vector3(2, 2, 0);
        p2.GetComponent<ShieldScript>().Activate();
        // The restart also switches the shield off. A second restart leaves Player2 inverted, so
        // the flag is set rather than toggled.
        CheckpointManagerScript.RestartToLastCheckpoint();
        Assert.True(p2.inverted);
        Assert.False(p1.inverted);
        Assert.Equal(new Vector3(2, 2, 0), p2.transform.position);
        Assert.False(p2.GetComponent<ShieldScript>().active_);
        CheckpointManagerScript.RestartToLastCheckpoint();
        Assert.True(p2.inverted);

        // With no checkpoints left, the restart throws ArgumentOutOfRangeException.
        CheckpointManagerScript.ClearCheckpoints();
        Assert.Throws<ArgumentOutOfRangeException>(() => CheckpointManagerScript.RestartToLastCheckpoint());
    }
}
