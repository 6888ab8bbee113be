/*
 * Plays story levels through the game's own scenes, using a host that steps simulated time, clicks
 * named objects and returns a text dump of the screen. Each test starts in "Main" through Play and
 * enters words with Tap. Results are read from game state (the answer, the current level, the
 * diamond count, the extra-word count) and from the screen text. Play(freshProfile: false)
 * restarts the host on the saved prefs, which is how the first test checks that progress carries
 * into a new run. The lengths of the time steps are chosen so that animations finish before any
 * state is read.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using static Fresh;

/// <summary>
/// A story level through the real "Main" scene: letters, answer, undo, wrong and illegal words, win,
/// level clear, next level, extra words.
/// </summary>
public class LevelTests
{
    // a player past the opening story, from Home into "Main" on the current level of the profile
    static void Play(bool freshProfile = true)
    {
        // A fresh profile gets a launch count of 1, saved before StartGame runs. The else branch
        // keeps the saved profile as it is and only resets the host.
        if (freshProfile)
        {
            Fresh.Profile();
            PlayerPrefs.SetInt(UserStrategy.PREF_KEY_LAUNCH_COUNT, 1);
            PlayerPrefs.Save();
        }
        else
        {
            Host.Reset();
        }
        Fresh.StartGame();
        Fresh.Play();
        // The scene check runs before the close click, so a failed navigation is reported here.
        // The close click's result is not asserted because the guide may not appear.
        Assert.Equal("Main", Host.ActiveScene);
        Host.Click("closeButton");   // the notification guide, if it shows
        Host.Step(0.5f);
    }

    /// <summary>
    /// Cells are read in order, with '_' for an empty cell: three empty cells read "___", and after
    /// tapping C then A they read "CA_".
    /// </summary>
    static string Typed() { return string.Concat(WordPreviewer.Instance.letterCells.Select(c => c.LetterInfo == null ? '_' : c.LetterInfo.Letter)); }
    /// <summary>
    /// Only active letter boxes are counted, so letters used in the word being typed drop out. For
    /// example, after typing C, the result equals the full set with C removed.
    /// </summary>
    static string Shown() { return string.Concat(OperatingZone.Instance.letterBoxes.Where(b => b.gameObject.activeSelf).Select(b => b.LetterInfo.Letter)); }

    [Fact]
    public void TheAnswerWinsTheLevel_LevelClearPaysItsReward_NextShowsLevelTwo_ANewRunResumesThere()
    {
        Play();
        // The fresh profile's level 1 answer must be "CAT" and level 2's "DOG", so the taps below
        // depend on this word list.
        Assert.Equal("CAT", GameData.LevelProgressInfo.Answer);
        int diamonds = CurrencyManager.DiamondCount;
        int reward = UserStrategy.GetRewardDiamondsByLevel(1);

        Tap("CAT");
        Host.Step(3f);
        Assert.True(Shows("LevelClearDialog"));
        // The reward text is read while the dialog is still up. The diamond count is compared only
        // after five more seconds, so the check does not depend on when the diamonds are added.
        Assert.Contains("rewardText \"+" + reward + "\"", Host.Screen());
        Host.Step(5f);
        Assert.Equal(diamonds + reward, CurrencyManager.DiamondCount);

        Assert.True(Host.Click("nextLevelButton"));
        Host.Step(2f);
        Assert.False(Shows("LevelClearDialog"));
        Assert.Contains("missionText \"2\"", Host.Screen());
        Assert.Equal("DOG", GameData.LevelProgressInfo.Answer);
        // Every box is read, active or not, in layout order. After the restart the same string
        // must come back, which shows that the resumed level keeps its letter order.
        string letters = string.Concat(OperatingZone.Instance.letterBoxes.Select(b => b.LetterInfo.Letter));
        Assert.Equal(diamonds + reward, CurrencyManager.DiamondCount);

        Play(freshProfile: false);
        Assert.Contains("missionText \"2\"", Host.Screen());
        Assert.Equal(letters, string.Concat(OperatingZone.Instance.letterBoxes.Select(b => b.LetterInfo.Letter)));
        Assert.Equal(diamonds + reward, CurrencyManager.DiamondCount);
    }

    [Fact]
    public void AWrongValidWordBecomesAnExtraWord_AnIllegalWordIsRefused_ATappedLetterIsTakenBack()
    {
        Play();
        // The full letter set is captured before any tap, so the test can show that both refused
        // words return every letter.
        string all = Shown();

        Tap("ACT");   // in the dictionary, not the answer
        Host.Step(3f);
        // The valid non-answer word adds one unrewarded extra word and updates the counter text.
        // It also empties the preview and leaves the level at 1.
        Assert.Equal(1, ExtraWordsManager.GetAllUnRewardedExtraWordsCount());
        Assert.Contains("countText \"1/10\"", Host.Screen());
        Assert.Equal("___", Typed());
        Assert.Equal(all, Shown());
        Assert.Equal(1, GameData.CurrentLevel);

        Tap("TCA");   // not a word
        Host.Step(3f);
        Assert.Equal(1, ExtraWordsManager.GetAllUnRewardedExtraWordsCount());
        // The non-word leaves the extra-word count at 1 and is not recorded in the level's
        // progress.
        Assert.False(GameData.LevelProgressInfo.Contains("TCA"));
        Assert.Equal("___", Typed());
        Assert.Equal(all, Shown());

        Tap("CA");
        Assert.Equal("CA_", Typed());
        Assert.True(Host.Click("clickButton"));   // the newest typed cell: A
        Host.Step(0.2f);
        Assert.Equal("C__", Typed());
        Assert.Equal(all.Replace("C", ""), Shown());
        Tap("AT");
        Host.Step(3f);
        Assert.True(Shows("LevelClearDialog"));
    }

    [Fact]
    public void ExtraWordsDialogPaysItsRewardOnceEnoughWordsAreCollected()
    {
        Play();
        // The loop adds exactly as many words as GetCanRewardCount returns, which is what puts
        // COLLECT on the dialog's button.
        for (int i = 0; i < ExtraWordsManager.GetCanRewardCount(); i++) ExtraWordsManager.AddExtraWord("W" + i, 1);
        int diamonds = CurrencyManager.DiamondCount;
        int bonus = ExtraWordsManager.GetExtraWordBonus();

        Assert.True(Host.Click("extraButton"));
        Host.Step(1f);
        Assert.True(Shows("ExtraWordsDialog"));
        Assert.Contains("collectButtonText \"COLLECT\"", Host.Screen());
        Assert.True(Host.Click("collectButton"));
        Host.Step(5f);

        Assert.False(Shows("ExtraWordsDialog"));
        Assert.Equal(diamonds + bonus, CurrencyManager.DiamondCount);
        // The bonus read before the click is the amount paid, and collecting clears the unrewarded
        // count to zero.
        Assert.Equal(0, ExtraWordsManager.GetAllUnRewardedExtraWordsCount());
    }

    // ---------- rules the jobs rest on ----------

    [Fact]
    public void AddDiamondsAddsItsDiamondsExactlyOnce()
    {
        Play();
        int diamonds = CurrencyManager.DiamondCount;
        // This edits the loaded prefab asset before the dialog is shown, so the new instance
        // starts with its coin burst 300 units up.
        var burst = Resources.Load<AddDiamondsDialog>("Dialogs/AddDiamondsAnimate_2").GetComponentInChildren<AddDimondsAni>(true);
        burst.transform.localPosition = new Vector3(0, 300, 0);                 // the prefab's coin burst, off its centre
        AddDiamondsDialog.AddDiamonds(7);
        Host.Step(0.5f);
        Assert.True(Shows("AddDiamondsDialog"));
        // The burst is fetched again from the shown instance. Every coin image must sit at its
        // local origin, which means relative to the moved burst.
        burst = UnityEngine.Object.FindObjectOfType<AddDiamondsDialog>().GetComponentInChildren<AddDimondsAni>();
        Assert.All(burst.GetComponentsInChildren<UnityEngine.UI.Image>(), c => Assert.Equal(Vector3.zero, c.transform.localPosition));   // the coins burst around it
        Host.Step(5f);
        Assert.False(Shows("AddDiamondsDialog"));
        // Seven diamonds are added only once, checked after the dialog has closed.
        Assert.Equal(diamonds + 7, CurrencyManager.DiamondCount);
    }
}
