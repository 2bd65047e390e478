using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts from a fresh stand-in and fails if a script logged an error.</summary>
public abstract class GameTest : IDisposable
{
    protected GameTest()
    {
        Engine.Reset();
        Engine.echo = false;
        UnityEngine.Random.InitState(1);
        GlobalVariables.level = 0;
        GlobalVariables.graphicsSetting = GraphicsSetting.Pretty;
        GameScenes.Register();
    }

    public void Dispose() => Assert.True(Engine.Errors.Count == 0, string.Join("\n", Engine.Errors));

    /// <summary>The menu, then level 1 as MenuButtons.Resume loads it, with speech bubbles off.</summary>
    protected static void StartLevel()
    {
        PlayerPrefs.SetInt("SpeechBubblesOn", 0);
        SceneManager.LoadScene("MenuScene");
        Engine.Frames(2);
        UnityEngine.Object.FindObjectOfType<MenuButtons>().Resume();
        Engine.Frames(2);
    }

    /// <summary>Runs frames until the next game tick has happened.</summary>
    protected static void Tick(int count = 1)
    {
        for (int i = 0; i < count; i++)
        {
            float last = GlobalVariables.instance.TimeToNextFrame();
            for (int f = 0; f < 50; f++)
            {
                Engine.Frame();
                float t = GlobalVariables.instance.TimeToNextFrame();
                if (t > last) break;
                last = t;
            }
        }
    }

    /// <summary>One letter a tick (L, R, U, D, or '.'), through Input's axes as a keyboard gives them.</summary>
    protected static void Walk(string moves)
    {
        foreach (char m in moves)
        {
            Input.SetAxis("Horizontal", m == 'L' ? -1 : m == 'R' ? 1 : 0);
            Input.SetAxis("Vertical", m == 'D' ? -1 : m == 'U' ? 1 : 0);
            Tick();
        }
        Input.SetAxis("Horizontal", 0);
        Input.SetAxis("Vertical", 0);
    }

    protected static Vector2 Cell(Component c) => Cell(c.gameObject);
    protected static Vector2 Cell(GameObject g) => new Vector2(Mathf.Round(g.transform.position.x), Mathf.Round(g.transform.position.y));
    protected static GameObject Find(string name) => GameObject.Find(name);
    protected static T Field<T>(object target, string name) => (T)Engine.Get(target, name);
}
