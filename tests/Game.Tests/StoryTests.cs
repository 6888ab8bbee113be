using System;
using UnityEngine;
using Xunit;

/// <summary>
/// Story levels through the real scenes: the object-unlocking level (5, Synopsis), the progress drama (7, Main)
/// and the escape (9, Synopsis), reached by giving the profile passed levels through the game's own prefs.
/// </summary>
public class StoryTests
{
    static void PlayFrom(int level)
    {
        Fresh.Profile();
        PlayerPrefs.SetInt("us_launch_count", 1);
        PlayerPrefs.SetInt("max_passed_level", level - 1);
        PlayerPrefs.SetInt("current_level", level);
        PlayerPrefs.Save();
        Fresh.StartGame();
        Assert.True(Host.Click("playButton"));
        Host.Step(3f);
        Host.Click("closeButton");   // the notification guide, if it shows
        Host.Step(0.5f);
    }

    static void Answer(string word)
    {
        foreach (var letter in word)
        {
            Assert.True(Host.Click(letter.ToString()), "no letter " + letter + "\n" + Host.Screen());
            Host.Step(0.2f);
        }
    }

    static bool Until(Func<bool> done, float seconds = 15f)
    {
        for (float t = 0; t < seconds && !done(); t += 0.1f) Host.Step(0.1f);
        return done();
    }

    static bool Shows(string dialog) { return Host.Screen().Contains("dialog: " + dialog + "\n"); }

    [Fact]
    public void ObjectLevelPlaysInSynopsisAndShowsTheObject()
    {
        PlayFrom(5);
        Assert.Equal("Synopsis", Host.ActiveScene);
        Assert.DoesNotContain("    Rope\n", Host.Screen());

        Answer("FISH");

        Assert.True(Until(() => Shows("LevelClearDialog")), Host.Screen());
        Assert.True(Host.Screen().Contains("    Rope\n"), Host.Screen());
    }

    [Fact]
    public void DramaLevelWinPlaysTheDramaToItsEndThenLevelClear()
    {
        PlayFrom(7);
        Assert.Equal("Main", Host.ActiveScene);

        Answer("HOUSE");

        Assert.True(Until(() => Shows("OutDoorAnimDialog")), Host.Screen());
        Assert.False(Shows("LevelClearDialog"), Host.Screen());
        Assert.True(Until(() => Shows("LevelClearDialog")), Host.Screen());
        Assert.False(Shows("OutDoorAnimDialog"));
    }

    [Fact]
    public void SkippingTheDramaShowsLevelClearAtOnce()
    {
        PlayFrom(7);
        Answer("HOUSE");
        Assert.True(Until(() => Shows("OutDoorAnimDialog")), Host.Screen());

        Assert.True(Host.Click("quickButton"));
        Host.Step(Host.FrameTime);

        Assert.True(Shows("LevelClearDialog"), Host.Screen());
    }

    [Fact]
    public void EscapeLevelEndsInEscapeSuccessAndLaterLaunchesShowTheEscapedHome()
    {
        PlayFrom(9);
        Assert.Equal("Synopsis", Host.ActiveScene);

        Answer("GARDEN");

        Assert.True(Until(() => Shows("EscapeSuccessDialog")), Host.Screen());
        Assert.True(GameData.IsEscaped);
        Application.Quit();

        Host.Reset();
        Fresh.StartGame();
        Assert.Equal("Home", Host.ActiveScene);
        Assert.True(GameData.IsEscaped);
        Assert.Contains("finishBg", Host.Screen());
    }
}
