/*
 * Builds the end-of-level summary. Static Activate analyzes both players' checkpoint stats and
 * spawns GUIText rows for headings, each player and total time. It then records and saves the
 * level stats and sets the pause flag. The static flag it raises is picked up each frame by this
 * component's Update in the scene, which shows TransitionMenu and freezes time. Start clears the
 * flag so a freshly loaded scene begins without the menu.
 */
using UnityEngine;
using System;
using Zendato;

public class TransitionControllerScript : MonoBehaviour {
	/// <summary>
	/// Assigned in the inspector and enabled only from Update.
	/// </summary>
	public GameObject TransitionMenu;

	/// <summary>
	/// Static so the static Activate can signal the scene instance without a reference. Static
	/// values outlive scene loads, hence the reset in Start.
	/// </summary>
	private static bool ActivateLevelTransition = false;

	/// <summary>
	/// Places the column headings at viewport x 0.6 and 0.77, with height as the vertical viewport
	/// fraction.
	/// </summary>
	private static void DisplayMetaText(float height)
	{
		var myFont = Resources.Load<Font>("TechnoHideo");

		GameObject accuracytext_go = new GameObject("Accuracy");
		Instantiate(accuracytext_go);
		GUIText accuracytext_gt = accuracytext_go.AddComponent<GUIText>();
		accuracytext_gt.transform.position = new Vector3(0.6f,height,4.0f);
		accuracytext_gt.font = myFont;
		accuracytext_gt.font.material = myFont.material;
		accuracytext_gt.text = "Accuracy";
		accuracytext_gt.fontSize = 40;

		GameObject deathstext_go = new GameObject("Deaths");
		Instantiate(deathstext_go);
		GUIText deathstext_gt = deathstext_go.AddComponent<GUIText>();
		deathstext_gt.transform.position = new Vector3(0.77f,height,4.0f);
		deathstext_gt.font = myFont;
		deathstext_gt.font.material = myFont.material;
		deathstext_gt.text = "Deaths";
		deathstext_gt.fontSize = 40;
	}
	/// <summary>
	/// Builds one player's row at viewport x 0.1, 0.25, 0.64 and 0.8: name, random title, accuracy
	/// and total deaths. It returns the chosen title so it can be saved with the level stats.
	/// </summary>
	private static string DisplayPlayer(MetaDataAnalyzer player_adjs, MetaGameStats player_stats, string player_name, Color color , float height)
	{
		var myFont = Resources.Load<Font>("TechnoHideo");
		
		GameObject nametext_go = new GameObject(player_name + "Name");
		Instantiate(nametext_go);
		GUIText nametext_gt = nametext_go.AddComponent<GUIText>();
		nametext_gt.transform.position = new Vector3(0.1f,height,4.0f);
		nametext_gt.font = myFont;
		nametext_gt.font.material = myFont.material;
		nametext_gt.text = player_name;
		nametext_gt.fontSize = 40;
		nametext_gt.color = color;
		// Player title:
		string player_adj;
		// The float Range includes its maximum, so capping at 0.99 keeps the floored index below
		// Count. For example, with 3 titles and r = 0.98, floor(2.94) = 2. This relies on the list
		// being non-empty, which AnalyzeStats guarantees.
		float r = UnityEngine.Random.Range(0.0f,0.99f);
		int player_adjId = (int) Mathf.Floor(player_adjs.adjectives.Count * r);
		player_adj = player_adjs.adjectives[player_adjId];

		GameObject adjtext_go = new GameObject(player_name + "Adjective");
		Instantiate(adjtext_go);
		GUIText adjtext_gt = adjtext_go.AddComponent<GUIText>();
		adjtext_gt.transform.position = new Vector3(0.25f,height,4.0f);
		adjtext_gt.font = myFont;
		adjtext_gt.font.material = myFont.material;
		adjtext_gt.text = player_adj;
		adjtext_gt.fontSize = 40;
		adjtext_gt.color = color;

		// Player Accuracy:
		float accuracy;
		// For example, 3 hits and 1 miss give 75. With no shots fired, the percentage is set to 0
		// to avoid dividing by zero.
		uint totalBullets = player_stats.bullets_hit + player_stats.bullets_missed;
		if(totalBullets > 0)
		{
			accuracy = player_stats.bullets_hit * 100f / totalBullets;
		}
		else
		{
			accuracy = 0;	
		}

		GameObject acctext_go = new GameObject(player_name + "Accuracy");
		Instantiate(acctext_go);
		GUIText acctext_gt = acctext_go.AddComponent<GUIText>();
		acctext_gt.transform.position = new Vector3(0.64f,height,4.0f);
		acctext_gt.font = myFont;
		acctext_gt.font.material = myFont.material;
		// The value is rounded to a whole percent, so 66.67 shows as "67%".
		acctext_gt.text = Mathf.Round(accuracy) + "%";
		acctext_gt.fontSize = 40;
		acctext_gt.color = color;

		// Player deaths:
		GameObject deathtext_go = new GameObject(player_name + "Deaths");
		Instantiate(deathtext_go);
		GUIText deathtext_gt = deathtext_go.AddComponent<GUIText>();
		deathtext_gt.transform.position = new Vector3(0.8f,height,4.0f);
		deathtext_gt.font = myFont;
		deathtext_gt.font.material = myFont.material;
		// Total deaths are the sum of the three death counters.
		deathtext_gt.text = (player_stats.death_bullet+player_stats.death_enemy+player_stats.death_floor).ToString();
		deathtext_gt.fontSize = 40;
		deathtext_gt.color = color;

		return player_adj;
	}
	/// <summary>
	/// Analyzes both players first, then draws headings at height 0.7, player 1 at 0.6 and player 2
	/// at 0.4, then the time line. It finally passes both players' stats and shown titles to
	/// GameStats and saves.
	/// </summary>
	private static void DisplayStats()
	{

		var myFont = Resources.Load<Font>("TechnoHideo");
		
		MetaDataAnalyzer m_analyzer1 = new MetaDataAnalyzer();
		MetaGameStats m_stats1 = CheckpointManagerScript.GetPlayer1Stats();
		m_analyzer1.AnalyzeStats(m_stats1);
		
		MetaDataAnalyzer m_analyzer2 = new MetaDataAnalyzer();
		MetaGameStats m_stats2 = CheckpointManagerScript.GetPlayer2Stats();
		m_analyzer2.AnalyzeStats(m_stats2);
		
		DisplayMetaText(0.7f);
		
		string player1_adj = DisplayPlayer(m_analyzer1,m_stats1,"Player1",new Color(1.0f,0.6f,1.0f,1.0f),0.6f);
		string player2_adj = DisplayPlayer(m_analyzer2,m_stats2,"Player2",new Color(1.0f,1.0f,0.6f,1.0f),0.4f);
		


		// The displayed time comes from player 1's stats only, rounded to whole seconds.
		int total_secs = Mathf.RoundToInt(m_stats1.time_spent);

		LevelStats levelStats = GameStats.GetLevelStatsOfLevel(Application.loadedLevelName);
		// The new-record check reads the stored level time before UpdateLevelStats runs with the
		// new stats. It is a strict comparison, so equalling the stored time does not count.
		if(m_stats1.time_spent < levelStats.time)
		{
			GameObject goCongratulationsNewTimeRecord = Resources.Load<GameObject>("NewTimeRecord");
			Instantiate(goCongratulationsNewTimeRecord);			
		}


		// For example, 3725 s gives minutes 62 and hours 1, then minutes 2 and seconds 5, which
		// prints "01 : 02 : 05".
		int minutes = total_secs/60;
		int hours = minutes/60;
		minutes -= 60*hours;
		int seconds = total_secs%60;
		
		GameObject valuetext_go = new GameObject("TotalTime");
		Instantiate(valuetext_go);
		GUIText valuetext_gt = valuetext_go.AddComponent<GUIText>();
		valuetext_gt.transform.position = new Vector3(0.65f,0.9f,4.0f);
		valuetext_gt.font = myFont;
		valuetext_gt.font.material = myFont.material;
		// Each part is padded to two digits and zero prints as "00". Hours above 99 print all
		// their digits.
		valuetext_gt.text = "Time spent: " + (hours > 0 ? (hours>9 ? hours.ToString() : "0" + hours.ToString()) : "00") +  (minutes > 0 ? " : " + (minutes>9 ? minutes.ToString() : "0" + minutes.ToString()) : " : 00") + (seconds > 0 ? " : " + (seconds>9 ? seconds.ToString() : "0" + seconds.ToString()) : " : 00");
		valuetext_gt.fontSize = 40;

		GameStats.UpdateLevelStats(Application.loadedLevelName,m_stats1,player1_adj,m_stats2,player2_adj);

		GameStats.SaveLevelStats();
	}
	/// <summary>
	/// The flag is raised before the stats are built, so the menu appears on the next Update.
	/// </summary>
	public static void Activate()
	{
		ActivateLevelTransition = true;
		DisplayStats();
		PauseControllerScript.stop = true;
	}
	void Start(){
		ActivateLevelTransition = false;
	}
	/// <summary>
	/// Runs while the flag is set, reapplying the menu and zero time scale each frame. Update
	/// itself keeps running when time is frozen.
	/// </summary>
	void Update () {
		if (ActivateLevelTransition) {
			TransitionMenu.SetActive(true);
			Time.timeScale = 0.0f;
		}
	}

}
