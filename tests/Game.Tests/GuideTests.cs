using System;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

/// <summary>
/// Issue 10: the tutorial guides through the real scenes (Home prelude, level 1, bomb), then the step rules.
/// </summary>
public class GuideTests
{
    // a new process on the current profile: counts its launch as the game's static constructor does
    static void NewProcess(bool first = false)
    {
        RuntimeHelpers.RunClassConstructor(typeof(UserStrategy).TypeHandle);
        if (!first || PlayerPrefs.GetInt(UserStrategy.PREF_KEY_LAUNCH_COUNT, 0) == 0) UserStrategy.Launch();
        AndroidPhone.Reset();
        GameData.LevelProgressInfo = null;
    }

    // the first launch on a fresh profile: Splash, the opening story, Home
    static void FirstLaunchToHome()
    {
        Fresh.Profile();
        NewProcess(first: true);
        Host.Start("Splash");
        Host.Step(9f);
        for (int i = 0; i < 3 && Host.ActiveScene == "StoryBg"; i++)
        {
            Host.Click("Next");
            Host.Step(3f);
        }
        Assert.Equal("Home", Host.ActiveScene);
    }

    static bool Open(string dialog) { return Host.Screen().Contains("dialog: " + dialog + "\n"); }
    static int Step(string key) { return GuideManager.GetGuideRecord(key).StepId; }
    static bool Done(string key) { return Step(key) >= GuideManager.GetGroup(key).EndStepId; }
    // the letter the guide lifts above its mask (a Canvas on the "UIGuide" layer)
    static string Lit()
    {
        return string.Concat(GameObject.Find("centerPoint").GetComponentsInChildren<LetterBox>()
            .Where(b => b.GetComponent<Canvas>() != null && b.GetComponent<Canvas>().sortingLayerName == "UIGuide")
            .Select(b => b.LetterInfo.Letter));
    }
    static string Typed() { return string.Concat(GameObject.Find("containerTransform").GetComponentsInChildren<PreviewLetterCell>(true).Select(c => c.LetterInfo == null ? '_' : c.LetterInfo.Letter)); }

    // ---------- the jobs ----------

    [Fact]
    public void FirstLaunch_HomePreludeTalksThenPlay_Level1GuidesEachLetter_DoneForGood()
    {
        FirstLaunchToHome();
        var screen = Host.Screen();
        Assert.Contains("dialogText \"Life in the prison is so hard and boring, right?\"", screen);
        Assert.DoesNotContain("playButton", screen);
        Assert.True(Done("game_prelude"));
        Assert.True(Host.Click("continueButton"));
        Host.Step(2.5f);
        Assert.Contains("dialogText \"I must break out from here, would you give me a hand?\"", Host.Screen());
        Assert.True(Host.Click("continueButton"));
        Host.Step(2f);
        Assert.Contains("dialogText \"There will be a word puzzle everyday.\"", Host.Screen());
        Assert.True(Host.Click("continueButton"));
        Host.Step(2f);
        Assert.Contains("dialogText \"Finding the answer word will lead me out.\"", Host.Screen());
        Assert.DoesNotContain("continueButton", Host.Screen());

        Assert.True(Host.Click("playButton"));
        Host.Step(3f);
        Assert.Equal("Main", Host.ActiveScene);
        Host.Click("closeButton");   // the notification guide
        Host.Step(1f);
        Assert.True(Open("GuideTutorialDialog"));
        Assert.Contains("tipText \"Tap the answer.\"", Host.Screen());
        Assert.Equal("C", Lit());
        Assert.Equal(1, Step("guide_1"));

        Assert.True(Host.Click("A"));   // not the highlighted letter: refused
        Host.Step(0.5f);
        Assert.Equal("___", Typed());
        Assert.True(Host.Click("C"));
        Host.Step(0.5f);
        Assert.Equal("C__", Typed());
        Assert.Equal("A", Lit());
        Assert.Equal(2, Step("guide_1"));
        Assert.True(Host.Click("A"));
        Host.Step(0.5f);
        Assert.Equal("T", Lit());
        Assert.True(Host.Click("T"));
        Host.Step(3f);
        Assert.True(Done("guide_1"));
        Assert.False(Open("GuideTutorialDialog"));
        Assert.True(Open("LevelClearDialog"));

        // a new run on that profile: Home without the prelude, level 2 without a guide, level 1 stays done
        Host.Reset();
        NewProcess();
        Host.Start("Splash");
        Host.Step(4f);
        Assert.Equal("Home", Host.ActiveScene);
        Assert.True(Done("guide_1"));
        Assert.True(Done("game_prelude"));
        Assert.DoesNotContain("continueButton", Host.Screen());
        Assert.True(Host.Click("playButton"));
        Host.Step(3f);
        Assert.Contains("missionText \"2\"", Host.Screen());
        Assert.False(Open("GuideTutorialDialog"));
    }
}
