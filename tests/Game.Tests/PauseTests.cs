/*
 * Tests for the in-game pause menu. The level is registered and loaded through the host, so
 * restart and reload go through real level loading. Pressing the pause button freezes time and
 * shows the menu. The options then resume, restart at the checkpoint, restart the level or go to
 * the main menu, and the last two ask yes or no first. Back resumes from the option list but only
 * closes a prompt.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PauseTests : SceneTest
{
    GameObject pauseMenu, section;
    PauseMenuControllerScript controller;

    /// <summary>
    /// Makes a GUIText option under the pause menu whose action name is the same as its object
    /// name.
    /// </summary>
    static PauseButtonScript Option(string action, Transform menu)
    {
        PauseButtonScript option = Scene.Add<GUIText>(action, menu).gameObject.AddComponent<PauseButtonScript>();
        option.actionFn = action;
        return option;
    }

    /// <summary>
    /// Runs on every load of Level1, so after a reload the test's fields point to the new objects.
    /// </summary>
    void Level()
    {
        Scene.Add<CameraScript>("Camera");
        section = Scene.Object("Section");
        Scene.Object("Resettable", section.transform);
        // The section holds a Resettable child and the initial Start checkpoint, which is what a
        // checkpoint restart rebuilds.
        Scene.Checkpoint("Start", section.transform, initial: true);
        pauseMenu = Scene.Object("PauseMenu");
        controller = pauseMenu.AddComponent<PauseMenuControllerScript>();
        controller.options = new[] { "ResumeGame", "RestartCheckpoint", "RestartLevel", "GoToMainMenu" }.Select(a => Option(a, pauseMenu.transform)).ToList();
        controller.yesRestartOption = Option("YesRestartGame", pauseMenu.transform);
        controller.noRestartOption = Option("NoRestartGame", pauseMenu.transform);
        controller.yesExitOption = Option("YesExitGame", pauseMenu.transform);
        controller.noExitOption = Option("NoExitGame", pauseMenu.transform);
        Scene.Add<PauseControllerScript>("PauseController").PauseMenu = pauseMenu;
    }

    void Paused()
    {
        Host.RegisterLevel("Level1", Level);
        Host.LoadLevel("Level1");
        Host.Frame();
        Assert.False(pauseMenu.activeSelf);
        // Pausing sets the paused and stop flags, makes the menu visible, and stops time with a
        // timeScale of 0.
        Scene.Press("PauseButton");
        Assert.True(PauseControllerScript.paused);
        Assert.True(PauseControllerScript.stop);
        Assert.Equal(0f, Time.timeScale);
        Assert.True(pauseMenu.activeSelf);
    }

    static GUIText Text(PauseButtonScript option) { return option.GetComponent<GUIText>(); }

    [Fact]
    public void PauseShowsTheMenuAndRestartAtCheckpointRebuildsTheSectionAndResumes()
    {
        Paused();
        // The highlighted option is blue at font size 70; the others use size 50.
        Assert.Equal(Color.blue, Text(controller.options[0]).color);
        Assert.Equal(70, Text(controller.options[0]).fontSize);
        Assert.Equal(50, Text(controller.options[1]).fontSize);
        // The child is kept so the test can check that the restart destroys it rather than reusing
        // it.
        Transform before = section.transform.Find("Resettable");

        Scene.Push("MenuUpDown", 1f);
        Assert.Equal(1, PauseMenuControllerScript.selected);
        Assert.Equal(Color.blue, Text(controller.options[1]).color);
        Scene.Press("MenuSelect");
        Assert.False(before);
        Assert.True(section.transform.Find("Resettable").gameObject.activeSelf);
        Assert.False(PauseControllerScript.paused);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(pauseMenu.activeSelf);
    }

    [Fact]
    public void BackResumesFromTheListButOnlyLeavesAPrompt()
    {
        Paused();
        // Two steps back from 0 wrap through 3 to 2, which is RestartLevel.
        Scene.Push("MenuUpDown", -1f);
        Scene.Push("MenuUpDown", -1f);
        Assert.Equal(2, PauseMenuControllerScript.selected);
        Scene.Press("MenuSelect");
        Assert.Equal(PauseMenuControllerScript.PauseMenuStates.YesNoRestartMenu, PauseMenuControllerScript.menuState);
        Assert.True(controller.yesRestartOption.gameObject.activeSelf);
        // Only the restart prompt is shown; the exit prompt stays hidden.
        Assert.False(controller.yesExitOption.gameObject.activeSelf);

        Scene.Press("MenuDeselect");
        Assert.Equal(PauseMenuControllerScript.PauseMenuStates.PauseMenu, PauseMenuControllerScript.menuState);
        Assert.True(PauseControllerScript.paused);
        Assert.False(controller.yesRestartOption.gameObject.activeSelf);

        Scene.Press("MenuDeselect");
        Assert.False(PauseControllerScript.paused);
        Assert.False(pauseMenu.activeSelf);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void YesRestartsTheLevelAndYesToMainMenuLeavesIt()
    {
        Paused();
        // The controller from the first load; after the restart it must be destroyed.
        PauseControllerScript first = Object.FindObjectsOfType(typeof(PauseControllerScript)).Cast<PauseControllerScript>().Single();
        controller.options[2].Action();
        Host.Frame();
        // One step down moves the restart prompt to Yes.
        Scene.Push("MenuUpDown", 1f);
        Scene.Press("MenuSelect");
        Assert.Equal("Level1", Application.loadedLevelName);
        Assert.False(first);
        Assert.False(PauseControllerScript.paused);
        Assert.Equal(1f, Time.timeScale);
        // After the reload, the last checkpoint is the level's initial Start checkpoint.
        Assert.Equal("Start", CheckpointManagerScript.GetLastCheckpointMasterScript().name);

        Scene.Press("PauseButton");
        controller.options[3].Action();
        Host.Frame();
        Assert.True(controller.noExitOption.gameObject.activeSelf);
        // The exit prompt starts on No, so selecting goes back to the pause list.
        Scene.Press("MenuSelect");
        Assert.Equal(PauseMenuControllerScript.PauseMenuStates.PauseMenu, PauseMenuControllerScript.menuState);
        controller.options[3].Action();
        Host.Frame();
        Scene.Push("MenuUpDown", 1f);
        Scene.Press("MenuSelect");
        Assert.Equal("MainMenu", Application.loadedLevelName);
    }
}
