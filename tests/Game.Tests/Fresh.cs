using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Reflection.Emit;
using UnityEngine;

/// <summary>
/// Shared set-up: each test starts from a fresh profile (an empty persistent-data folder and a reset engine).
/// </summary>
public static class Fresh
{
    /// <summary>
    /// Open generic definitions are left out: their static fields cannot be set nor their
    /// constructors run without type arguments.
    /// </summary>
    static readonly Type[] gameTypes = Array.FindAll(typeof(GameData).Assembly.GetTypes(), t => !t.ContainsGenericParameters);

    static Fresh()
    {
        // the runtime's own first run of the static constructors, on a scratch profile
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", NewFolder());
        foreach (var type in gameTypes) RuntimeHelpers.RunClassConstructor(type.TypeHandle);
    }

    static string NewFolder()
    {
        var dir = Path.Combine(Path.GetTempPath(), "word-escape-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        return dir;
    }

    /// <summary>A new empty persistentDataPath, Host.Reset() (PlayerPrefs re-read from it) and a new process.</summary>
    public static string Profile()
    {
        var dir = NewFolder();
        // Host.Reset comes after the path changes, so PlayerPrefs are re-read from the new empty
        // folder. NewProcess is last, so static state starts from those empty prefs.
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", dir);
        Host.Reset();
        AndroidPhone.Reset();
        NewProcess();
        return dir;
    }

    /// <summary>
    /// A new process on the current profile: the game's static state starts again, from defaults through its static
    /// constructors and field initialisers (a new event bus, no progress in memory, the launch counted, prefs read anew).
    /// </summary>
    public static void NewProcess()
    {
        foreach (var type in gameTypes)
        {
            foreach (var field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                // Constants and static readonly fields cannot be reset here, so they keep their
                // first values across "processes". Other fields go to zero or null.
                if (!field.IsLiteral && !field.IsInitOnly) field.SetValue(null, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
            }
            if (type.TypeInitializer == null) continue;
            // RunClassConstructor runs a type initializer only once. A dynamic method calling it
            // directly runs it again, and skipping visibility checks allows the private .cctor to
            // be called.
            var cctor = new DynamicMethod("cctor", null, Type.EmptyTypes, type.Module, true);   // reflection would not run it twice
            var il = cctor.GetILGenerator();
            il.Emit(OpCodes.Call, type.TypeInitializer);
            il.Emit(OpCodes.Ret);
            cctor.Invoke(null, null);
        }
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
        NewProcess();
        Platform();
        // The platform bridge is set up before GameData.Init, as SplashController.Start does.
        GameData.Init();
    }

    /// <summary>A new process loads "Splash" and runs frames until "Home" is shown (or the time runs out).</summary>
    public static void StartGame(float maxSeconds = 30f)
    {
        NewProcess();
        Host.Start("Splash");
        // Half-second frames. Reaching Home is not asserted here; callers check the scene.
        for (float t = 0; t < maxSeconds && Host.ActiveScene != "Home"; t += 0.5f)
        {
            Host.Step(0.5f);
        }
    }

    /// <summary>
    /// A fresh profile of a returning player (not the first launch) who passed the levels before this one and is on it;
    /// the phone's answers as given.
    /// </summary>
    public static void Returning(int level, params (string method, object value)[] phone)
    {
        Profile();
        // Answers are given after Profile, which resets the phone.
        foreach (var a in phone) AndroidPhone.Answer(a.method, a.value);
        PlayerPrefs.SetInt(UserStrategy.PREF_KEY_LAUNCH_COUNT, 1);
        PlayerPrefs.SetInt("max_passed_level", level - 1);
        PlayerPrefs.SetInt("current_level", level);
        // Written out so that a later re-read of prefs finds them.
        PlayerPrefs.Save();
    }

    /// <summary>From Home into the current level by the play button.</summary>
    public static void Play()
    {
        Xunit.Assert.True(Host.Click("playButton"));
        Host.Step(3f);
    }

    /// <summary>Whether that dialog is open on the screen.</summary>
    public static bool Shows(string dialog) { return Host.Screen().Contains("dialog: " + dialog + "\n"); }

    /// <summary>Taps the letter boxes of these letters, one after another.</summary>
    public static void Tap(string letters)
    {
        foreach (var letter in letters)
        {
            Xunit.Assert.True(Host.Click(letter.ToString()), "no letter " + letter + "\n" + Host.Screen());
            Host.Step(0.2f);
        }
    }

    /// <summary>The letters typed into the answer row, '_' where a cell is empty.</summary>
    public static string Typed()
    {
        // Inactive cells are included, so every cell of the row is counted.
        return string.Concat(GameObject.Find("containerTransform").GetComponentsInChildren<PreviewLetterCell>(true).Select(c => c.LetterInfo == null ? '_' : c.LetterInfo.Letter));
    }

    /// <summary>Runs frames until done() holds or the time runs out.</summary>
    public static bool Until(Func<bool> done, float seconds = 15f)
    {
        for (float t = 0; t < seconds && !done(); t += 0.1f) Host.Step(0.1f);
        // Checked once more after the loop, so a condition met on the last frame still counts;
        // false on timeout.
        return done();
    }

    /// <summary>The phone's messages for a rewarded video of that view watched to its end.</summary>
    public static void AdWatched(int viewId)
    {
        // Rewarded first, then closed.
        AndroidPhone.Send("AndroidAdBridge", "OnAdRewarded", viewId.ToString());
        AndroidPhone.Send("AndroidAdBridge", "OnAdClosed", viewId.ToString());
    }
}
