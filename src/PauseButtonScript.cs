/*
 * A pause-menu entry: while selected its text is blue and its font eases up to maxSize, otherwise
 * white and easing down to minSize. Action runs the method named in actionFn, such as resuming,
 * restarting or opening a yes/no confirmation.
 */
using UnityEngine;

public class PauseButtonScript : MonoBehaviour {
	private bool activated;
	public int minSize=50;
	public int maxSize=70;
	public string actionFn;
	
	private GUIText textRender;
	
	// Use this for initialization
	public void InitActivate(){
		textRender.color = Color.blue;
		textRender.fontSize = maxSize;
		activated=true;
	}
	public void InitDeactivate(){
		textRender.color = Color.white;
		textRender.fontSize = minSize;
		activated=false;
	}
	
	public void Activate(){
		textRender.color = Color.blue;
		activated=true;
	}
	
	public void Deactivate(){
		textRender.color = Color.white;
		activated=false;
	}
	
	void Awake(){
		activated=false;
		textRender = gameObject.GetComponent<GUIText>();
	}
	
	// Update is called once per frame
	void Update () {
		if(activated==false){
			if(textRender.fontSize>minSize){
				// A fifth of the gap, rounded up, so the last steps of 1 reach the limit.
				textRender.fontSize-=Mathf.CeilToInt(Mathf.Abs(minSize-textRender.fontSize)/5f);
			}
			else{
				textRender.fontSize=minSize;
			}
		}
		else{
			if(textRender.fontSize<maxSize){
				// From 50 toward 70 the steps are 4, 4, 3, 2, 2, then 1 each frame, so the size
				// reaches 70 without overshoot.
				textRender.fontSize+=Mathf.CeilToInt(Mathf.Abs(maxSize-textRender.fontSize)/5f);
			}
			else{
				textRender.fontSize=maxSize;
			}
		}
	}
	
	public void Action(){
		SendMessage(actionFn, this);
	}
	
	void ResumeGame()
    {
        PauseControllerScript.paused = false;
        Time.timeScale = 1;
        // Clears input axes so the press that resumed play is not also read by gameplay.
        Input.ResetInputAxes();
    }
	void RestartCheckpoint()
    {
		CheckpointManagerScript.RestartToLastCheckpoint();

        PauseControllerScript.paused = false;
        Time.timeScale = 1;

    }
	void RestartLevel(){
		// Only opens the restart confirmation; YesRestartGame does the reload.
		PauseMenuControllerScript.menuState = PauseMenuControllerScript.PauseMenuStates.YesNoRestartMenu;
	}
	
	void YesRestartGame(){
		// The following lines still run this frame; clearing the static paused flag matters
		// because PauseControllerScript.Start pauses again if it is still true.
		Application.LoadLevel(Application.loadedLevel);
		
		PauseControllerScript.paused = false;
		Time.timeScale = 1;
		PauseMenuControllerScript.selected = 0;
		PauseMenuControllerScript.menuState = PauseMenuControllerScript.PauseMenuStates.PauseMenu;
		CheckpointManagerScript.ClearCheckpoints();
	}
	
	void NoRestartGame()
	{
		PauseMenuControllerScript.menuState = PauseMenuControllerScript.PauseMenuStates.PauseMenu;
	}
	
	void GoToMainMenu(){
		PauseMenuControllerScript.menuState = PauseMenuControllerScript.PauseMenuStates.YesNoExitMenu;
	}
	
	void YesExitGame(){
		
		Application.LoadLevel("MainMenu");
			
		PauseControllerScript.paused = false;
		Time.timeScale = 1;
		PauseMenuControllerScript.selected = 0;
		PauseMenuControllerScript.menuState = PauseMenuControllerScript.PauseMenuStates.PauseMenu;

	}

	void NoExitGame()
	{
		PauseMenuControllerScript.menuState = PauseMenuControllerScript.PauseMenuStates.PauseMenu;
	}
}
