/*
 * Drives a two-level menu with a left/right axis: a row of options, and a yes/no exit confirmation
 * chosen by the static menuState. A push moves one step only, because alreadyMoved re-arms only
 * once the axis returns inside ±0.9. Selections wrap around at both ends.
 */
using UnityEngine;
using System.Collections.Generic;


public class TransitionMenuControllerScript : MonoBehaviour {

	public enum TransitionMenuStates{
		TransitionMenu, YesNoExitMenu
	}

	public List<TransitionButtonScript> options;
	/// <summary>
	/// Static, so it is shared by all instances; Initialize resets it to 0.
	/// </summary>
	public static int selected=0;
	public float hAxis;
	/// <summary>
	/// 0 selects the no option and 1 the yes option. It is not reset by Initialize.
	/// </summary>
	public int yesOrNoExitOption;
	public TransitionButtonScript yesExitOption;
	public TransitionButtonScript noExitOption;

	/// <summary>
	/// Latch that makes one held push count as a single move.
	/// </summary>
	private bool alreadyMoved;
	/// <summary>
	/// Static so it can be switched from outside this instance.
	/// </summary>
	public static TransitionMenuStates menuState;

	// Use this for initialization
	void Start () {
		Initialize();
	}

	private void Initialize(){
		// set first menu state
		menuState = TransitionMenuStates.TransitionMenu;
		selected = 0;

		for(int i=0;i<options.Count;i++){
			options[i].InitDeactivate();
		}
		// Indexing the first option requires options to be non-empty.
		options[selected].InitActivate();
	}

	// Update is called once per frame
	void Update () {
		switch (menuState) {
		case TransitionMenuStates.TransitionMenu:
			UpdateMenuLogic();
			break;
		case TransitionMenuStates.YesNoExitMenu:
			YesNoExitMenuUpdate();
			break;
			
		}
	}


	private void UpdateMenuLogic()
	{
		yesExitOption.gameObject.SetActive(false);
		noExitOption.gameObject.SetActive(false);

		hAxis = Input.GetAxis("MenuLeftRight");

		if(hAxis < -0.9f)
		{
			if(!alreadyMoved)
			{
				selected -- ;
				
				if(selected < 0)
				{
					// For example, with 3 options, moving left from 0 gives -1, which wraps to 2.
					// Moving right from 2 gives 3 % 3 = 0.
					selected = options.Count-1;
				}
				alreadyMoved = true;
			}
		}
		else if(hAxis > 0.9f)
		{
			if(!alreadyMoved)
			{
				selected = (selected+1) % options.Count;
				alreadyMoved = true;
			}
		}
		else
		{
			alreadyMoved = false;
		}
		
		// Each frame, all options are deactivated and then only the selected one is activated.
		for(int i=0;i<options.Count;i++){
			options[i].Deactivate();
		}
		options[selected].Activate();
		
		if(Input.GetButtonDown("MenuSelect"))
		{
			options[selected].Action();
		}

		if(Input.GetButtonDown("MenuDeselect"))
		{
			PauseControllerScript.paused = false;
			Time.timeScale = 1.0f;
			// Clearing the axes keeps the same press from carrying into gameplay once time
			// resumes.
			Input.ResetInputAxes();
		}
	}

	private void YesNoExitMenuUpdate()
	{
		yesExitOption.gameObject.SetActive(true);
		noExitOption.gameObject.SetActive(true);

		hAxis = Input.GetAxis("MenuLeftRight");
		
		if(hAxis < -0.9f)
		{
			if(!alreadyMoved)
			{
				// With only two choices, both directions simply toggle between 0 and 1.
				yesOrNoExitOption -- ;
				
				if(yesOrNoExitOption < 0)
				{
					yesOrNoExitOption = 1;
				}
				alreadyMoved = true;
			}
		}
		else if(hAxis > 0.9f)
		{
			if(!alreadyMoved)
			{
				yesOrNoExitOption = (yesOrNoExitOption+1) % 2;
				alreadyMoved = true;
			}
		}
		else
		{
			alreadyMoved = false;
		}

		if(yesOrNoExitOption == 0)
		{
			noExitOption.Activate();
			yesExitOption.Deactivate();
		}
		else if(yesOrNoExitOption == 1)
		{
			yesExitOption.Activate();
			noExitOption.Deactivate();
		}

		if(Input.GetButtonDown("MenuSelect")){
			if(yesOrNoExitOption == 0)
			{
				noExitOption.Action();
			}
			else if(yesOrNoExitOption == 1)
			{
				yesExitOption.Action();
			}
		}
		// Returns to the option row; UpdateMenuLogic hides the yes/no buttons on the next frame.
		if(Input.GetButtonDown("MenuDeselect")){
			menuState = TransitionMenuStates.TransitionMenu;
		}
	}
}
