using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Shared set-up: each test starts from a fresh profile (an empty persistent-data folder and a reset engine).
/// </summary>
public static class Fresh
{
    /// <summary>A new empty persistentDataPath, then Host.Reset() (PlayerPrefs re-read from it).</summary>
    public static string Profile()
    {
        var dir = Path.Combine(Path.GetTempPath(), "word-escape-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", dir);
        Host.Reset();
        Reg.EventDispatcher = new AppEventDispatcher("Reg");   // a new process: no listeners left by earlier tests
        return dir;
    }

    /// <summary>What SplashController.Start does before the data is loaded: a new platform bridge.</summary>
    public static void Platform()
    {
        Reg.PlatformAPI = new AndroidAPI();
        Reg.PlatformAPI.Initialize();
    }

    /// <summary>A new launch of the game on the current profile, up to its first use of the level data.</summary>
    public static void Launch()
    {
        Host.Reset();
        Platform();
        GameData.LevelProgressInfo = null;   // a new process holds no progress in memory
        GameData.Init();
    }

    /// <summary>Loads "Splash" and runs frames until "Home" is shown (or the time runs out).</summary>
    public static void StartGame(float maxSeconds = 30f)
    {
        Host.Start("Splash");
        for (float t = 0; t < maxSeconds && Host.ActiveScene != "Home"; t += 0.5f)
        {
            Host.Step(0.5f);
        }
    }
}
