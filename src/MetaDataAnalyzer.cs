/*
 * Turns one player's counters into a list of titles. Each counter is compared with a fixed
 * threshold, and every counter strictly above its threshold adds one title. If nothing qualifies,
 * a fallback title is added, so after one call the list is never empty. The list is never cleared,
 * so entries pile up over repeated calls; the caller creates a fresh analyzer per player.
 */
using UnityEngine;
using System.Collections.Generic;

public class MetaDataAnalyzer {
	
	/// <summary>
	/// Thresholds are set in the constructor. The comparisons are strict, so a counter equal to its
	/// limit earns nothing.
	/// </summary>
	private uint max_DeathByFloor;
	private uint max_DeathByEnemy;
	private uint max_DeathByBullet;
	private uint max_GunStolen;
	private uint max_GunGiven;
	private uint max_BulletsHit;
	private uint max_BulletsMissed;
	private uint max_Jumps;
	private uint max_DoubleJumps;
	private uint max_WallJumps;
	
	/// <summary>
	/// TransitionControllerScript picks one entry at random from this list for display.
	/// </summary>
	public List<string> adjectives;

	public MetaDataAnalyzer(){
		adjectives = new List<string> ();

		// For example, 2 floor deaths exceed 1 and add the floor title, while exactly 20 bullet
		// deaths add nothing.
		max_DeathByFloor = 1;
		max_DeathByEnemy = 20;
		max_DeathByBullet = 20;
		max_GunStolen = 20;
		max_GunGiven = 20;
		max_BulletsHit = 20;
		max_BulletsMissed = 20;
		max_Jumps = 1;
		max_DoubleJumps = 20;
		max_WallJumps = 1;
	}

	public void AnalyzeStats(MetaGameStats stats){
		if (stats.death_bullet > max_DeathByBullet) 
		{
			adjectives.Add("Sitting duck");
		}
		if (stats.death_enemy > max_DeathByEnemy) {
			adjectives.Add("Enemy Hugger");		
		}
		if (stats.death_floor > max_DeathByFloor) {
			adjectives.Add("Red Floor Hugger");
		}
		
		if (stats.gun_given > max_GunGiven) {
			adjectives.Add("Pacifist");
		}
		
		if (stats.gun_stolen > max_GunStolen) {
			adjectives.Add("John Dillinger");
		}
		
		if (stats.bullets_hit > max_BulletsHit) {
			adjectives.Add("Master Sniper");
		}
		
		if (stats.bullets_missed > max_BulletsMissed) {
			adjectives.Add("Bullet waster");
		}
		
		if (stats.jumps > max_Jumps) {
			adjectives.Add("Jumper");
		}
		
		if (stats.double_jumps > max_DoubleJumps) {
			adjectives.Add("Double Jumper");
		}
		
		if (stats.wall_jumps > max_WallJumps) {
			adjectives.Add("Spider-atom");
		}
		
		// This checks the whole list, not just this call's additions, so a second call on the same
		// analyzer adds the fallback only if the list is still empty.
		if(adjectives.Count == 0){
			adjectives.Add("BOORING");
		}
	}
}
