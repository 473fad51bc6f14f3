/*
 * Tests for the logo screen and the main menu, driven by the fake menu axes. The highlighted
 * option is blue and the others white. Selecting moves between the menu states, and the camera
 * glides to the level select or credits position. The level select fills seven text meshes from
 * the saved records. Movement is one step per push, with wrap-around at both ends.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests : SceneTest
{
    /// <summary>
    /// Text meshes the level select fills: each player's adjective, accuracy and deaths, then the
    /// time.
    /// </summary>
    static readonly string[] Texts = { "Player1Adj", "Player2Adj", "Accuracy1", "Accuracy2", "Deaths1", "Deaths2", "TimeCount" };
    MenuScript menu;

    /// <summary>
    /// Makes a text button whose action name is the same as its object name.
    /// </summary>
    static MenuButtonScript Button(string action)
    {
        MenuButtonScript button = Scene.Object(action).AddComponent<TextMesh>().gameObject.AddComponent<MenuButtonScript>();
        button.actionFn = action;
        return button;
    }

    void MainMenu()
    {
        Host.Build(() =>
        {
            menu = Scene.Add<MenuScript>("Menu");
            menu.cam = Scene.Add<Camera>("Camera");
            menu.LevelSelectPos = new Vector3(40, 0, 0);
            menu.CreditsPos = new Vector3(-40, 0, 0);
            // Option order matters: index 3 is ShowCredits and index 5 is ExitGame, and the tests
            // reach them by those indices.
            menu.options = new[] { "StartGame", "LevelSelect", "ShowBadges", "ShowCredits", "ShowHowToPlay", "ExitGame" }.Select(Button).ToList();
            menu.levels = new[] { "StartGame", "Level2Game" }.Select(Button).ToList();
            menu.yesOption = Button("YesExitGame");
            menu.noOption = Button("NoExitGame");
            foreach (string text in Texts) Scene.Add<TextMesh>(text);
        });
        Host.Frame();
    }

    static string Text(string name) { return GameObject.Find(name).GetComponent<TextMesh>().text; }

    [Fact]
    public void TheLogoFadesInThenOutThenLoadsTheNextLevel()
    {
        SpriteRenderer sprite = null;
        // A level must be registered before the logo can load it by name.
        Host.RegisterLevel("MainMenu", () => { });
        Host.Build(() =>
        {
            sprite = Scene.Add<SpriteRenderer>("Logo");
            sprite.color = new Color(1, 1, 1, 0);
            LogoScript logo = sprite.gameObject.AddComponent<LogoScript>();
            logo.nextLevel = "MainMenu";
            logo.waitTime = 1f;
        });
        Host.Run(1f);
        // One second in, the logo is at half opacity and the cursor is hidden. At 1.6 s it is
        // fading out at 0.22, and nothing has loaded yet.
        Assert.Equal(0.5f, sprite.color.a, 2);
        Assert.False(Cursor.visible);
        Host.Run(0.6f);
        Assert.Equal(0.22f, sprite.color.a, 2);
        Assert.Equal("", Application.loadedLevelName);
        Host.Run(0.5f);
        Assert.Equal("MainMenu", Application.loadedLevelName);
    }

    [Fact]
    public void LevelSelectShowsTheSavedRecordWhileTheCameraGlidesThereAndBackOutReturns()
    {
        GameStats.CheckAppDataFolder();
        // 3725 s is 1 h, 2 min and 5 s, shown as 01 : 02 : 05. An accuracy of 0.756 is shown as
        // 76%.
        GameStats.level1.time = 3725f;
        GameStats.level1.adjectives[0] = "Jumper";
        GameStats.level1.accuracy[1] = 0.756f;
        GameStats.level1.deaths[0] = 3;
        GameStats.SaveLevelStats();
        // level1 is reset in memory, so the values shown must come from the saved file.
        GameStats.level1 = new LevelStats();

        MainMenu();
        Assert.Equal(Color.blue, menu.options[0].GetComponent<TextMesh>().color);
        // A positive push moves the selection down the list, from 0 to 1.
        Scene.Push("MenuUpDown", 1f);
        Assert.Equal(1, menu.selected);
        Assert.Equal(Color.white, menu.options[0].GetComponent<TextMesh>().color);
        Scene.Press("MenuSelect");
        Assert.Equal(MenuScript.MainMenuStates.LevelSelect, MenuScript.menuState);
        // Player 2's adjective was never set and shows BOORING; Player 1's accuracy and Player 2's
        // deaths show 0%.
        Assert.Equal(new[] { "Jumper", "BOORING", "0%", "76%", "3", "0", "01 : 02 : 05" }, Texts.Select(Text));
        Assert.True(menu.cam.transform.position.x > 0f);

        // Nothing was recorded for Level2 in this test, so its time shows zeros.
        Scene.Push("MenuUpDown", 1f);
        Assert.Equal(1, menu.levelselected);
        Assert.Equal("00 : 00 : 00", Text("TimeCount"));

        Scene.Press("MenuDeselect");
        Assert.Equal(MenuScript.MainMenuStates.MainMenu, MenuScript.menuState);
        Host.Run(3f);
        Assert.Equal(0f, menu.cam.transform.position.x, 2);
        // Reopening the level select starts again from the first level.
        Scene.Press("MenuSelect");
        Assert.Equal(Color.blue, menu.levels[0].GetComponent<TextMesh>().color);
        Assert.Equal(Color.white, menu.levels[1].GetComponent<TextMesh>().color);
    }

    [Fact]
    public void StartingALevelLoadsItAndClearsTheCheckpoints()
    {
        MainMenu();
        // A stale checkpoint is registered so the test can check that starting a level clears it.
        CheckpointManagerScript.RegisterTriggeredCheckpoint(Scene.Object("Old").AddComponent<GenericCheckpointMasterScript>().gameObject);
        Scene.Press("MenuSelect");
        Assert.Equal("Level1", Application.loadedLevelName);
        Assert.Null(CheckpointManagerScript.GetLastCheckpointMasterScript());

        MainMenu();
        // The second level button's action only takes effect on the next frame.
        menu.levels[1].Action();
        Host.Frame();
        Assert.Equal("Level2", Application.loadedLevelName);
    }

    [Fact]
    public void ExitAsksFirstNoReturnsAndYesQuits()
    {
        MainMenu();
        // From index 0, one step back wraps to 5, which is ExitGame.
        Scene.Push("MenuUpDown", -1f);
        Assert.Equal(5, menu.selected);
        Scene.Press("MenuSelect");
        Assert.Equal(MenuScript.MainMenuStates.YesNoMenu, MenuScript.menuState);
        Assert.True(menu.yesOption.gameObject.activeSelf);
        // The yes/no prompt starts on No, so selecting right away closes it without quitting. One
        // step back moves to index 1, which is Yes.
        Scene.Press("MenuSelect");
        Assert.Equal(MenuScript.MainMenuStates.MainMenu, MenuScript.menuState);
        Assert.False(Host.QuitRequested);
        Assert.False(menu.noOption.gameObject.activeSelf);

        Scene.Press("MenuSelect");
        Scene.Push("MenuUpDown", -1f);
        Assert.Equal(1, menu.yesOrNoOption);
        Scene.Press("MenuSelect");
        Assert.True(Host.QuitRequested);
    }

    [Fact]
    public void SelectionWrapsBothWaysOneStepPerPush()
    {
        MainMenu();
        // Holding the stick for 0.2 s still moves just one step.
        Host.SetAxis("MenuUpDown", -1f);
        Host.Run(0.2f);
        Assert.Equal(5, menu.selected);
        // Going straight from -1 to +1 without passing through rest does not count as a new push.
        Host.SetAxis("MenuUpDown", 1f);
        Host.Frame();
        Assert.Equal(5, menu.selected);
        Scene.Push("MenuUpDown", 0f);
        Scene.Push("MenuUpDown", 1f);
        Assert.Equal(0, menu.selected);

        menu.options[3].Action();
        Host.Frame();
        Assert.Equal(MenuScript.MainMenuStates.Credits, MenuScript.menuState);
        Host.Run(3f);
        // The credits state moves the camera to CreditsPos, at x -40.
        Assert.Equal(-40f, menu.cam.transform.position.x, 1);
        Scene.Press("MenuDeselect");
        Assert.Equal(MenuScript.MainMenuStates.MainMenu, MenuScript.menuState);
    }
}
