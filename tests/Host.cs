using System;
using System.IO;
using System.Reflection;
using Play;
using UnityEngine;

/// <summary>Starts the engine stand-in on a fresh data folder, and forgets the game's static state as a new run would.</summary>
static class Host
{
    public static string Start()
    {
        string dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        EngineHost.LogToConsole = false;
        EngineHost.Reset(dir);
        Restart();
        return dir;
    }

    /// <summary>Starts examples/Play on a fresh data folder: the game as the program joins it, on the Menu.</summary>
    public static Player Play()
    {
        return Player.Start(Start());
    }

    /// <summary>A new run on the same data folder: the engine and the game's singletons start over.</summary>
    public static void Restart()
    {
        EngineHost.Reset(Application.persistentDataPath);
        typeof(PlayerDatas).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        foreach (string e in new[] { "levelSuccessEvent", "levelLoadEvent" })
            typeof(EventManager).GetField(e, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
    }
}
