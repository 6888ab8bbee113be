/*
 * Drives the tutorial guides through the real scenes and then checks how guide steps are stored
 * between runs. The scene tests start from Fresh.Profile, or from Returning with CPlayerPrefs
 * guide flags set, then step the Host frame by frame and read its text dump of the screen, its
 * clicks and the GuideManager records. The helpers Step and Done read a group's saved StepId
 * against the group's EndStepId, and Lit reads which letter the guide has lifted. The step-rule
 * tests call GuideManager.Init directly across Host.Reset and Fresh.NewProcess to check what a new
 * run keeps.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using static Fresh;

/// <summary>
/// The tutorial guides through the real scenes (Home prelude, level 1, bomb), then the step rules.
/// </summary>
public class GuideTests
{
    // the first launch on a fresh profile: Splash, the opening story, Home
    static void FirstLaunchToHome()
    {
        // A new profile has no launch count, so the game treats this as a first launch.
        Fresh.Profile();
        Host.Start("Splash");
        // Time for Splash to finish; the opening story, if shown, is then clicked through at most
        // three times.
        Host.Step(9f);
        for (int i = 0; i < 3 && Host.ActiveScene == "StoryBg"; i++)
        {
            Host.Click("Next");
            Host.Step(3f);
        }
        Assert.Equal("Home", Host.ActiveScene);
    }

    /// <summary>
    /// The record's saved step, with 0 as the reset step, as the step-rule test shows.
    /// </summary>
    static int Step(string key) { return GuideManager.GetGuideRecord(key).StepId; }
    /// <summary>
    /// A group counts as finished once its step has reached the group's last step; for example,
    /// bomb saved at step 2 counts as done after a new run.
    /// </summary>
    static bool Done(string key) { return Step(key) >= GuideManager.GetGroup(key).EndStepId; }
    // the letter the guide lifts above its mask (a Canvas on the "UIGuide" layer)
    static string Lit()
    {
        // Collects the letters of the boxes under centerPoint that carry a Canvas sorted on the
        // UIGuide layer, so the result is the lifted letter or letters.
        return string.Concat(GameObject.Find("centerPoint").GetComponentsInChildren<LetterBox>()
            .Where(b => b.GetComponent<Canvas>() != null && b.GetComponent<Canvas>().sortingLayerName == "UIGuide")
            .Select(b => b.LetterInfo.Letter));
    }

    // ---------- the jobs ----------

    [Fact]
    public void FirstLaunch_HomePreludeTalksThenPlay_Level1GuidesEachLetter_DoneForGood()
    {
        FirstLaunchToHome();
        var screen = Host.Screen();
        // The prelude's first line is shown and the play button is hidden until the prelude ends.
        Assert.Contains("dialogText \"Life in the prison is so hard and boring, right?\"", screen);
        Assert.DoesNotContain("playButton", screen);
        // The test expects the prelude record to be at its end step already while its lines are
        // still being shown.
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
        // The last line has no continue button, which brings the play button back.
        Assert.DoesNotContain("continueButton", Host.Screen());

        Play();
        Assert.Equal("Main", Host.ActiveScene);
        // Another guide opens first in Main and is dismissed here.
        Host.Click("closeButton");   // the notification guide
        Host.Step(1f);
        Assert.True(Shows("GuideTutorialDialog"));
        Assert.Contains("tipText \"Tap the answer.\"", Host.Screen());
        Assert.Equal("C", Lit());
        Assert.Equal(1, Step("guide_1"));

        // The click succeeds but the letter is not typed, because only the lifted C is accepted.
        Assert.True(Host.Click("A"));   // not the highlighted letter: refused
        Host.Step(0.5f);
        Assert.Equal("___", Typed());
        Assert.True(Host.Click("C"));
        Host.Step(0.5f);
        Assert.Equal("C__", Typed());
        Assert.Equal("A", Lit());
        // Each accepted letter moves guide_1 one step and lifts the next letter of CAT.
        Assert.Equal(2, Step("guide_1"));
        Assert.True(Host.Click("A"));
        Host.Step(0.5f);
        Assert.Equal("T", Lit());
        Assert.True(Host.Click("T"));
        Host.Step(3f);
        Assert.True(Done("guide_1"));
        Assert.False(Shows("GuideTutorialDialog"));
        Assert.True(Shows("LevelClearDialog"));

        // a new run on that profile: Home without the prelude, level 2 without a guide, level 1 stays done
        Host.Reset();
        Fresh.NewProcess();
        Host.Start("Splash");
        Host.Step(4f);
        Assert.Equal("Home", Host.ActiveScene);
        Assert.True(Done("guide_1"));
        Assert.True(Done("game_prelude"));
        Assert.DoesNotContain("continueButton", Host.Screen());
        // The prelude's bubble stays hidden, so its dialogText does not appear in the dump.
        Assert.DoesNotContain("dialogText", Host.Screen());   // the prelude's text stays inside its hidden bubble
        Play();
        // The level won above counts, so Play opens level 2.
        Assert.Contains("missionText \"2\"", Host.Screen());
        Assert.False(Shows("GuideTutorialDialog"));
    }

    [Fact]
    public void Level4_TheBombGuideLiftsTheBombButton_UsingTheBombEndsIt()
    {
        // Returning sets the launch count and makes level 4 current with level 3 passed.
        Returning(4);
        // Setting the flag to false means the guides are not all completed, so the level guides
        // can run.
        CPlayerPrefs.SetBool("all_guides_completed_v10", false);   // a player who started with the guides
        // The prelude record is written directly in its stored JSON form at step 2.
        CPlayerPrefs.SetString("guide_game_prelude", "{\"GroupKey\":\"game_prelude\",\"StepId\":2}");
        PlayerPrefs.Save();
        Fresh.StartGame();
        Play();
        Assert.Equal("Main", Host.ActiveScene);
        Host.Click("closeButton");   // the notification guide
        Host.Step(1f);

        Assert.True(Shows("GuideTutorialDialog"));
        Assert.Contains("tipText \"Bomb can help you to remove the unuseful letters.\"", Host.Screen());
        // The screen dump marks the bomb button as moved to the UIGuide layer.
        Assert.Contains("bombButton [Button] {UIGuide}", Host.Screen());
        Assert.Equal(1, Step("bomb"));

        Assert.True(Host.Click("bombButton"));
        Host.Step(1f);
        Assert.True(Done("bomb"));
        Assert.False(Shows("GuideTutorialDialog"));
        // Once the guide ends, no element is left on the UIGuide layer.
        Assert.DoesNotContain("{UIGuide}", Host.Screen());
        // The bomb used to end the guide still greys a letter as usual.
        Assert.Contains(GameObject.Find("centerPoint").GetComponentsInChildren<LetterBox>(true), b => b.LetterInfo.state == ColorState.GRAY);
    }

    [Fact]
    public void Level8_TheFrozenGuidePointsAtW_AnExtraWordThawsItForGood_TheBombEndsTheGuide()
    {
        // The phone answers 2 to this query, which puts the level into the frozen-letter setup.
        Returning(8, ("getFrozenAndBoomTestGroup", 2));   // WATER from WATERSHO, W frozen
        CPlayerPrefs.SetBool("all_guides_completed_v10", false);
        CPlayerPrefs.SetString("guide_game_prelude", "{\"GroupKey\":\"game_prelude\",\"StepId\":2}");
        PlayerPrefs.Save();
        Fresh.StartGame();
        Play();
        Host.Click("closeButton");   // the notification guide
        Host.Step(1f);
        Assert.Contains("tipText \"Unfreeze this letter by finding an extra word.\"", Host.Screen());
        Assert.Equal(1, Step("frozen"));

        Tap("SHORE");   // an extra word
        Host.Step(4f);
        // The saved progress records no frozen letters right after the extra word, before the bomb
        // is used.
        Assert.Equal("", CacheUtil.Load<LevelProgressInfo>("lvlpgr.dat").FrozenLetters);
        Assert.True(Host.Click("bombButton"));
        Host.Step(1f);
        // The frozen guide finishes when the bomb is used, not when the letter thaws.
        Assert.True(Done("frozen"));
        Assert.False(Shows("GuideTutorialDialog"));

        Host.Reset();
        Fresh.StartGame();
        Play();
        // A new run on the same profile shows no frozen image, so the thaw was saved.
        Assert.DoesNotContain("frozenImg", Host.Screen());
    }

    [Fact]
    public void FirstChallengeVisit_TheGuidesTalkThenLeadThroughCatAndGem_ThenTheAnswerWins()
    {
        Fresh.Profile();
        // A returning player who has passed 30 levels, with the normal guides done but the
        // challenge guides not.
        PlayerPrefs.SetInt(UserStrategy.PREF_KEY_LAUNCH_COUNT, 1);
        PlayerPrefs.SetInt("max_passed_level", 30);
        PlayerPrefs.SetInt("current_level", 5);
        CPlayerPrefs.SetBool("all_guides_completed_v10", true);
        CPlayerPrefs.SetBool("all_challenge_guides_completed", false);   // the challenge never visited
        PlayerPrefs.Save();
        Fresh.StartGame();
        Assert.True(Host.Click("challengeButton"), Host.Screen());
        Host.Step(1f);
        // One of the challenge entries is opened; the welcome message follows in the
        // DailyChallenge scene.
        Assert.True(Host.Click("challengeButton_3"));
        Host.Step(4f);
        Assert.Equal("DailyChallenge", Host.ActiveScene);
        Assert.Contains("messageText \"Welcome to daily challenge mode.\"", Host.Screen());
        Talk(2);

        // The guide lifts each letter of CAT and then of GEM in turn; after each word the submit
        // button is lifted and the captain speaks two lines.
        foreach (var word in new[] { "CAT", "GEM" })
        {
            foreach (var letter in word)
            {
                Assert.Equal(letter.ToString(), Lit());
                Assert.True(Host.Click(letter.ToString()));
                Host.Step(0.5f);
            }
            Host.Step(0.5f);
            Assert.Contains("SubmitButton [Button] {UIGuide}", Host.Screen());
            Assert.True(Host.Click("SubmitButton"));
            Host.Step(3f);
            Assert.True(Shows("CaptainSayingDialog"));
            Talk(2);
        }
        // Both challenge guide groups reach their end steps after the two guided words.
        Assert.True(Done("challenge_letters_number"));
        Assert.True(Done("challenge_letter_guide1"));
        Assert.True(GuideManager.IsAllChallengeGuidesCompleted);
        Assert.False(Shows("GuideTutorialDialog"));

        // With the guides over, TEAM is typed freely and submitted, and the test expects the win
        // dialog.
        foreach (var letter in "TEAM")
        {
            Assert.True(Host.Click(letter.ToString()));
            Host.Step(0.3f);
        }
        Assert.True(Host.Click("SubmitButton"));
        Host.Step(5f);
        Assert.True(Shows("ChallengeWinDialog"));
    }
    // the captain's lines, each shown then tapped on
    static void Talk(int lines)
    {
        // Each line is dismissed with myButton, then four seconds are run so the next line can
        // appear.
        for (int i = 0; i < lines; i++)
        {
            Assert.True(Host.Click("myButton"));
            Host.Step(4f);
        }
    }

    [Fact]
    public void Level12_TapsKeepTheHandAway_IdleTenSeconds_ItPointsAtTheFreeHintButton()
    {
        Returning(12);
        Fresh.StartGame();
        Play();
        Host.Click("closeButton");   // the notification guide
        Host.Step(1f);
        // The buttons are placed at known points so the hand's position can be checked exactly.
        GameObject.Find("freeCoinsButton").transform.position = new Vector3(5f, 7f, 0f);
        GameObject.Find("bombButton").transform.position = new Vector3(-5f, 2f, 0f);
        Assert.Null(GameObject.Find("hand"));
        // A tap every three seconds keeps the idle time below ten seconds, so no hand appears.
        foreach (var letter in "KIT") { Host.Step(3f); Tap(letter.ToString()); }   // a tap starts the idle time again
        Host.Step(3f);
        Assert.Null(GameObject.Find("hand"));

        // Eleven seconds with no tap pass the ten-second idle time.
        Host.Step(11f);
        // The expected point is one unit right of and one below freeCoinsButton at (5, 7), and far
        // from the bomb at (-5, 2).
        Assert.Equal(new Vector3(6f, 6f, 0f), GameObject.Find("hand").transform.position);   // fewer than 120 coins
    }

    // ---------- the step rules ----------

    [Fact]
    public void StepsStartAtTheFirst_AnUnfinishedGuideRestartsInANewRun_AnEndedOneStaysEnded()
    {
        Fresh.Profile();
        // Init is called directly with no scene running.
        GuideManager.Init();
        Assert.Equal(0, Step("guide_1"));
        // On a new profile guide_1 starts at step 0 and the prelude at step 1.
        Assert.Equal(1, Step("game_prelude"));
        Assert.False(GuideManager.IsAllGuidesCompleted);

        var record = GuideManager.GetGuideRecord("guide_1");
        record.StepId = 2;
        GuideManager.SaveGuideRecord("guide_1", record);
        record = GuideManager.GetGuideRecord("bomb");
        record.StepId = 2;
        GuideManager.SaveGuideRecord("bomb", record);

        // A new run with guide_1 part-way (step 2) and bomb at step 2.
        Host.Reset();
        Fresh.NewProcess();
        GuideManager.Init();
        // An unfinished guide_1 goes back to step 0, while bomb at step 2 already counts as ended
        // and stays so.
        Assert.Equal(0, Step("guide_1"));   // back to its reset step
        Assert.True(Done("bomb"));
        Assert.False(GuideManager.IsAllGuidesCompleted);

        foreach (var key in new[] { "game_prelude", "guide_1", "frozen", "blow_up" })
        {
            record = GuideManager.GetGuideRecord(key);
            record.StepId = GuideManager.GetGroup(key).EndStepId;
            GuideManager.SaveGuideRecord(key, record);
        }
        // Ending these four groups is enough for the normal flag, while the challenge groups stay
        // unfinished.
        Assert.True(GuideManager.IsAllGuidesCompleted);      // every "normal" guide, whatever the challenge ones
        Assert.False(GuideManager.IsAllChallengeGuidesCompleted);

        Host.Reset();
        Fresh.NewProcess();
        GuideManager.Init();
        // After another new run the completed state is kept and guide_1 stays ended, while the
        // challenge group is still at step 0.
        Assert.True(GuideManager.IsAllGuidesCompleted);
        Assert.True(Done("guide_1"));
        Assert.Equal(0, Step("challenge_letters_number"));
    }

    [Fact]
    public void GuideTypesStoredCapitalised_UnfinishedGuidesStayUnfinished()
    {
        Fresh.Profile();
        // The list is the loaded Guide/Guide resource, and its Type values are changed in place
        // before Init reads them.
        foreach (var group in Resources.Load<GuideListVO>("Guide/Guide").Groups)
        {
            // "normal" becomes "Normal" and every other type becomes "Challenge".
            group.Type = group.Type == "normal" ? "Normal" : "Challenge";
        }
        GuideManager.Init();
        // With the capitalised types, neither completion flag is set, either in memory or in
        // CPlayerPrefs.
        Assert.False(GuideManager.IsAllGuidesCompleted);
        Assert.False(GuideManager.IsAllChallengeGuidesCompleted);
        Assert.False(CPlayerPrefs.GetBool("all_guides_completed_v10"));
        Assert.False(CPlayerPrefs.GetBool("all_challenge_guides_completed"));
    }
}
