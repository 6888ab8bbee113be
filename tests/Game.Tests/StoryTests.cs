using System;
using UnityEngine;
using Xunit;
using static Fresh;

/// <summary>
/// Story levels through the real scenes: the object-unlocking level (5, Synopsis), the progress drama (7, Main)
/// and the escape (9, Synopsis), the lyric (10, after the escape), the prison/opendoor/burrow dramas (11, Main) and the
/// object upgrade (13, Synopsis), reached by giving the profile passed levels through the game's own prefs.
/// </summary>
public class StoryTests
{
    /// <summary>
    /// The profile gets passed levels through the game's prefs, so Play opens the given level.
    /// </summary>
    static void PlayFrom(int level, bool escaped = false)
    {
        Returning(level);
        if (escaped) PlayerPrefs.SetInt("pref_key_escaped", 1);
        // Prefs are saved before StartGame so the new run reads them.
        PlayerPrefs.Save();
        Fresh.StartGame();
        Play();
        Host.Click("closeButton");   // the notification guide, if it shows
        Host.Step(0.5f);
    }


    [Fact]
    public void ObjectLevelPlaysInSynopsisAndShowsTheObject()
    {
        PlayFrom(5);
        Assert.Equal("Synopsis", Host.ActiveScene);
        // The Rope appears only after this level is won.
        Assert.DoesNotContain("    Rope\n", Host.Screen());

        Tap("FISH");

        Assert.True(Until(() => Shows("LevelClearDialog")), Host.Screen());
        Assert.True(Host.Screen().Contains("    Rope\n"), Host.Screen());
    }

    [Fact]
    public void DramaLevelWinPlaysTheDramaToItsEndThenLevelClear()
    {
        PlayFrom(7);
        Assert.Equal("Main", Host.ActiveScene);

        Tap("HOUSE");

        Assert.True(Until(() => Shows("OutDoorAnimDialog")), Host.Screen());
        // Level clear must wait until the drama has ended.
        Assert.False(Shows("LevelClearDialog"), Host.Screen());
        Assert.True(Until(() => Shows("LevelClearDialog")), Host.Screen());
        Assert.False(Shows("OutDoorAnimDialog"));
    }

    [Fact]
    public void SkippingTheDramaShowsLevelClearAtOnce()
    {
        PlayFrom(7);
        Tap("HOUSE");
        Assert.True(Until(() => Shows("OutDoorAnimDialog")), Host.Screen());

        Assert.True(Host.Click("quickButton"));
        // One frame after skipping is enough for level clear to show.
        Host.Step(Host.FrameTime);

        Assert.True(Shows("LevelClearDialog"), Host.Screen());
    }

    [Fact]
    public void ChainedDramasPlayPrisonOpenDoorAndBurrowEachToItsEndThenLevelClear()
    {
        PlayFrom(11);
        Tap("ANET");   // PLANET, "PL" given by the hint

        // The Until calls run in this order, so each drama has to show before the next one is
        // looked for.
        foreach (var drama in new[] { "PrisonAnimDialog", "OpenDoorAnimDialog", "BurrowAnimDialog" })
        {
            Assert.True(Until(() => Shows(drama)), drama + "\n" + Host.Screen());
        }
        Assert.True(Until(() => Shows("LevelClearDialog")), Host.Screen());
        Assert.False(Shows("BurrowAnimDialog"));
    }

    [Fact]
    public void UpgradeLevelWithNoAdShowsLoadingAndNoThanksPlaysTheDramaThenLevelClear()
    {
        PlayFrom(13);
        Assert.Equal("Synopsis", Host.ActiveScene);
        Tap("DANGER");

        Assert.True(Until(() => Shows("ObjectUpgradeDialog")), Host.Screen());
        // No ad has loaded, so the watch button is off and the loading image shows.
        Assert.Contains("  watchAdButton [Button off]\n  loadingImg\n", Host.Screen());
        Assert.Contains("  objectImage (tool_2)\n", Host.Screen());
        Host.Click("watchAdButton");   // a tap on the disabled button does nothing
        Host.Step(0.5f);
        // The disabled button must never reach the phone's showAd.
        Assert.DoesNotContain(AndroidPhone.Calls, c => c.Contains(".showAd("));
        Assert.True(Host.Click("nothanksButton"));

        Assert.True(Until(() => Shows("LevelClearDialog")), Host.Screen());
        Assert.Contains("    Shovel\n      iconImage (tool_2)\n", Host.Screen());
    }

    [Fact]
    public void UpgradeVideoThroughThePhonesAnswersOpensUpgradeSucceededThenLevelClear()
    {
        PlayFrom(13);
        // Both answers are needed: one enables the watch button and the other lets the ad play.
        AndroidPhone.Answer("isAdLoaded", true);
        AndroidPhone.Answer("isAdLoadedWhenShow", true);
        Tap("DANGER");
        Assert.True(Until(() => Shows("ObjectUpgradeDialog")), Host.Screen());

        Assert.True(Host.Click("watchAdButton"));
        Host.Step(0.5f);
        Assert.Contains(AndroidPhone.Calls, c => c.EndsWith(".showAd(7)"));
        // The finished video is reported with the same id the dialog passed to showAd.
        AdWatched(7);

        Assert.True(Until(() => Shows("UpgradeSucceedDialog")), Host.Screen());
        Assert.True(Until(() => Shows("LevelClearDialog")), Host.Screen());
        Assert.False(Shows("UpgradeSucceedDialog"));
        Assert.Contains("    Shovel\n", Host.Screen());
    }

    [Fact]
    public void TenthLevelAfterTheEscapeShowsTheLyricThenLevelClear()
    {
        // The lyric plays only when the escaped flag is set.
        PlayFrom(10, escaped: true);
        Assert.Equal("Main", Host.ActiveScene);
        Tap("ORANGE");

        Assert.True(Until(() => Shows("LyricDialog")), Host.Screen());
        Assert.False(Shows("LevelClearDialog"));
        Assert.True(Until(() => Shows("LevelClearDialog")), Host.Screen());
        Assert.False(Shows("LyricDialog"));
    }

    [Fact]
    public void EscapeLevelEndsInEscapeSuccessAndLaterLaunchesShowTheEscapedHome()
    {
        PlayFrom(9);
        Assert.Equal("Synopsis", Host.ActiveScene);
        Assert.DoesNotContain("Shovel", Host.Screen());   // it unlocks at level 13

        Tap("GARDEN");

        Assert.True(Until(() => Shows("EscapeSuccessDialog")), Host.Screen());
        Assert.True(GameData.IsEscaped);
        // Quitting and resetting the host makes a relaunch, which checks that the escape was
        // saved.
        Application.Quit();

        Host.Reset();
        Fresh.StartGame();
        Assert.Equal("Home", Host.ActiveScene);
        Assert.True(GameData.IsEscaped);
        Assert.Contains("finishBg", Host.Screen());
        Assert.DoesNotContain("iconImage", Host.Screen());   // no escape object
    }
}
