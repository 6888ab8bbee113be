/*
 * Drives the side story through the game host. Each test writes a profile into PlayerPrefs, starts
 * a run on Home, and opens the side story with two clicks. It then polls the screen dump until a
 * drama or a level shows. Home must finish writing and saving prefs before NewRun starts the game.
 * Progress across runs is checked through side_story_current_level and the saved sidelvlpgr.dat
 * cache.
 */
using System;
using UnityEngine;
using Xunit;
using static Fresh;

/// <summary>
/// The side story (scene "SideStory"), six levels with their dramas, opened from Home's challenge
/// entrance (side-story button, level 10 passed) or from PromptUnlockDialog; progress kept across runs.
/// </summary>
public class SideStoryTests
{
    // a returning player on Home with level 11 passed and the side story at that level
    static void Home(int sideLevel = 1)
    {
        Fresh.Profile();
        PlayerPrefs.SetInt("us_launch_count", 1);
        PlayerPrefs.SetInt("max_passed_level", 11);
        // For level 1 the key stays unset, as on a fresh profile, and readers fall back to a
        // default of 1.
        if (sideLevel > 1) PlayerPrefs.SetInt("side_story_current_level", sideLevel);
        // Saved before the run starts, so the new game reads these values.
        PlayerPrefs.Save();
        NewRun();
    }

    // a new run on the same profile
    static void NewRun()
    {
        // Resetting the host while PlayerPrefs persist lets a test call NewRun again to relaunch
        // on the same profile.
        Host.Reset();
        Fresh.StartGame();
        Assert.Equal("Home", Host.ActiveScene);
    }

    static void OpenSideStory()
    {
        Assert.True(Host.Click("challengeButton"));
        // One second lets the challenge entrance open before its side-story button is clicked.
        Host.Step(1f);
        Assert.True(Host.Click("challengeButton_1"), Host.Screen());
        Assert.True(Until(() => Host.ActiveScene == "SideStory"), Host.Screen());
    }

    /// <summary>
    /// A drama is recognised by a Prisoner node directly under viewTransform, with exactly this
    /// indentation, in the screen dump.
    /// </summary>
    static bool DramaPlays() { return Host.Screen().Contains("viewTransform\n    Prisoner\n"); }
    /// <summary>
    /// AtLevel(1) needs `missionText "1"` with no drama, so it stays false while the end drama
    /// plays over level 1.
    /// </summary>
    static bool AtLevel(int level) { return Host.Screen().Contains("missionText \"" + level + "\"") && !DramaPlays(); }

    [Fact]
    public void OpensAtLevelOneAfterTheEntryDrama()
    {
        Home();
        OpenSideStory();

        Assert.True(Until(DramaPlays), Host.Screen());
        // LetterBox is absent during the entry drama and only appears once the level shows.
        Assert.DoesNotContain("LetterBox", Host.Screen());
        Assert.True(Until(() => AtLevel(1)), Host.Screen());
        Assert.Contains("LetterBox", Host.Screen());
    }

    [Fact]
    public void WinPlaysTheEndDramaThenTheNextLevelAndANewRunResumesThere()
    {
        Home();
        OpenSideStory();
        Assert.True(Until(() => AtLevel(1)), Host.Screen());

        Tap("KEY");

        Assert.True(Until(DramaPlays), Host.Screen());
        // The end drama still shows level 1's mission text, so the level advances only after the
        // drama.
        Assert.Contains("missionText \"1\"", Host.Screen());
        Assert.True(Until(() => AtLevel(2)), Host.Screen());
        Assert.Equal(2, PlayerPrefs.GetInt("side_story_current_level", 1));

        NewRun();
        OpenSideStory();
        Host.Step(0.5f);
        // This is checked without waiting, after only half a second, so an entry drama at level 2
        // would make it fail.
        Assert.True(AtLevel(2), Host.Screen());   // no entry drama at level 2
    }

    [Fact]
    public void AHintPaidWithDiamondsIsSaved_HintingTheLastLetterWinsTheLevel()
    {
        Home();
        OpenSideStory();
        Assert.True(Until(() => AtLevel(1)), Host.Screen());
        // With the free bomb cleared and 300 diamonds added, each hint is paid with diamonds.
        CurrencyManager.ClearFreeBomb();
        CurrencyManager.AddDiamond(300);

        for (int i = 0; i < 3; i++) { Assert.True(Host.Click("bombButton")); Host.Step(2f); }   // KEY: two useless letters, then the K
        Assert.Equal("K", CacheUtil.Load<LevelProgressInfo>("sidelvlpgr.dat").HintLetter);   // paid with diamonds, saved at once
        // Two more hints reveal the remaining letters of KEY, which completes the word and wins
        // the level.
        for (int i = 0; i < 2; i++) { Assert.True(Host.Click("bombButton")); Host.Step(2f); }

        Assert.Equal("KEY", Typed());
        Assert.True(Until(() => AtLevel(2)), Host.Screen());
    }

    [Fact]
    public void FreeBombGroup_ABombClickAfterTheFreeBombLeavesTheRechargeRunning()
    {
        Fresh.Profile();
        // Group 3 returned from the Android query puts this run in the free-bomb group.
        AndroidPhone.Answer("getFrozenAndBoomTestGroup", 3);
        PlayerPrefs.SetInt("us_launch_count", 1);
        PlayerPrefs.SetInt("max_passed_level", 11);
        PlayerPrefs.Save();
        NewRun();
        OpenSideStory();
        Assert.True(Until(() => AtLevel(1)), Host.Screen());
        var fill = GameObject.Find("freeBombProgress").GetComponent<UnityEngine.UI.Image>();

        for (int i = 0; i < 2; i++) { Assert.True(Host.Click("bombButton")); Host.Step(5f); }   // the free bomb, then diamonds
        // After 5 seconds the recharge fill is above 0.3, so the diamond-paid click did not reset
        // it.
        Assert.True(fill.fillAmount > 0.3f, fill.fillAmount.ToString());
    }

    [Fact]
    public void SixthLevelEndsInTheCorridorAndEndDialogsAndContinueReturnsToTheGame()
    {
        Home(6);
        OpenSideStory();
        Assert.True(Until(() => AtLevel(6)), Host.Screen());

        Tap("ESCAPE");

        Assert.True(Until(() => Shows("SideStoryCorridorAnimDialog")), Host.Screen());
        Assert.True(Until(() => Shows("SideStoryEndDialog")), Host.Screen());
        // Once the end dialog shows, the corridor dialog is already closed.
        Assert.False(Shows("SideStoryCorridorAnimDialog"));
        Assert.True(Host.Click("continueButton"));
        Assert.True(Until(() => Host.ActiveScene == "Main"), Host.Screen());
        Assert.False(Shows("SideStoryEndDialog"));
    }

    [Fact]
    public void UniformStoryPromptsAtLevelElevenAndOpensTheSideStory()
    {
        Fresh.Profile();
        PlayerPrefs.SetInt("us_launch_count", 1);
        PlayerPrefs.SetInt("max_passed_level", 10);
        // With level 10 passed and this launcher keyword, Play shows PromptUnlockDialog instead of
        // a level.
        PlayerPrefs.SetString("launcher_keyword", "change");
        PlayerPrefs.Save();
        NewRun();
        Assert.True(Host.Click("playButton"));

        Assert.True(Until(() => Shows("PromptUnlockDialog")), Host.Screen());
        Assert.True(Host.Click("yesGoBtn"));
        Assert.True(Until(() => Host.ActiveScene == "SideStory"), Host.Screen());
        Assert.True(Until(() => AtLevel(1)), Host.Screen());
    }
}
