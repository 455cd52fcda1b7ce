using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Starts the host program afresh for each test and checks that no script logged an error.</summary>
public abstract class GameTest : IDisposable
{
    protected static Game G { get { return Game.Singleton; } }

    protected GameTest()
    {
        PlayerPrefs.DeleteAll();
        G.IsGameOver = G.CurrHaveBox = false;
        G.ForceLevelSeed = 0;
        Host.Setup();
    }

    public void Dispose()
    {
        Assert.Equal(0, Engine.ErrorCount);
    }

    /// <summary>Host commands, one a line; none may fail.</summary>
    protected static void Run(string commands)
    {
        foreach (string line in commands.Split('\n'))
            Assert.Equal("", Host.Run(line));
    }

    protected static GameObject Find(string path)
    {
        return GameObject.Find(path);
    }

    /// <summary>Runs frames until the condition holds; false if it never did.</summary>
    protected static bool Until(Func<bool> condition, int maxFrames = 6000)
    {
        for (int i = 0; i < maxFrames && !condition(); i++)
            Engine.Frame();
        return condition();
    }

    /// <summary>From the title, a mode button loads scene 1 with its level.</summary>
    protected static void Play(string button = "Play")
    {
        Run("frames 3\nclick " + button + "\nframes 3");
    }

    protected static Player P1 { get { return Find("Player").GetComponent<Player>(); } }

    protected static Board[] Boards
    {
        get { return G.LevelObj.transform.Cast<Transform>().Select(t => t.GetComponent<Board>()).Where(b => b).ToArray(); }
    }

    protected static Board WaitForBoard(string name)
    {
        Board board = null;
        Assert.True(Until(() => (board = Boards.FirstOrDefault(b => b.name == name && b.transform.position.y > -10)) != null));
        return board;
    }

    /// <summary>The player's game over on the dead zone, then the score panel's button.</summary>
    protected static void EndRun()
    {
        Run("hit Player Top\nframes 2\nclick ScorePanel(Clone)/OK\nframes 2");
    }

    /// <summary>Past level 100 the level fades to the ending room.</summary>
    protected static void ToOver()
    {
        G.LevelObj.Level = 100;
        Assert.True(Until(() => Engine.SceneName == "over" && Find("ScreenFader(Clone)") == null));
    }
}
