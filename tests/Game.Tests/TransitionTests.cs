/*
 * Checks the end-of-level screen, its menu and the title rules. EndOfLevel loads a registered
 * Level1 with a checkpoint and a hidden transition menu, fills Player1's stats and starts the
 * transition. The screen then shows each player's title, accuracy, deaths and the total time, and
 * it saves the time as the level record only when it beats the old one. Menu input wraps across
 * three options, and going back to the main menu asks first. Titles checks the analyzer alone.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class TransitionTests : SceneTest
{
    GameObject transitionMenu;
    TransitionMenuControllerScript controller;

    /// <summary>
    /// Each option is a GUIText named after its action, and that name is also its actionFn.
    /// </summary>
    static TransitionButtonScript Option(string action, Transform menu)
    {
        TransitionButtonScript option = Scene.Add<GUIText>(action, menu).gameObject.AddComponent<TransitionButtonScript>();
        option.actionFn = action;
        return option;
    }

    void Level()
    {
        checkpoint = Scene.Checkpoint("Start", Scene.Object("Section").transform, initial: true);
        transitionMenu = Scene.Object("TransitionMenu");
        controller = transitionMenu.AddComponent<TransitionMenuControllerScript>();
        // The options are, in order: next level, restart and main menu. The test expects the
        // selection to wrap between index 0 and index 2.
        controller.options = new[] { "NextLevel1", "RestartLevel", "GoToMainMenu" }.Select(a => Option(a, transitionMenu.transform)).ToList();
        controller.yesExitOption = Option("YesExitGame", transitionMenu.transform);
        controller.noExitOption = Option("NoExitGame", transitionMenu.transform);
        // The menu starts hidden, and the test expects it to show one frame after the transition
        // starts.
        transitionMenu.SetActive(false);
        Scene.Add<TransitionControllerScript>("Transition").TransitionMenu = transitionMenu;
    }

    void EndOfLevel(float time)
    {
        // Registers Level as the builder for "Level1" so that loading it builds the scene.
        Host.RegisterLevel("Level1", Level);
        Host.LoadLevel("Level1");
        Host.Frame();
        checkpoint.player_1_stats.time_spent = time;
        // 3 hits and 1 miss give the 75% accuracy expected, and 1 floor death plus 2 enemy deaths
        // give the 3 deaths expected.
        checkpoint.player_1_stats.bullets_hit = 3;
        checkpoint.player_1_stats.bullets_missed = 1;
        checkpoint.player_1_stats.jumps = 5;
        checkpoint.player_1_stats.death_floor = 1;
        checkpoint.player_1_stats.death_enemy = 2;
        TransitionControllerScript.Activate();
    }

    static string Text(string name) { return GameObject.Find(name).GetComponent<GUIText>().text; }

    [Fact]
    public void TheEndOfLevelShowsBothPlayersAndTheTimeAndStoresANewRecord()
    {
        GameStats.CheckAppDataFolder();
        EndOfLevel(3725.4f);
        Assert.Equal("Player1", Text("Player1Name"));
        Assert.Equal("Jumper", Text("Player1Adjective"));
        Assert.Equal("75%", Text("Player1Accuracy"));
        Assert.Equal("3", Text("Player1Deaths"));
        Assert.Equal("BOORING", Text("Player2Adjective"));
        Assert.Equal("0%", Text("Player2Accuracy"));
        // 3725.4 seconds is 1 hour, 2 minutes and 5.4 seconds. The fraction is dropped, so it
        // shows as 01 : 02 : 05.
        Assert.Equal("Time spent: 01 : 02 : 05", Text("TotalTime"));
        Assert.NotNull(GameObject.Find("NewTimeRecord(Clone)"));
        Assert.True(PauseControllerScript.stop);

        // Resets the in-memory record and loads it back, so these checks read what was written to
        // the stats file.
        GameStats.level1 = new LevelStats();
        GameStats.LoadLevelStats();
        Assert.Equal(3725.4f, GameStats.level1.time);
        Assert.Equal("Jumper", GameStats.level1.adjectives[0]);
        Assert.Equal(3u, GameStats.level1.deaths[0]);

        Host.Frame();
        Assert.True(transitionMenu.activeSelf);
        // Once the menu is up, the game is expected to be frozen with a time scale of 0.
        Assert.Equal(0f, Time.timeScale);
    }

    [Fact]
    public void ASlowerRunShowsNoRecordAndKeepsTheOldOne()
    {
        GameStats.CheckAppDataFolder();
        // The old 60-second record beats the 61-second run, so no record marker appears and the
        // old time stays.
        GameStats.level1.time = 60f;
        EndOfLevel(61f);
        Assert.Null(GameObject.Find("NewTimeRecord(Clone)"));
        Assert.Equal("Time spent: 00 : 01 : 01", Text("TotalTime"));
        Assert.Equal(60f, GameStats.level1.time);
    }

    [Fact]
    public void TheMenuGoesOnToTheNextLevelOrAsksBeforeTheMainMenu()
    {
        GameStats.CheckAppDataFolder();
        EndOfLevel(10f);
        Host.Frame();
        Host.Frame();
        Assert.Equal(Color.blue, controller.options[0].GetComponent<GUIText>().color);
        // Going left from the first option wraps to index 2, the main menu option.
        Scene.Push("MenuLeftRight", -1f);
        Assert.Equal(2, TransitionMenuControllerScript.selected);
        Scene.Press("MenuSelect");
        Assert.Equal(TransitionMenuControllerScript.TransitionMenuStates.YesNoExitMenu, TransitionMenuControllerScript.menuState);
        Assert.True(controller.yesExitOption.gameObject.activeSelf);
        Scene.Press("MenuDeselect");
        Assert.Equal(TransitionMenuControllerScript.TransitionMenuStates.TransitionMenu, TransitionMenuControllerScript.menuState);
        Assert.False(controller.yesExitOption.gameObject.activeSelf);

        // Going right from the last option wraps back to index 0, the next level option.
        Scene.Push("MenuLeftRight", 1f);
        Assert.Equal(0, TransitionMenuControllerScript.selected);
        Scene.Press("MenuSelect");
        // Choosing NextLevel1 loads Level2, unpauses the game and clears the last checkpoint.
        Assert.Equal("Level2", Application.loadedLevelName);
        Assert.False(PauseControllerScript.stop);
        Assert.Null(CheckpointManagerScript.GetLastCheckpointMasterScript());
    }

    static MetaDataAnalyzer Titles(MetaGameStats stats)
    {
        MetaDataAnalyzer analyzer = new MetaDataAnalyzer();
        analyzer.AnalyzeStats(stats);
        return analyzer;
    }

    [Fact]
    public void TitlesNeedAStatStrictlyAboveItsThresholdAndBooringStandsAlone()
    {
        MetaGameStats stats = new MetaGameStats();
        // With every stat at zero, the player gets BOORING and no other title.
        Assert.Equal(new[] { "BOORING" }, Titles(stats).adjectives);
        stats.death_floor = 1;
        stats.jumps = 1;
        stats.bullets_hit = 20;
        // A floor death, jumps and bullets hit each equal to 1, 1 and 20 earn no title, so each
        // needs a value above that.
        Assert.Equal(new[] { "BOORING" }, Titles(stats).adjectives);
        stats.death_floor = 2;
        stats.jumps = 2;
        stats.bullets_hit = 21;
        stats.wall_jumps = 2;
        // One step higher earns one title for each stat, listed in this order: floor deaths, hits,
        // jumps, then wall jumps.
        Assert.Equal(new[] { "Red Floor Hugger", "Master Sniper", "Jumper", "Spider-atom" }, Titles(stats).adjectives);
    }
}
