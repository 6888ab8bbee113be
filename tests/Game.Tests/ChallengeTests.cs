/*
 * Checks the daily challenge in two ways. It drives the running game through Host and Fresh: it
 * clicks named objects, advances simulated time and reads the screen dump. It also calls
 * ChallengeGameData directly to check the rules for days and levels. The helpers are meant to run
 * in order. Home prepares the profile and starts the game. OpenDailyChallenge enters the scene.
 * Submit and Win play one word, and each call leaves the game ready for the next level.
 */
using System;
using UnityEngine;
using Xunit;
using static Fresh;

/// <summary>
/// The daily challenge (scene "DailyChallenge"), three levels a day with submit and coloured clues,
/// then the rules of ChallengeGameData's day and level progression.
/// </summary>
public class ChallengeTests
{
    // a returning player with the challenge unlocked (level 30 passed) on Home
    static void Home()
    {
        Fresh.Profile();
        PlayerPrefs.SetInt(UserStrategy.PREF_KEY_LAUNCH_COUNT, 1);
        PlayerPrefs.SetInt("max_passed_level", 30);
        PlayerPrefs.SetInt("current_level", 5);
        Fresh.StartGame();
        Assert.Equal("Home", Host.ActiveScene);
    }

    static void OpenDailyChallenge()
    {
        Assert.True(Host.Click("challengeButton"));
        // Time is stepped before the third button is clicked so that the challenge menu has opened
        // and can be found.
        Host.Step(1f);
        // Host.Screen() is the failure message, so a missed click prints the whole screen.
        Assert.True(Host.Click("challengeButton_3"), Host.Screen());
        Host.Step(3f);
    }

    static void Submit(string word)
    {
        // Each character is clicked through the object named after that letter, in the order of
        // the word. Submit itself never steps after the submit click, so callers decide how long
        // to wait.
        foreach (var letter in word)
        {
            Assert.True(Host.Click(letter.ToString()), "no letter " + letter + "\n" + Host.Screen());
            Host.Step(0.2f);
        }
        Assert.True(Host.Click("SubmitButton"), Host.Screen());
    }


    /// <summary>
    /// Find returns the first box holding the letter, or null if there is none. In a word with a
    /// repeated letter, such as GREEN, only the first matching box is seen.
    /// </summary>
    static LetterBox Box(char letter) { return OperatingZone.Instance.letterBoxes.Find(b => b.LetterInfo.Letter == letter); }

    static void Win(string word, int coins)
    {
        // The count is read before the submit, so the check after the dialog proves that exactly
        // the coins shown were credited.
        int before = CurrencyManager.DiamondCount;
        Submit(word);
        Assert.True(Until(() => Shows("ChallengeWinDialog")), Host.Screen());
        Assert.Contains("coinText \"+" + coins + "\"", Host.Screen());
        // The diamond total is checked only after three seconds of stepping, once the dialog's
        // award has been applied.
        Host.Step(3f);
        Assert.Equal(before + coins, CurrencyManager.DiamondCount);
        Assert.True(Host.Click("continueBtn"));
        Host.Step(2f);
    }

    [Fact]
    public void ThreeLevelsADayWithColouredCluesThenTheRewardUntilTheNextDay()
    {
        Home();
        OpenDailyChallenge();
        Assert.Equal("DailyChallenge", Host.ActiveScene);
        Assert.Contains("missionText \"1/3\"", Host.Screen());

        Submit("MAC");                                           // not in the dictionary
        Host.Step(0.5f);
        Assert.True(Shows("Clue"));
        Assert.Contains("clueText \"Not a legal word!\"", Host.Screen());
        Host.Step(3f);
        Assert.False(Shows("Clue"));

        Submit("CAT");                                           // a word, but not the answer TEAM
        Host.Step(3f);
        // CAT against TEAM: C is not in the answer, so it is gray. A (position 2, where TEAM has
        // E) and T (position 3, where TEAM has A) are in the answer but out of place, so both are
        // yellow.
        Assert.Equal(ColorState.GRAY, Box('C').LetterInfo.state);
        Assert.Equal(ColorState.YELLOW, Box('A').LetterInfo.state);
        Assert.Equal(ColorState.YELLOW, Box('T').LetterInfo.state);
        Assert.Contains("(box_yellow)", Host.Screen());
        Assert.False(Shows("ChallengeWinDialog"));

        // The rewards rise by level within the day: 4, then 6, then 10.
        Win("TEAM", 4);
        Assert.Contains("missionText \"2/3\"", Host.Screen());
        Win("BLUE", 6);
        Assert.Contains("missionText \"3/3\"", Host.Screen());
        Tap("GRE");                                                // N dragged past the empty fourth cell
        // After tapping G, R and E, the N box is dragged to index 4. The submit that follows
        // brings up a Clue instead of a win.
        Box('N').SendMessage("OnCellDragged", 4);
        Host.Step(0.5f);
        Assert.True(Host.Click("SubmitButton"));
        Host.Step(0.5f);
        Assert.True(Shows("Clue"));
        Host.Step(3f);
        Win("GREEN", 10);
        Assert.True(Shows("ChallengeRewardDialog"), Host.Screen());

        Assert.True(Host.Click("homeBtn"));
        Host.Step(3f);
        Assert.Equal("Home", Host.ActiveScene);
        OpenDailyChallenge();
        Assert.Equal("Home", Host.ActiveScene);                   // the same day: the reward, not the levels
        Assert.True(Shows("ChallengeRewardDialog"));

        // The time is one day and one minute back, which is just over a full day since the last
        // challenge. It is saved so that it survives Host.Reset.
        PlayerPrefs.SetString("last_challenge_time", DateTime.Now.AddDays(-1).AddMinutes(-1).ToString());
        PlayerPrefs.Save();
        Host.Reset();
        Fresh.StartGame();                                         // a new run the next day
        OpenDailyChallenge();
        Assert.Equal("DailyChallenge", Host.ActiveScene);         // it is offered again, from its first level
        Assert.Contains("missionText \"1/3\"", Host.Screen());
    }

    [Fact]
    public void AHintPaidWithDiamondsIsSaved_HintingTheWholeWordWins()
    {
        Home();
        OpenDailyChallenge();
        Win("TEAM", 4);                                            // on to level 2, BLUE, where the bomb shows
        // Free bombs are cleared so that every bomb click is paid from the 360 diamonds added
        // next.
        CurrencyManager.ClearFreeBomb();
        CurrencyManager.AddDiamond(360);

        for (int i = 0; i < 3; i++) { Assert.True(Host.Click("bombButton")); Host.Step(2f); }   // BLUE: two useless letters, then the B
        // The hint is read back from the challenge cache file, which shows it was persisted after
        // the third bomb.
        Assert.Equal("B", CacheUtil.Load<ChallengeLevelProgressInfo>("cglvlpgr.dat").LevelProgressInfo.HintLetter);
        // Three more bombs hint the remaining letters of BLUE, which completes the word and wins
        // without a submit.
        for (int i = 0; i < 3; i++) { Assert.True(Host.Click("bombButton")); Host.Step(2f); }

        Assert.True(Until(() => Shows("ChallengeWinDialog")), Host.Screen());
    }

    [Fact]
    public void AllLevelsOfADayAreNotOfferedUntilADayHasPassed()
    {
        Fresh.Profile();
        Fresh.Launch();
        ChallengeGameData.Init();
        Assert.True(ChallengeGameData.CountinueToPlay());

        ChallengeGameData.OnWin(1, 1);
        Assert.Equal(2, ChallengeGameData.CurrentLevel);
        ChallengeGameData.OnWin(1, 2);
        Assert.Equal(3, ChallengeGameData.CurrentLevel);
        Assert.True(ChallengeGameData.CountinueToPlay());
        // CurrentDay stays at 1 and a level is still found, yet play is refused after the third
        // win.
        ChallengeGameData.OnWin(1, 3);                             // the last day of the data

        Assert.Equal(1, ChallengeGameData.CurrentDay);
        Assert.NotNull(ChallengeGameData.GetLevelInfoByOrder(ChallengeGameData.CurrentDay, ChallengeGameData.CurrentLevel));
        Assert.False(ChallengeGameData.CountinueToPlay());
        // 23 hours after the last challenge the day is still locked; 25 hours later it opens
        // again.
        PlayerPrefs.SetString("last_challenge_time", DateTime.Now.AddHours(-23).ToString());
        Assert.False(ChallengeGameData.CountinueToPlay());
        PlayerPrefs.SetString("last_challenge_time", DateTime.Now.AddHours(-25).ToString());
        Assert.True(ChallengeGameData.CountinueToPlay());
    }

    [Fact]
    public void ALevelWonIsKeptAcrossALaunch()
    {
        Fresh.Profile();
        Fresh.Launch();
        ChallengeGameData.Init();
        ChallengeGameData.OnWin(1, 1);

        Fresh.Launch();
        ChallengeGameData.Init();

        Assert.Equal(2, ChallengeGameData.CurrentLevel);
        // After relaunching, Init restores level 2 and its answer from the cache, not level 1.
        Assert.Equal("BLUE", ChallengeGameData.LevelProgressInfo.LevelProgressInfo.Answer);
    }

    [Fact]
    public void AnOldChallengeCacheIsClearedOnceThoughTheStoryClearedItsOwn()
    {
        Fresh.Profile();
        Fresh.Platform();
        // The stale cache holds day 1, level 3 with the answer OLD. Finding TEAM, the first
        // level's answer, after Init proves this cache was cleared.
        CacheUtil.Save(new ChallengeLevelProgressInfo(1, 3, new LevelProgressInfo(3, "OLD", "OLDXY", "", "", false)), "cglvlpgr.dat");

        Fresh.Launch();                                            // GameData.Init uses up its own clearing flag
        ChallengeGameData.Init();

        Assert.Equal("TEAM", ChallengeGameData.LevelProgressInfo.LevelProgressInfo.Answer);
    }
}
