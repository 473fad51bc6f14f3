// The example: a console program that does the engine's part, and no more, for the game's first
// two scenes (Logo and MainMenu) through the engine stand-in's Host API. It reads the player's menu
// input from standard input, one word a line: up, down, select or back.
using System;
using System.Linq;
using UnityEngine;

static class Program
{
    /// <summary>
    /// The main menu's options in this order. Report reads the highlighted one as
    /// options[menu.selected], so an entry's index here is the index the menu selects.
    /// </summary>
    static readonly string[] Actions = { "StartGame", "LevelSelect", "ShowBadges", "ShowCredits", "ShowHowToPlay", "ExitGame" };
    /// <summary>
    /// Names of the stats text objects that MainMenu creates. Report finds each one by name and
    /// prints them all together once any has text.
    /// </summary>
    static readonly string[] StatsTexts = { "Player1Adj", "Player2Adj", "Accuracy1", "Accuracy2", "Deaths1", "Deaths2", "TimeCount" };
    static MenuScript menu;
    /// <summary>
    /// The last value printed under each label, so Show writes a line only when something changed.
    /// </summary>
    static string shownScene, shownState, shownHighlight, shownStats;

    static void Main()
    {
        Host.Reset();
        Host.RegisterLevel("Logo", Logo);
        Host.RegisterLevel("MainMenu", MainMenu);
        // Loading runs the registered Logo loader. Frames then run with no input until the loaded
        // level is no longer Logo, so input is read only from the next scene on.
        Host.LoadLevel("Logo");
        Report();
        while (Application.loadedLevelName == "Logo") Step();

        string line;
        // Reading stops at the end of input or once Ended holds. Blank lines are skipped without a
        // message.
        while (!Ended() && (line = Console.ReadLine()) != null)
        {
            string word = line.Trim();
            // Each word becomes a press held for one frame and then released, so an axis or button
            // never stays set into the next word.
            if (word == "up") Press(() => Host.SetAxis("MenuUpDown", -1f), () => Host.SetAxis("MenuUpDown", 0f));
            else if (word == "down") Press(() => Host.SetAxis("MenuUpDown", 1f), () => Host.SetAxis("MenuUpDown", 0f));
            else if (word == "select") Press(() => Host.SetButton("MenuSelect", true), () => Host.SetButton("MenuSelect", false));
            else if (word == "back") Press(() => Host.SetButton("MenuDeselect", true), () => Host.SetButton("MenuDeselect", false));
            else if (word.Length > 0) Console.WriteLine("unknown input: " + word + " (up, down, select or back)");
        }
    }

    static void Logo()
    {
        GameObject logo = new GameObject("Logo");
        // The logo sprite starts fully transparent (alpha 0).
        logo.AddComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
        logo.AddComponent<LogoScript>().nextLevel = "MainMenu";
    }

    static void MainMenu()
    {
        GameObject camera = new GameObject("Camera");
        // The camera and the four screen positions all sit at z -10, and each screen lies 40 units
        // from the origin along one axis.
        camera.transform.position = new Vector3(0, 0, -10);
        menu = new GameObject("Menu").AddComponent<MenuScript>();
        menu.cam = camera.AddComponent<Camera>();
        menu.LevelSelectPos = new Vector3(40, 0, -10);
        menu.CreditsPos = new Vector3(-40, 0, -10);
        menu.HowToPlayPos = new Vector3(0, 40, -10);
        menu.BadgesPos = new Vector3(0, -40, -10);
        // Each option object carries its action name three times: as its object name, its label
        // text and its actionFn.
        menu.options = Actions.Select(Option).ToList();
        menu.levels = new[] { "StartGame", "Level2Game" }.Select(Option).ToList();
        menu.yesOption = Option("YesExitGame");
        menu.noOption = Option("NoExitGame");
        // The stats texts start empty, so no level stats are printed until some script fills one.
        foreach (string name in StatsTexts) new GameObject(name).AddComponent<TextMesh>();
    }

    static MenuButtonScript Option(string action)
    {
        GameObject option = new GameObject(action);
        option.AddComponent<TextMesh>().text = action;
        MenuButtonScript button = option.AddComponent<MenuButtonScript>();
        button.actionFn = action;
        return button;
    }

    // The input is held for one frame, then half a second of frames runs.
    static void Press(Action press, Action release)
    {
        press();
        Step();
        release();
        // Thirty frames of 1/60 s make the half second. The loop stops early once the example has
        // ended.
        for (int i = 0; i < 30 && !Ended(); i++) Step();
    }

    static void Step()
    {
        Host.Frame(1f / 60f);
        Report();
    }

    static bool Ended()
    {
        // Main registers loaders only for Logo and MainMenu, so loading any other level counts as
        // the end.
        return Host.QuitRequested || (Application.loadedLevelName != "Logo" && Application.loadedLevelName != "MainMenu");
    }

    static void Show(ref string shown, string now, string label)
    {
        // A null value is stored but not printed, so a value that comes back after a null is
        // printed again.
        if (now == shown) return;
        shown = now;
        if (now != null) Console.WriteLine(label + now);
    }

    static void Report()
    {
        string scene = Application.loadedLevelName;
        Show(ref shownScene, Ended() && !Host.QuitRequested ? scene + " loaded (no scene here, the example ends)" : scene, "scene: ");
        if (Host.QuitRequested) Show(ref shownState, "quit", "game: ");
        // The rest reads the menu object built by MainMenu, so it runs only while that scene is
        // loaded.
        if (scene != "MainMenu" || Ended()) return;
        Show(ref shownState, MenuScript.menuState.ToString(), "menu: ");
        string highlight;
        switch (MenuScript.menuState)
        {
            case MenuScript.MainMenuStates.MainMenu: highlight = menu.options[menu.selected].actionFn; break;
            case MenuScript.MainMenuStates.LevelSelect: highlight = menu.levels[menu.levelselected].actionFn; break;
            // A yesOrNoOption of 1 is shown as the Yes option, and any other value as No.
            case MenuScript.MainMenuStates.YesNoMenu: highlight = menu.yesOrNoOption == 1 ? "YesExitGame" : "NoExitGame"; break;
            // Other menu states have no highlighted option. Null clears the remembered highlight
            // without printing anything.
            default: highlight = null; break;
        }
        Show(ref shownHighlight, highlight, "highlight: ");
        string[] texts = StatsTexts.Select(n => GameObject.Find(n).GetComponent<TextMesh>().text).ToArray();
        if (texts.Any(t => t.Length > 0))
            Show(ref shownStats, string.Join(", ", StatsTexts.Select((n, i) => n + " " + texts[i])), "level stats: ");
    }
}
