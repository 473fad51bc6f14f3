/*
 * An entry of the transition menu, animated like the pause-menu entries: blue with font easing to
 * maxSize when selected, white easing to minSize otherwise. Action calls the method named in
 * actionFn, which moves to the next level or the main menu, restarts the level, or steps the
 * transition menu through its exit confirmation.
 */
using UnityEngine;

public class TransitionButtonScript : MonoBehaviour 
{
    private bool activated;
    public int minSize = 50;
    public int maxSize = 70;
    public string actionFn;
    private GUIText textRender;

    // Use this for initialization
    public void InitActivate()
    {
        textRender.color = Color.blue;
        textRender.fontSize = maxSize;
        activated = true;
    }
    public void InitDeactivate()
    {
        textRender.color = Color.white;
        textRender.fontSize = minSize;
        activated = false;
    }
    public void Activate()
    {
        textRender.color = Color.blue;
        activated = true;
    }
    public void Deactivate()
    {
        textRender.color = Color.white;
        activated = false;
    }

    void Awake()
    {
        activated = false;
        textRender = gameObject.GetComponent<GUIText>();
    }

    // Update is called once per frame
    void Update()
    {
        if (activated == false)
        {
            if (textRender.fontSize > minSize)
            {
                textRender.fontSize -= Mathf.CeilToInt(Mathf.Abs(minSize - textRender.fontSize) / 5f);
            }
            else
            {
                textRender.fontSize = minSize;
            }
        }
        else
        {
            if (textRender.fontSize < maxSize)
            {
                // The step is a fifth of the remaining gap rounded up, so it is at least 1 and
                // never passes maxSize.
                textRender.fontSize += Mathf.CeilToInt(Mathf.Abs(maxSize - textRender.fontSize) / 5f);
            }
            else
            {
                textRender.fontSize = maxSize;
            }
        }
    }

    public void Action()
    {
        SendMessage(actionFn, this);
    }

    void NextLevel1()
    {
        // The calls after the load still run in this frame, so pause flags, time scale and
        // checkpoints are reset before the new scene starts.
        Application.LoadLevel("Level2");

        PauseControllerScript.paused = false;
        PauseControllerScript.stop = false;
        Time.timeScale = 1;
		
		CheckpointManagerScript.ClearCheckpoints();
    }

    void NextLevel2()
    {
        // Mirrors NextLevel1 but leaves for the main menu rather than another level.
        Application.LoadLevel("MainMenu");

        PauseControllerScript.paused = false;
        PauseControllerScript.stop = false;
        Time.timeScale = 1;
		
		CheckpointManagerScript.ClearCheckpoints();
    }

    void RestartLevel()
    {
        Application.LoadLevel(Application.loadedLevel);

        PauseControllerScript.paused = false;
        PauseControllerScript.stop = false;
        Time.timeScale = 1;
        PauseMenuControllerScript.selected = 0;
        PauseMenuControllerScript.menuState = PauseMenuControllerScript.PauseMenuStates.PauseMenu;
		
		CheckpointManagerScript.ClearCheckpoints();
    }

    void GoToMainMenu()
    {
        // Also clears both pause flags, while the pause menu's GoToMainMenu only changes menu
        // state.
        TransitionMenuControllerScript.menuState = TransitionMenuControllerScript.TransitionMenuStates.YesNoExitMenu;

        PauseControllerScript.paused = false;
        PauseControllerScript.stop = false;
    }

    void YesExitGame()
    {

        // Time.timeScale is not touched here; MenuScript.Start sets it back to 1 when the main
        // menu loads.
        Application.LoadLevel("MainMenu");

        PauseControllerScript.paused = false;
        PauseControllerScript.stop = false;
    }

    void NoExitGame()
    {
        TransitionMenuControllerScript.menuState = TransitionMenuControllerScript.TransitionMenuStates.TransitionMenu;

        PauseControllerScript.stop = false;
    }
}
