using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Runs the pause options and the two confirmation prompts; state is static so the buttons can
/// switch it.
/// </summary>
public class PauseMenuControllerScript : MonoBehaviour {
	public List<PauseButtonScript> options;
	public static int selected = 0;
	public float vAxis;
	private bool alreadyMoved;

	public int yesOrNoRestartOption;
	public int yesOrNoExitOption;
	public PauseButtonScript yesRestartOption;
	public PauseButtonScript noRestartOption;
	public PauseButtonScript yesExitOption;
	public PauseButtonScript noExitOption;
	
	public enum PauseMenuStates
	{
		PauseMenu,
		YesNoRestartMenu,
		YesNoExitMenu
	}
	
	public static PauseMenuStates menuState;
	
	// Use this for initialization
	void Start () 
	{
		Initialize();
	}

	private void Initialize()
	{
		menuState = PauseMenuStates.PauseMenu;
		selected = 0;
		for (int i=0; i<options.Count; i++)
		{
			// Do stuff to make every option unselected
			options[i].InitDeactivate();
		}
		
		// InitActivate sets the highlighted size at once instead of letting it grow.
		options[selected].InitActivate();
	}
	
	// Update is called once per frame
	void Update () 
	{
		switch(menuState)
		{
		case PauseMenuStates.PauseMenu:
			UpdateMenuLogic();
			break;
		case PauseMenuStates.YesNoRestartMenu:
			YesNoRestartMenuUpdate();
			break;
		case PauseMenuStates.YesNoExitMenu:
			YesNoExitMenuUpdate();
			break;
		}
	}
	
	void UpdateMenuLogic()
	{
		yesRestartOption.gameObject.SetActive(false);
		noRestartOption.gameObject.SetActive(false);
		yesExitOption.gameObject.SetActive(false);
		noExitOption.gameObject.SetActive(false);
		
		// Update selected option here by pressing arrow keys - not too fast
		vAxis = Input.GetAxis("MenuUpDown");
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
		
		// Needs at least one option; an empty list throws here.
		options[selected].Activate();
		
		
		// On enter, perform the action of the selected option
		if (Input.GetButtonDown("MenuSelect"))
		{
			options[selected].Action();
		}
		
		// Backing out of the main pause list resumes; PauseControllerScript notices the flag
		// change and hides the menu.
		if (Input.GetButtonDown("MenuDeselect"))
		{
			PauseControllerScript.paused = false;
		    Time.timeScale = 1;
		    Input.ResetInputAxes();
		}
	}

	void YesNoRestartMenuUpdate()
	{
		yesRestartOption.gameObject.SetActive(true);
		noRestartOption.gameObject.SetActive(true);
		yesExitOption.gameObject.SetActive(false);
		noExitOption.gameObject.SetActive(false);
		
		// Update selected option here by pressing arrow keys - not too fast
		vAxis = Input.GetAxis("MenuUpDown");
		if(vAxis < -0.9f)
		{
			if(!alreadyMoved)
			{
				// Move selected option up, wrapping to the bottom past the top
				yesOrNoRestartOption--;
				if(yesOrNoRestartOption < 0)
				{
					// Only two choices, so wrapping below 0 lands on 1.
					yesOrNoRestartOption = 1;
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
				yesOrNoRestartOption = (yesOrNoRestartOption + 1) % 2;
				alreadyMoved = true;
			}
		}
		else
		{
			alreadyMoved = false;
		}
		
		// 0 highlights "no", 1 highlights "yes".
		if (yesOrNoRestartOption == 0)
		{
			noRestartOption.Activate();
			yesRestartOption.Deactivate();
		}
		else if (yesOrNoRestartOption == 1)
		{
			yesRestartOption.Activate();
			noRestartOption.Deactivate();
		}
		
		// On enter, perform the action of the selected option
		if (Input.GetButtonDown("MenuSelect"))
		{
			if (yesOrNoRestartOption == 0)
			{
				noRestartOption.Action();
			}
			else if (yesOrNoRestartOption == 1)
			{
				yesRestartOption.Action();
			}
		}
		
		// Backing out of a prompt returns to the pause list without resuming.
		if (Input.GetButtonDown("MenuDeselect"))
		{
			menuState = PauseMenuStates.PauseMenu;
		}
	}
	
	void YesNoExitMenuUpdate()
	{
		yesRestartOption.gameObject.SetActive(false);
		noRestartOption.gameObject.SetActive(false);
		yesExitOption.gameObject.SetActive(true);
		noExitOption.gameObject.SetActive(true);
		
		// Update selected option here by pressing arrow keys - not too fast
		vAxis = Input.GetAxis("MenuUpDown");
		if(vAxis < -0.9f)
		{
			if(!alreadyMoved)
			{
				// Move selected option up, wrapping to the bottom past the top
				yesOrNoExitOption--;
				if(yesOrNoExitOption < 0)
				{
					yesOrNoExitOption = 1;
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
				yesOrNoExitOption = (yesOrNoExitOption + 1) % 2;
				alreadyMoved = true;
			}
		}
		else
		{
			alreadyMoved = false;
		}
		
		if (yesOrNoExitOption == 0)
		{
			noExitOption.Activate();
			yesExitOption.Deactivate();
		}
		else if (yesOrNoExitOption == 1)
		{
			yesExitOption.Activate();
			noExitOption.Deactivate();
		}
		
		// On enter, perform the action of the selected option
		if (Input.GetButtonDown("MenuSelect"))
		{
			if (yesOrNoExitOption == 0)
			{
				noExitOption.Action();
			}
			else if (yesOrNoExitOption == 1)
			{
				yesExitOption.Action();
			}
		}
		
		if (Input.GetButtonDown("MenuDeselect"))
		{
			menuState = PauseMenuStates.PauseMenu;
		}
	}
}
