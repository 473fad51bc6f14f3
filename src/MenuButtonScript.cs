/*
 * Menu entry driven from outside: Activate and Deactivate recolor its TextMesh, Update slides the
 * text depth toward 0 or dist, and Action runs the handler named by actionFn.
 */
using UnityEngine;

public class MenuButtonScript : MonoBehaviour
{
	public bool YesNoButton = false;

	bool activated = false;

	public string actionFn;
	
	TextMesh textRender;
	public float dist = 1;

	/// <summary>
	/// textRender is fetched in Awake so MenuScript's Start finds it set.
	/// </summary>
	public void Activate()
	{
		textRender.color = Color.blue;
		activated = true;
	}

	public void Deactivate()
	{
		if (textRender != null)
		{
		textRender.color = Color.white;
		activated = false;
		}
	}

	void Awake () 
	{	
		textRender = gameObject.GetComponent<TextMesh>();
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Each frame closes 20% of the remaining gap, so offsetZ approaches its target
		// geometrically: from 0 toward dist 1 it goes 0.2, 0.36, 0.488.
		if (activated)
		{
			if (textRender.offsetZ > 0.0f)
			{
				textRender.offsetZ -= Mathf.Abs(textRender.offsetZ) * 0.2f;
			}
			else{
				textRender.offsetZ = 0.0f;
			}
		}
		else
		{
			if (textRender.offsetZ < dist)
			{
				textRender.offsetZ += Mathf.Abs(dist - textRender.offsetZ) * 0.2f;
			}
			else{
				textRender.offsetZ = dist;
			}
		}

		
	}

	public void Action()
	{
		// SendMessage calls the method named actionFn on every script of this GameObject,
		// including the private handlers below.
		SendMessage(actionFn,this);
	}

	/// <summary>
	/// Level handlers load a scene and clear saved checkpoints; the others only switch the shared
	/// MenuScript.menuState.
	/// </summary>
	void StartGame()
	{
		Application.LoadLevel ("Level1");
		CheckpointManagerScript.ClearCheckpoints ();
	}
	void Level2Game()
	{
		Application.LoadLevel ("Level2");
		CheckpointManagerScript.ClearCheckpoints ();
	}
	void LevelSelect()
	{
		MenuScript.menuState = MenuScript.MainMenuStates.LevelSelect;
		Debug.Log("Entered level select");
	}
	void ShowBadges()
	{
		MenuScript.menuState = MenuScript.MainMenuStates.Badges;
	}
	void ShowCredits()
	{
		MenuScript.menuState = MenuScript.MainMenuStates.Credits;
	}
	void ShowHowToPlay()
	{
		MenuScript.menuState = MenuScript.MainMenuStates.HowToPlay;
	}
	void ExitGame()
	{
		MenuScript.menuState = MenuScript.MainMenuStates.YesNoMenu;
	}

	void YesExitGame()
	{
		Application.Quit();
	}

	void NoExitGame()
	{
		MenuScript.menuState = MenuScript.MainMenuStates.MainMenu;
	}
}
