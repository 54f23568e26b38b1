using System;
using System.IO;
using System.Reflection;
using Play;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;

/// <summary>Starts the engine stand-in on a fresh data folder, and forgets the game's static state as a new run would.</summary>
static class Host
{
    const BindingFlags Hidden = BindingFlags.NonPublic | BindingFlags.Static;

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

    /// <summary>examples/Play on level 1, its inventory stocked.</summary>
    public static Player Level()
    {
        Player player = Play();
        player.Run("click level 1");
        player.Run("wait 1");
        return player;
    }

    /// <summary>examples/Play started again on the same data folder, as a new run.</summary>
    public static Player Again()
    {
        Restart();
        return Player.Start(Application.persistentDataPath);
    }

    /// <summary>A new run on the same data folder: the engine, the game's static state and the outside services start over.</summary>
    public static void Restart()
    {
        EngineHost.Reset(Application.persistentDataPath);
        typeof(PlayerDatas).GetField("instance", Hidden).SetValue(null, null);
        foreach (string e in new[] { "levelSuccessEvent", "levelLoadEvent" })
            typeof(EventManager).GetField(e, Hidden).SetValue(null, null);
        typeof(PauseManager).GetField("sceneLoadedTrigger", Hidden).SetValue(null, false);
        typeof(FireableDestructible).GetField("fireEffectPool", Hidden).SetValue(null, null);
        typeof(Magma).GetField("splashPool", Hidden).SetValue(null, null);
        typeof(IAPManager).GetField("m_StoreController", Hidden).SetValue(null, null);
        UnityPurchasing.Reset();
        Advertisement.Reset();
        RemoteSettings.Reset();
        AudioSource.played.Clear();
        EngineHost.IsDebugBuild = false;
        EngineHost.Platform = RuntimePlatform.LinuxPlayer;
        EngineHost.Reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
    }
}
