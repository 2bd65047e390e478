using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The start: does Unity's part with the stand-in. Runs the splash, the menu, Resume and level 1, plays the
/// moves given (one letter a game tick: L, R, U, D, or '.' to wait) through Input's axes, and prints what the
/// game did.
/// </summary>
public static class Program
{
    const string WinningMoves = "UUUUUUUU";

    public static int Main(string[] args)
    {
        string moves = args.Length > 0 ? args[0].ToUpperInvariant() : WinningMoves;
        Engine.echo = false;
        UnityEngine.Random.InitState(7);
        GameScenes.Register();

        SceneManager.LoadScene(0);
        int shownErrors = 0, deaths = 0;
        Action frame = () =>
        {
            int before = SceneManager.GetActiveScene().buildIndex;
            Engine.Frame();
            Scene now = SceneManager.GetActiveScene();
            if (now.buildIndex != before) Console.WriteLine("scene loaded: " + now.buildIndex + " " + now.name);
            for (; shownErrors < Engine.Errors.Count; shownErrors++) Console.WriteLine("error logged: " + Engine.Errors[shownErrors]);
            PlayerController player = PlayerController.instance;
            if (player && player.deathCount != deaths)
            {
                deaths = player.deathCount;
                Console.WriteLine("respawned at " + Cell(player) + ", deaths: " + deaths);
            }
        };

        RunUntil(frame, () => SceneManager.GetActiveScene().name == "MenuScene", 5f);
        frame();
        Console.WriteLine("menu: Resume");
        UnityEngine.Object.FindObjectOfType<MenuButtons>().Resume();
        RunUntil(frame, () => SceneManager.GetActiveScene().buildIndex == GameScenes.FirstLevel, 1f);
        Console.WriteLine("level label: " + GameObject.Find("LevelText").GetComponent<Text>().text);
        RunUntil(frame, () => false, 2f);

        foreach (char move in moves)
        {
            Input.SetAxis("Horizontal", move == 'L' ? -1 : move == 'R' ? 1 : 0);
            Input.SetAxis("Vertical", move == 'D' ? -1 : move == 'U' ? 1 : 0);
            float last = GlobalVariables.instance.TimeToNextFrame();
            RunUntil(frame, () => { float t = GlobalVariables.instance.TimeToNextFrame(); bool ticked = t > last; last = t; return ticked; }, 1f);
            Console.WriteLine("tick " + move + ": player at " + Cell(PlayerController.instance) + (PlayerController.instance.GetComponent<SpriteRenderer>().enabled ? "" : " (dead)"));
        }
        Input.SetAxis("Horizontal", 0);
        Input.SetAxis("Vertical", 0);

        GameObject score = UnityEngine.Object.FindObjectOfType<UIEffects>().ScoreMenu;
        RunUntil(frame, () => score.activeInHierarchy, 5f);
        frame();
        if (!score.activeInHierarchy)
        {
            Console.WriteLine("the level did not end");
            return 1;
        }
        Text medal = (Text)Engine.Get(score.GetComponent<LevelEndScoreMenu>(), "MedalText");
        Text deathsText = (Text)Engine.Get(score.GetComponent<LevelEndScoreMenu>(), "DeathsText");
        Console.WriteLine("score menu: \"" + medal.text + "\", " + deathsText.text);
        Console.WriteLine("Medals1 saved: " + PlayerPrefs.GetInt("Medals1"));
        return Engine.Errors.Count == 0 ? 0 : 1;
    }

    /// <summary>The position as it is, so that a move that ends between cells shows.</summary>
    static string Cell(Component c) => FormattableString.Invariant($"({c.transform.position.x:0.##}, {c.transform.position.y:0.##})");

    static void RunUntil(Action frame, Func<bool> done, float seconds)
    {
        for (float t = 0; t < seconds && !done(); t += Engine.fixedDeltaTime) frame();
    }
}
