/*
 * Keeps the checkpoints the players have reached, in the order they were registered, and treats
 * the last one as the restart point. The stats getters add up each player's counters over all
 * registered checkpoints. RestartToLastCheckpoint moves the players there, then resets the camera,
 * then resets the section. The list is static, so it keeps its contents across scene loads until
 * ClearCheckpoints empties it.
 */
using UnityEngine;
using System.Collections.Generic;

using Random = UnityEngine.Random;

public static class CheckpointManagerScript
{
	private static List<GameObject> checkpoints = new List<GameObject>();

    /// <summary>
    /// A checkpoint that is added twice is also summed twice by the stats getters.
    /// </summary>
    public static void RegisterTriggeredCheckpoint(GameObject obj)
    {
        checkpoints.Add(obj);
    }

    public static void ClearCheckpoints()
    {
        checkpoints.Clear();
    }

    /// <summary>
    /// Every registered object must carry a GenericCheckpointMasterScript. With no checkpoints
    /// registered, the result is all zeros.
    /// </summary>
    public static MetaGameStats GetPlayer1Stats() {
        var stats = new MetaGameStats();
        stats.reset();
        for (int i = 0, c = checkpoints.Count; i < c; ++i) {
            GenericCheckpointMasterScript checkpoint = checkpoints[i].GetComponent<GenericCheckpointMasterScript>();

            stats.death_floor += checkpoint.player_1_stats.death_floor;
            stats.death_enemy += checkpoint.player_1_stats.death_enemy;
            stats.death_bullet += checkpoint.player_1_stats.death_bullet;
            stats.gun_stolen += checkpoint.player_1_stats.gun_stolen;
            stats.gun_given += checkpoint.player_1_stats.gun_given;
            stats.bullets_hit += checkpoint.player_1_stats.bullets_hit;
            stats.bullets_missed += checkpoint.player_1_stats.bullets_missed;
            stats.jumps += checkpoint.player_1_stats.jumps;
            stats.double_jumps += checkpoint.player_1_stats.double_jumps;
            stats.wall_jumps += checkpoint.player_1_stats.wall_jumps;
            stats.time_spent += checkpoint.player_1_stats.time_spent;
        }
        return stats;
    }

    /// <summary>
    /// Works like GetPlayer1Stats but reads player_2_stats.
    /// </summary>
    public static MetaGameStats GetPlayer2Stats() {
        var stats = new MetaGameStats();
        stats.reset();
        for (int i = 0, c = checkpoints.Count; i < c; ++i) {
            GenericCheckpointMasterScript checkpoint = checkpoints[i].GetComponent<GenericCheckpointMasterScript>();

            stats.death_floor += checkpoint.player_2_stats.death_floor;
            stats.death_enemy += checkpoint.player_2_stats.death_enemy;
            stats.death_bullet += checkpoint.player_2_stats.death_bullet;
            stats.gun_stolen += checkpoint.player_2_stats.gun_stolen;
            stats.gun_given += checkpoint.player_2_stats.gun_given;
            stats.bullets_hit += checkpoint.player_2_stats.bullets_hit;
            stats.bullets_missed += checkpoint.player_2_stats.bullets_missed;
            stats.jumps += checkpoint.player_2_stats.jumps;
            stats.double_jumps += checkpoint.player_2_stats.double_jumps;
            stats.wall_jumps += checkpoint.player_2_stats.wall_jumps;
            stats.time_spent += checkpoint.player_2_stats.time_spent;
        }
        return stats;
    }

    /// <summary>
    /// Returns null rather than throwing when no checkpoint is registered.
    /// </summary>
    public static GenericCheckpointMasterScript GetLastCheckpointMasterScript() {
        if (checkpoints.Count > 0) {
            return checkpoints[checkpoints.Count - 1].GetComponent<GenericCheckpointMasterScript>();
        }

        return null;
    }

	public static void RestartToLastCheckpoint()
    {
        // Needs at least one registered checkpoint; with an empty list the index is -1 and the
        // access throws.
        GameObject checkpoint = checkpoints[checkpoints.Count - 1];
        // Player1 restarts at the CheckpointUp child and Player2 at CheckpointDown, unless the
        // checkpoint asks for manual positions.
        Transform checkTop = checkpoint.transform.Find("CheckpointUp");
        Transform checkDown = checkpoint.transform.Find("CheckpointDown");

        // The players are placed before the camera restart because RestartCamera recomputes its
        // target from where they stand.
        GameObject player1 = GameObject.Find("Player1");
        GameObject player2 = GameObject.Find("Player2");

        GenericCheckpointMasterScript checkpointScript = checkpoint.GetComponent<GenericCheckpointMasterScript>();
        if( player1 != null ) {
            PlayerReset(player1, checkTop, checkpointScript.p1inverted, checkpointScript.useManualPositions, checkpointScript.player1Pos);
        }
        if( player2 != null ) {
            PlayerReset(player2, checkDown, checkpointScript.p2inverted, checkpointScript.useManualPositions, checkpointScript.player2Pos);
        }

        // The fused player also restarts at CheckpointUp.
        GameObject playFusion = GameObject.Find("FusionPlayer");
        if( playFusion != null ) {
            PlayerResetFusion(playFusion, checkTop, false, checkpointScript.useManualPositions, checkpointScript.fusionPos);
        }

        //Reset camera
        GameObject.Find("Camera").GetComponent<CameraScript>().RestartCamera();

        /* Execute checkpoint restart event */
        checkpoint.GetComponent<GenericCheckpointMasterScript>().ResetSection();
	}

    private static void PlayerReset(GameObject player, Transform checkpoint, bool inverted, bool manual, Vector3 pos)
    {
		// Clearing the velocity stops leftover momentum from carrying the player away from the
		// restart point.
		player.transform.position = manual ? pos : checkpoint.position;
		player.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
		player.GetComponent<ShieldScript>().Deactivate();

		// When the player is dying, a child named DeathSparks(Clone) must exist. It is unparented
		// first because Destroy only takes effect at the end of the frame, while unparenting
		// removes it from the player at once.
		bool dying = player.GetComponent<PlayerControllerScript>().dying;
		if (dying)
        {
            GameObject sparks = player.transform.Find("DeathSparks(Clone)").gameObject;
            sparks.transform.parent = null;
            GameObject.Destroy( sparks );
		}
		player.GetComponent<PlayerBaseScript>().dying = false;

		// A collider with isTrigger false is solid again, so the player collides with the level.
		player.GetComponent<BoxCollider2D>().isTrigger = false;

        // Invert is called only when the player's inverted flag differs from the value stored for
        // this checkpoint.
        if (player.GetComponent<PlayerControllerScript>().inverted != inverted)
        {
            player.GetComponent<PlayerControllerScript>().Invert();
        }
    }

    /// <summary>
    /// Does the same as PlayerReset but skips the shield and inversion steps; its inverted argument
    /// is not read.
    /// </summary>
    private static void PlayerResetFusion(GameObject player, Transform checkpoint, bool inverted, bool manual, Vector3 pos)
    {
		player.transform.position = manual ? pos : checkpoint.position;
		player.GetComponent<Rigidbody2D>().velocity = Vector2.zero;

		bool dying = player.GetComponent<FusionPlayerControllerScript>().dying;
		if (dying)
        {
            GameObject sparks = player.transform.Find("DeathSparks(Clone)").gameObject;
            sparks.transform.parent = null;
            GameObject.Destroy( sparks );
		}
		player.GetComponent<PlayerBaseScript>().dying = false;

		player.GetComponent<BoxCollider2D>().isTrigger = false;
    }
}
