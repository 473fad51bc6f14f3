/*
 * Toggles pause on the PauseButton press by zeroing Time.timeScale, showing the pause menu and
 * resetting its selection; paused is static, so it also reacts when other scripts change it or
 * when a scene starts while it is set.
 */
using UnityEngine;

public class PauseControllerScript : MonoBehaviour {
	public static bool paused=false;
	public static bool stop;
	private bool waspaused;
	
	public GameObject PauseMenu;
	
	void Start(){
		if (paused == true)
		{
			Time.timeScale=0.0f;
			PauseMenu.SetActive(true);
			PauseMenuControllerScript.selected = 0;
			PauseMenuControllerScript.menuState = PauseMenuControllerScript.PauseMenuStates.PauseMenu;
			stop = true;
		}
		else
		{
			Time.timeScale=1.0f;
			PauseMenu.SetActive(false);
			stop = false;
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(Input.GetButtonDown("PauseButton"))
		{
			paused = !paused;
			
			if(paused == true)
			{
				Time.timeScale=0.0f;
				PauseMenu.SetActive(true);
				PauseMenuControllerScript.selected = 0;
				PauseMenuControllerScript.menuState = PauseMenuControllerScript.PauseMenuStates.PauseMenu;
				stop = true;
			}
			else
			{
				Time.timeScale=1.0f;
				PauseMenu.SetActive(false);
				stop = false;

			}
			
		}
		
		// Catches paused being changed elsewhere, such as by resuming from the pause menu, which
		// the button branch above never sees.
		if(paused != waspaused){	
			if(paused == true)
			{
				Time.timeScale=0.0f;
				PauseMenu.SetActive(true);
				PauseMenuControllerScript.selected = 0;
				PauseMenuControllerScript.menuState = PauseMenuControllerScript.PauseMenuStates.PauseMenu;
				stop = true;
			}
			else
			{
				Time.timeScale=1.0f;
				PauseMenu.SetActive(false);
				stop = false;
			}
		}
		waspaused=paused;
		
		// Runs every frame, paused or not.
		MetagameMessenger.RegisterEvent("update_time_spent", "time_spent");
	}
}
