using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Drives the main menu as a state machine: each frame the current state glides the camera toward
/// its section's pose and reads menu input.
/// </summary>
public class MenuScript : MonoBehaviour
{
	public int selected;
	public int levelselected;
	public int yesOrNoOption;
	public List<MenuButtonScript> options;
	public List<MenuButtonScript> levels;
	public MenuButtonScript yesOption;
	public MenuButtonScript noOption;
	public float vAxis;
	private bool alreadyMoved;
	public Camera cam;
	/// <summary>
	/// Static, so it survives scene reloads; the stats folder check and the stats load run
	/// once per application run, not on every return to the menu.
	/// </summary>
	private static bool firstTimeHere = true;

	public Vector3 MenuPos;
	public Vector3 MenuRot;

	public Vector3 CreditsPos;
	public Vector3 CreditsRot;

	public Vector3 HowToPlayPos;
	public Vector3 HowToPlayRot;

	public Vector3 LevelSelectPos;
	public Vector3 LevelSelectRot;

	public Vector3 BadgesPos;
	public Vector3 BadgesRot;

	public enum MainMenuStates
	{
		MainMenu,
		Badges,
		Credits,
		HowToPlay,
		LevelSelect,
		YesNoMenu
	}
	
	/// <summary>
	/// Static so button actions on other objects can switch sections without a reference to this
	/// component.
	/// </summary>
	public static MainMenuStates menuState;

	void Start()
	{
		// Returning from a level may leave the game paused or frozen, so pause flags and time
		// scale are reset before any menu input is read.
		PauseControllerScript.paused = false;
		PauseControllerScript.stop = false;
		Time.timeScale = 1;
		
		selected = 0;
		levelselected = 0;
		menuState = MainMenuStates.MainMenu;
		
		for (int i=0; i<options.Count; i++)
		{
			// Do stuff to make every option unselected
			options[i].Deactivate();
		}
		
		// Requires options and levels to be non-empty; index 0 would throw otherwise.
		options[selected].Activate();

		for (int i=0; i<levels.Count; i++)
		{
			// Do stuff to make every option unselected
			levels[i].Deactivate();
		}
		
		levels[levelselected].Activate();

		// The menu pose is taken from where the camera sits in the scene, so the inspector values
		// for MenuPos and MenuRot are overwritten.
		MenuPos = cam.transform.position;
		MenuRot = cam.transform.eulerAngles;

		if (firstTimeHere) 
		{
			GameStats.CheckAppDataFolder();
			GameStats.LoadLevelStats();
			firstTimeHere = false; 
		}
	}

	void Update()
	{
		switch(menuState)
		{
		case MainMenuStates.MainMenu:
			MainMenuUpdate();
			break;
			
		case MainMenuStates.Badges:
			BadgesUpdate();
			break;

		case MainMenuStates.Credits:
			CreditsUpdate();
			break;
			
		case MainMenuStates.HowToPlay:
			HowToPlayUpdate();
			break;
			
		case MainMenuStates.LevelSelect:
			LevelSelectUpdate();
			break;
			
		case MainMenuStates.YesNoMenu:
			YesNoMenuUpdate();
			break;
		}
	}

	void MainMenuUpdate()
	{
		yesOption.gameObject.SetActive(false);
		noOption.gameObject.SetActive(false);
		
		// Moves 5% of the remaining gap each frame, so the approach slows and is frame-rate
		// dependent; from 10 units away the first step covers 0.5.
		if (cam.transform.position != MenuPos)
		{
			Vector3 DiffPoint = MenuPos - cam.transform.position;
			cam.transform.position += DiffPoint*(0.05f);

		}

		// Euler angles are subtracted component-wise without wrapping, so a target of 350 from 10
		// turns the long way round.
		if (cam.transform.eulerAngles != MenuRot)
		{
			Vector3 DiffPoint = MenuRot - cam.transform.eulerAngles;
			cam.transform.eulerAngles += DiffPoint*(0.05f);
		}
		
		// Update selected option here by pressing arrow keys - not too fast
		vAxis = Input.GetAxis("MenuUpDown");
		// The 0.9 threshold plus alreadyMoved means one step per push; the stick must return near
		// centre before the next step.
		if(vAxis < -0.9f)
		{
			if(!alreadyMoved)
			{
				// Move selected option up, wrapping to the bottom past the top
				selected--;
				if(selected < 0)
				{
					selected = options.Count - 1;
				}
				alreadyMoved = true;
			}
		}
		else if (vAxis > 0.9f)
		{
			if(!alreadyMoved)
			{
				// Move selected option down
				// Selected is modded in case it exceeds the number of options to handle looping
				selected = (selected + 1) % options.Count;
				alreadyMoved = true;
			}
		}
		else
		{
			alreadyMoved = false;
		}
		
		// Maintain our main option list
		for (int i=0; i<options.Count; i++)
		{
			// Do stuff to make every option unselected
			options[i].Deactivate();
		}
		
		options[selected].Activate();
		
		// On enter, perform the action of the selected option
		if (Input.GetButtonDown("MenuSelect"))
		{
			options[selected].Action();
			// Index 1 is assumed to be the entry that opens level select, so the stats panel is
			// filled for the first level before it is shown.
			if (selected == 1)
			{
				UpdateLevelStats(0);
			}
		}
		// Resetting here makes the yes/no prompt open on "no" and level select open on the first
		// level.
		yesOrNoOption = 0;
		levelselected = 0;
	}

	void YesNoMenuUpdate()
	{
		yesOption.gameObject.SetActive(true);
		noOption.gameObject.SetActive(true);
		
		if (cam.transform.position != MenuPos)
		{
			Vector3 DiffPoint = MenuPos - cam.transform.position;
			cam.transform.position += DiffPoint*(0.05f);
		}
		
		if (cam.transform.eulerAngles != MenuRot)
		{
			Vector3 DiffPoint = MenuRot - cam.transform.eulerAngles;
			cam.transform.eulerAngles += DiffPoint*(0.05f);
		}
		
		// Update selected option here by pressing arrow keys - not too fast
		vAxis = Input.GetAxis("MenuUpDown");
		if(vAxis < -0.9f)
		{
			if(!alreadyMoved)
			{
				// Move selected option up, wrapping to the bottom past the top
				yesOrNoOption--;
				if(yesOrNoOption < 0)
				{
					// Only two choices, so wrapping below 0 lands on 1.
					yesOrNoOption = 1;
				}
				alreadyMoved = true;
			}
		}
		else if (vAxis > 0.9f)
		{
			if(!alreadyMoved)
			{
				// Move selected option down
				// Selected is modded in case it exceeds the number of options to handle looping
				yesOrNoOption = (yesOrNoOption + 1) % 2;
				alreadyMoved = true;
			}
		}
		else
		{
			alreadyMoved = false;
		}
		
		// 0 highlights "no", 1 highlights "yes".
		if (yesOrNoOption == 0)
		{
			noOption.Activate();
			yesOption.Deactivate();
		}
		else if (yesOrNoOption == 1)
		{
			yesOption.Activate();
			noOption.Deactivate();
		}
		
		// On enter, perform the action of the selected option
		if (Input.GetButtonDown("MenuSelect"))
		{
			if (yesOrNoOption == 0)
			{
				noOption.Action();
			}
			else if (yesOrNoOption == 1)
			{
				yesOption.Action();
			}
		}
		
		if (Input.GetButtonDown("MenuDeselect"))
		{
			menuState = MainMenuStates.MainMenu;
		}
	}
	
	void CreditsUpdate()
	{
		if (cam.transform.position != CreditsPos)
		{
			Vector3 DiffPoint = CreditsPos - cam.transform.position;
			cam.transform.position += DiffPoint*(0.05f);
			
		}
		
		if (cam.transform.eulerAngles != CreditsRot)
		{
			Vector3 DiffPoint = CreditsRot - cam.transform.eulerAngles;
			cam.transform.eulerAngles += DiffPoint*(0.05f);
		}
		
		if (Input.GetButtonDown("MenuDeselect"))
		{
			menuState = MainMenuStates.MainMenu;
		}
	}
	
	void HowToPlayUpdate()
	{
		if (cam.transform.position != HowToPlayPos)
		{
			Vector3 DiffPoint = HowToPlayPos - cam.transform.position;
			cam.transform.position += DiffPoint*(0.05f);
			
		}
		
		if (cam.transform.eulerAngles != HowToPlayRot)
		{
			Vector3 DiffPoint = HowToPlayRot - cam.transform.eulerAngles;
			cam.transform.eulerAngles += DiffPoint*(0.05f);
		}
		
		if (Input.GetButtonDown("MenuDeselect"))
		{
			menuState = MainMenuStates.MainMenu;
		}
	}
	
	void LevelSelectUpdate()
	{
		yesOption.gameObject.SetActive(false);
		noOption.gameObject.SetActive(false);
		
		if (cam.transform.position != LevelSelectPos)
		{
			Vector3 DiffPoint = LevelSelectPos - cam.transform.position;
			cam.transform.position += DiffPoint*(0.05f);
			
		}
		
		if (cam.transform.eulerAngles != LevelSelectRot)
		{
			Vector3 DiffPoint = LevelSelectRot - cam.transform.eulerAngles;
			cam.transform.eulerAngles += DiffPoint*(0.05f);
		}
		
		// Update selected option here by pressing arrow keys - not too fast
		
		bool selectionChanged = false;
		
		vAxis = Input.GetAxis("MenuUpDown");
		if(vAxis < -0.9f)
		{
			if(!alreadyMoved)
			{
				// Move selected option up, wrapping to the bottom past the top
				levelselected--;
				if(levelselected < 0)
				{
					levelselected = levels.Count - 1;
				}
				selectionChanged = true;
				alreadyMoved = true;
			}
		}
		else if (vAxis > 0.9f)
		{
			if(!alreadyMoved)
			{
				// Move selected option down
				// Selected is modded in case it exceeds the number of options to handle looping
				levelselected = (levelselected + 1) % levels.Count;
				selectionChanged = true;
				alreadyMoved = true;
			}
		}
		else
		{
			alreadyMoved = false;
		}
		
		// Maintain our main option list
		for (int i=0; i<levels.Count; i++)
		{
			// Do stuff to make every option unselected
			levels[i].Deactivate();
		}
		
		levels[levelselected].Activate();

		// Stats are refreshed only on a change, since UpdateLevelStats does seven scene-wide
		// Finds.
		if (selectionChanged)
		{
			UpdateLevelStats(levelselected);
		}
		
		// On enter, perform the action of the selected option
		if (Input.GetButtonDown("MenuSelect"))
		{
			levels[levelselected].Action();
		}
		
		if (Input.GetButtonDown("MenuDeselect"))
		{
			menuState = MainMenuStates.MainMenu;
		}
		// Keeps the yes/no prompt defaulting to "no" if it is opened from here.
		yesOrNoOption = 0;
	}

	/// <summary>
	/// Fills the stats text meshes for a level; each named object must exist with a TextMesh or
	/// this throws.
	/// </summary>
	private void UpdateLevelStats(int level_index)
	{
		// grab the textMeshes in the scene, and set their texts.
		GameObject player1Adj = GameObject.Find("Player1Adj");
		GameObject player2Adj = GameObject.Find("Player2Adj");
		GameObject accuracy1 = GameObject.Find("Accuracy1");
		GameObject accuracy2 = GameObject.Find("Accuracy2");
		GameObject deaths1 = GameObject.Find("Deaths1");
		GameObject deaths2 = GameObject.Find("Deaths2");
		GameObject time = GameObject.Find("TimeCount");
		
		// Grab appropriate LevelStats
		LevelStats stats = new LevelStats();
		// Only indices 0 and 1 map to saved levels; any other index logs an error and shows a
		// blank LevelStats.
		switch (level_index)
		{
		case 0:
			stats = GameStats.GetLevelStatsOfLevel("Level1");
			break;
		case 1:
			stats = GameStats.GetLevelStatsOfLevel("Level2");
			break;
		default:
			Debug.LogError("Stats not assigned");
			break;
		}

		TextMesh T1 = player1Adj.GetComponent<TextMesh> ();
		TextMesh T2 = player2Adj.GetComponent<TextMesh> ();
		TextMesh T3 = accuracy1.GetComponent<TextMesh> ();
		TextMesh T4 = accuracy2.GetComponent<TextMesh> ();
		TextMesh T5 = deaths1.GetComponent<TextMesh> ();
		TextMesh T6 = deaths2.GetComponent<TextMesh> ();
		TextMesh T7 = time.GetComponent<TextMesh> ();

		// Expects two entries per array, one per player.
		T1.text = stats.adjectives[0];
		T2.text = stats.adjectives[1];
		// Accuracy is stored as a fraction; 0.756 shows as "76%".
		T3.text = Mathf.Round(stats.accuracy[0]*100).ToString() + "%";
		T4.text = Mathf.Round(stats.accuracy[1]*100).ToString() + "%";
		T5.text = stats.deaths[0].ToString ();
		T6.text = stats.deaths[1].ToString ();

		// Seconds are split into three two-digit fields; 3725 s gives 62 then 1, 2 and 5, shown
		// "01 : 02 : 05".
		int totalSeconds = Mathf.RoundToInt(stats.time);
		int minutes = totalSeconds / 60;
		int hours = minutes / 60;
		minutes -= 60 * hours;
		int seconds = totalSeconds % 60;
		T7.text = (hours > 0 ? (hours > 9 ? hours.ToString () : "0" + hours.ToString ()) : "00")
					+ (minutes > 0 ? " : " + (minutes > 9 ? minutes.ToString () : "0" + minutes.ToString ()) : " : 00")
					+ (seconds > 0 ? " : " + (seconds > 9 ? seconds.ToString () : "0" + seconds.ToString ()) : " : 00");
	}
	
	void BadgesUpdate()
	{
		if (cam.transform.position != BadgesPos)
		{
			Vector3 DiffPoint = BadgesPos - cam.transform.position;
			cam.transform.position += DiffPoint*(0.05f);
			
		}
		
		if (cam.transform.eulerAngles != BadgesRot)
		{
			Vector3 DiffPoint = BadgesRot - cam.transform.eulerAngles;
			cam.transform.eulerAngles += DiffPoint*(0.05f);
		}
		
		if (Input.GetButtonDown("MenuDeselect"))
		{
			menuState = MainMenuStates.MainMenu;
		}
	}
}
