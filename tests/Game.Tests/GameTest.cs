using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// Base of the tests: a fresh engine and PlayerPrefs file for each test, the Player's scenes, and
/// the Player's own commands to drive them.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly string Dir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        Directory.CreateDirectory(Dir);
        Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", Path.Combine(Dir, "PlayerPrefs.json"));
        Environment.SetEnvironmentVariable("PLAYGAMES_FILE", Path.Combine(Dir, "PlayGames.json"));
        Environment.SetEnvironmentVariable("UNITY_CACHE_DIR", Path.Combine(Dir, "Cache"));
        Environment.SetEnvironmentVariable("SETTINGS_URL", null);
        Host.Reset();
    }

    /// <summary>Starts the Player: its scenes, the first scene, one second of frames.</summary>
    protected void Start()
    {
        Host.Reset();
        Scenes.Register();
        Host.LoadFirstScene();
        Host.Run(1f);
    }

    protected void Do(string command)
    {
        Assert.True(Program.Command(command), command);
    }

    protected string Look()
    {
        return Program.Look();
    }

    /// <summary>What the engine's log printed while action ran.</summary>
    protected static string Logged(Action action)
    {
        var log = new StringWriter();
        TextWriter old = Console.Out;
        Console.SetOut(log);
        try { action(); } finally { Console.SetOut(old); }
        return log.ToString();
    }

    public void Dispose()
    {
        Host.Reset();
        try { Directory.Delete(Dir, true); } catch (IOException) { }
    }
}
