using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;

/// <summary>
/// Parent of a paired checkpoint. Its first two children each call Trigger once, so the checkpoint
/// activates only after both players have passed.
/// </summary>
public class GenericCheckpointMasterScript : MonoBehaviour {
    public MetaGameStats player_1_stats = new MetaGameStats();
    public MetaGameStats player_2_stats = new MetaGameStats();
	public int m_num_triggered;
	public bool initial;
	public bool p1inverted;
	public bool p2inverted;
	public bool useManualPositions;
	public Vector3 player1Pos;
	public Vector3 player2Pos;
	public Vector3 fusionPos;

    static Dictionary<string, int> player_1_totals;
    static Dictionary<string, int> player_2_totals;

	// Use this for initialization
	void Start () {
		if (!initial) {
			AudioSource src = gameObject.AddComponent<AudioSource> ();
			src.clip = Resources.Load<AudioClip>("CheckpointActivated");
			src.playOnAwake = false;
			src.volume = 0.3f;
		}
	}

	/// <summary>
	/// Awake runs before any Start, so the inactive Resettable(Clone) backup exists before play
	/// begins and before ResetSection can look for it.
	/// </summary>
	void Awake()
	{
		m_num_triggered = 0;

        player_1_stats.reset();
        player_2_stats.reset();

        FirstSectionReset();

        // An initial checkpoint counts as passed by both players at load. Its children are
        // triggered here so that m_num_triggered reaches 2 and the checkpoint registers at once.
        if (initial) {
			// Parents
			transform.GetChild (0).GetComponent<GenericCheckpointScript> ().TriggerChange ();
			transform.GetChild (1).GetComponent<GenericCheckpointScript> ().TriggerChange ();
			
			// Children
			Debug.Log ("DESTRY");
			Destroy(transform.FindChild ("CheckpointUp").GetChild(0).GetComponent<Renderer>());
			Destroy(transform.FindChild ("CheckpointDown").GetChild(0).GetComponent<Renderer>());
		}
	}

    public void RegisterMetaEvent(string event_name, string event_starter) {
        switch (event_starter) {
            case "Player1":
                UpdateMetaGameStats(ref player_1_stats, event_name, event_starter);
                break;
            case "Player2":
                UpdateMetaGameStats(ref player_2_stats, event_name, event_starter);
                break;
            // time_spent is credited to player 1 only, and it adds the current frame's deltaTime,
            // so it must be called once per frame to accumulate real time.
            case "time_spent": // Special case
                player_1_stats.time_spent += Time.deltaTime;
                break;
            default:
                Debug.LogWarning("Event starter is not a player: " + event_starter);
                break;
        }
    }

    /// <summary>
    /// stats is a struct or class passed by ref, so either way the player_1_stats or player_2_stats
    /// field is updated in place. The log lines always print player 1's counters, even when player
    /// 2's were changed.
    /// </summary>
    void UpdateMetaGameStats(ref MetaGameStats stats, string event_name, string event_starter) {
        // Event names are lowercased, so "Jump" and "jump" both count. Unknown names only log a
        // warning.
        string endEvent = event_name.ToLower();
        switch (endEvent) {
            case "death_floor":
                stats.death_floor += 1;
                Debug.Log("Death floor " + player_1_stats.death_floor);
                break;
            case "death_enemy":
                stats.death_enemy += 1;
                Debug.Log("Death enemy " + player_1_stats.death_enemy);
                break;
            case "death_bullet":
                stats.death_bullet += 1;
                Debug.Log("Death bullet " + player_1_stats.death_bullet);
                break;
            case "gun_change":
                // The event starter must be the exact GameObject name of a player with a
                // PlayerControllerScript; gotWeapon is read after the change to decide between
                // given and stolen.
                GameObject player = GameObject.Find(event_starter);
                PlayerControllerScript pcs = player.GetComponent<PlayerControllerScript>();

                if (pcs.gotWeapon) {
                    stats.gun_given += 1;
                    Debug.Log("Given " + player_1_stats.gun_given);
                } else {
                    stats.gun_stolen += 1;
                    Debug.Log("Stolen " + player_1_stats.gun_stolen);
                }

                break;
            case "bullet_hit":
                stats.bullets_hit += 1;
                Debug.Log("Hit " + player_1_stats.bullets_hit);
                break;
            case "bullet_missed":
                stats.bullets_missed += 1;
                Debug.Log("Missed " + player_1_stats.bullets_missed);
                break;
            case "jump":
                stats.jumps += 1;
                Debug.Log("Jump " + player_1_stats.jumps);
                break;
            case "double_jump":
                stats.double_jumps += 1;
                Debug.Log("Double jump " + player_1_stats.double_jumps);
                break;
            case "wall_jump":
                stats.wall_jumps += 1;
                Debug.Log("Wall jump " + player_1_stats.wall_jumps);
                break;
            default:
                Debug.LogWarning("Event not known: " + endEvent);
                break;
        }
    }

	void ChangeColorToActivated() {
		// Children
		transform.FindChild ("CheckpointUp").GetChild(0).GetComponent<MeshRenderer>().material.SetColor("_Color", Color.cyan);
		transform.FindChild ("CheckpointDown").GetChild(0).GetComponent<MeshRenderer>().material.SetColor("_Color", Color.cyan);
	}

    /// <summary>
    /// Each half calls this once, since its own m_triggered guard stops repeats. Activation happens
    /// exactly when the count hits 2; a third call would do nothing.
    /// </summary>
    public void Trigger() {
        ++m_num_triggered;

        if (m_num_triggered == 2) {
            if (!initial) {
                // The AudioSource exists only for non-initial checkpoints, because Start adds it
                // under the same condition.
                AudioSource src = gameObject.GetComponent<AudioSource>();
                src.Play();
            }

            CheckpointManagerScript.RegisterTriggeredCheckpoint(gameObject);

            ChangeColorToActivated();
        }
    }

	// Clone the ancestor Resettable prefab in the parent level of the checkpoint
	private void FirstSectionReset() 
	{
		// Get to sections parent
		Transform section = transform.parent;

		// Safety check
		if (section == null) {
			Debug.LogWarning ("FirstSectionReset(GenericCheckpointMasterScript.cs) - Section not found");
			return;
		}

		// Find resettable in section
		Transform resettable = section.Find ("Resettable");

		// Safery check
		if(resettable == null) {
			Debug.LogWarning ("FirstSectionReset(GenericCheckpointMasterScript.cs) - Resettable not found in " + section.name);
			return;
		}

		// Clone resettable
		GameObject clone_o = GameObject.Instantiate(resettable.gameObject);
		clone_o.transform.parent = resettable.parent;
		clone_o.transform.localPosition = Vector3.zero;
		// The copy is disabled so its contents stay untouched while the live Resettable is played
		// through.
		clone_o.SetActive (false);
	}

	// First find the clone in the level that is a child of most immediate ancestor Resettable prefab
	// Dont look up ancestors above the immediate!
	// Then destroy all objects found with Tags PlayerBullet, EnemyBullet, Boss2Stuff and Explosion
	// Do all this to prepare for resetting by cloning or 1st time cloning
	// Destroy any existing Resettable objects in the level via search in parent ancestor above (Hopefully there is only 1 Resettable object at all times or else problems)
	// Then clone the clone and name it Resettable
	// In start or awake it is just 1 clone, so this works for the very 1st reset via the checkpoint
	public void ResetSection() 
	{
		/* Destroy Objects */

		// Find player bullets and enemy bullets
		GameObject[] player_bullets = GameObject.FindGameObjectsWithTag("PlayerBullet");
		GameObject[] enemy_bullets = GameObject.FindGameObjectsWithTag("EnemyBullet");
		GameObject[] boss2_objects = GameObject.FindGameObjectsWithTag("Boss2Stuff");
		GameObject[] explosions = GameObject.FindGameObjectsWithTag("Explosion");
		
		// Destroy them
		foreach (GameObject player_bullet in player_bullets)
		{
			Destroy(player_bullet);
		}
		
		// Destroy them
		foreach (GameObject enemy_bullet in enemy_bullets)
		{
			Destroy(enemy_bullet);
		}

		// Destroy them
		foreach (GameObject boss2_object in boss2_objects)
		{
			Destroy(boss2_object);
		}

		// Destroy them
		foreach (GameObject explosion in explosions)
		{
		   Destroy(explosion);
		}

		// Find parent
		Transform section = transform.parent;

		// Not sure why this would happen, but safety check either way
		if(section == null)
		{
			Debug.LogWarning("ResetSection(GenericCheckpointMasterScript.cs) - Checkpoint with no parent");
			return;
		}
			
		// Find any resettable objects in the level
		Transform resettable = section.Find("Resettable");
		
		// Should not happen either, but still
		if(resettable == null)
		{
			Debug.LogWarning("ResetSection(GenericCheckpointMasterScript.cs) - Resettable not found in " + section.name);
			return;
		}

		/* Instantiate clone */
		
		// Find resettable clone in the level
		Transform resettable_clone = section.Find("Resettable(Clone)");
		
		// Should not happen either, but still
		if(resettable_clone == null)
		{
			Debug.LogWarning("ResetSection(GenericCheckpointMasterScript.cs) - Resettable(Clone) not found in " + section.name);
			return;
		}
		
		// Clone the clone
		GameObject clone_o = Instantiate(resettable_clone.gameObject) as GameObject;
		
		// Make sure it has the right name in case of next respawn requirement
		clone_o.name = "Resettable";
		
		// Make it sibling of existing resettable in level
		clone_o.transform.parent = resettable_clone.parent;
		clone_o.transform.position = resettable_clone.position;
		
		// Make it active
		clone_o.SetActive(true);
		
		/* Delete old objects */
		
		// Destroy existing resettable in level
		Destroy(resettable.gameObject);
	}
}
