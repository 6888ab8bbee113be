/*
 * Checks the game's core state without scenes: level progress and how it is saved, the letters a
 * level offers, the supply-letter pool, the word dictionary, diamonds, free bombs and the event
 * bus. Most tests call Fresh.Profile for an empty profile and then Fresh.Launch or Fresh.Platform,
 * so GameData and CurrencyManager start again from their static constructors. A second Launch on
 * the same profile stands for a new run that reads back what was saved. The diamond and event
 * tests register the nested DiamondListener, whose private handlers the bus reaches by method
 * name.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class FoundationTests
{
    [Fact]
    public void WinMovesToTheNextLevelAndIsSaved()
    {
        Fresh.Profile();
        Fresh.Launch();
        Assert.Equal(1, GameData.CurrentLevel);
        Assert.Equal("CAT", GameData.LevelProgressInfo.Answer);

        // Winning level 1 is expected to raise the passed level, move on to level 2 with its own
        // answer, and write both numbers to PlayerPrefs at once.
        GameData.Win(1);

        Assert.Equal(1, GameData.MaxPassedLevel);
        Assert.Equal(2, GameData.CurrentLevel);
        Assert.Equal(2, GameData.LevelProgressInfo.LevelOrder);
        Assert.Equal("DOG", GameData.LevelProgressInfo.Answer);
        Assert.Equal(1, PlayerPrefs.GetInt("max_passed_level"));
        Assert.Equal(2, PlayerPrefs.GetInt("current_level"));
    }

    [Fact]
    public void WinOnTheLastLevelStaysThere()
    {
        Fresh.Profile();
        Fresh.Launch();
        // Level 1 exists, so the jump succeeds; the loop then wins levels 1 to last-1, which
        // leaves the player on the last level.
        Assert.True(GameData.TryGotoLevel(1));
        int last = GameData.GetLevelsCount();
        for (int level = 1; level < last; level++)
        {
            GameData.Win(level);
        }
        Assert.Equal(last, GameData.CurrentLevel);
        // There is no level past the last, so the jump is refused.
        Assert.False(GameData.TryGotoLevel(last + 1));

        // Winning the last level still marks it passed but keeps CurrentLevel on it instead of
        // moving beyond the level count.
        GameData.Win(last);

        Assert.Equal(last, GameData.MaxPassedLevel);
        Assert.Equal(last, GameData.CurrentLevel);
    }

    [Fact]
    public void NewRunRestoresTheLevelWithTheSameLetters()
    {
        Fresh.Profile();
        Fresh.Launch();
        GameData.Win(1);
        var progress = GameData.LevelProgressInfo;
        // A wrong guess with one yellow letter is added and saved, so the next launch has answer
        // state to restore.
        progress.AddUserAnswer(new UserAnswerState { Word = "GOD", WordState = WordState.WRONG_ANSWER });
        progress.GetUserAnswer(0).PutCharState(0, ColorState.YELLOW);
        GameData.SaveProgress();

        // Launch without Profile keeps the folder and re-reads PlayerPrefs and the saved progress,
        // like a restart of the game.
        Fresh.Launch();

        Assert.Equal(2, GameData.CurrentLevel);
        Assert.Equal(1, GameData.MaxPassedLevel);
        // The restored level must have the same letter set, not a newly drawn one.
        Assert.Equal(progress.Letters, GameData.LevelProgressInfo.Letters);
        Assert.Equal("GOD", GameData.LevelProgressInfo.GetUserAnswer(0).Word);
        Assert.Equal(ColorState.YELLOW, GameData.LevelProgressInfo.GetUserAnswer(0).CharStateDict[0]);
    }

    [Fact]
    public void LevelLettersAreTheAnswerPlusDistinctSupplyLetters()
    {
        Fresh.Profile();
        Fresh.Launch();
        Assert.True(GameData.TryGotoLevel(1));
        GameData.Win(1);

        // With DOG as the answer, the test expects the three answer letters first, then one supply
        // letter that differs from D, O and G.
        var letters = GameData.LevelProgressInfo.Letters;   // level 2: DOG, 4 letters
        Assert.Equal(4, letters.Length);
        Assert.StartsWith("DOG", letters);
        Assert.Equal(4, new HashSet<char>(letters).Count);
    }

    [Fact]
    public void SupplyLetterIsNeverOneAlreadyUsed()
    {
        Fresh.Profile();
        Fresh.Launch();
        // The pool starts with one entry per letter of the alphabet.
        Assert.Equal(26, GameData.SupplyLetters.Count);

        for (int i = 0; i < 50; i++)
        {
            // The used string holds every letter except Q and Z, so each of the 50 draws must
            // return one of those two.
            var letter = GameData.GetSupplyLetter("ETAOINSHRDLCUMWFGYPBVKJX");
            Assert.True(letter == "Q" || letter == "Z", letter);
        }
        // Once all 26 letters are used, the draw yields an empty string.
        Assert.Equal(string.Empty, GameData.GetSupplyLetter("ABCDEFGHIJKLMNOPQRSTUVWXYZ"));
    }

    [Fact]
    public void DictionaryHoldsTheWordListsExactly()
    {
        Fresh.Profile();
        Fresh.Launch();

        Assert.True(GameData.ContainsWord("CAT"));
        Assert.True(GameData.ContainsWord("KITCHEN"));
        // The lookup is case-sensitive: only upper-case words match.
        Assert.False(GameData.ContainsWord("cat"));
        Assert.False(GameData.ContainsWord("XQZ"));
        Assert.False(GameData.ContainsWord("AB"));
    }

    [Fact]
    public void DiamondsAreAddedSavedAndAnnounced()
    {
        Fresh.Profile();
        Fresh.Platform();
        var listener = new DiamondListener();
        // The handler is given by name as a string and is a private instance method, so the bus
        // must find it on the listener object.
        Reg.EventDispatcher.AddEventListener(AppEventType.DiamondCountChanged, "OnDiamondCountChanged", listener);
        var before = CurrencyManager.DiamondCount;

        CurrencyManager.AddDiamond(25);
        // Adding 25 and then taking 10 gives two announcements, carrying the totals before+25 and
        // before+15.
        CurrencyManager.SubDiamond(10);

        // The listener is removed before the asserts so later changes cannot add to Counts.
        Reg.EventDispatcher.RemoveEventListener(AppEventType.DiamondCountChanged, "OnDiamondCountChanged", listener);
        Assert.Equal(before + 15, CurrencyManager.DiamondCount);
        Assert.Equal(before + 15, PlayerPrefs.GetInt("user_diamond_count"));
        Assert.Equal(new List<int> { before + 25, before + 15 }, listener.Counts);
    }

    [Fact]
    public void LegacyCoinsBecomeDiamondsThatTheNextRunKeeps()
    {
        Fresh.Profile();
        // Removing this key makes the profile look as if its coins were never converted.
        PlayerPrefs.DeleteKey(CurrencyManager.KEY_HADLE_DEPRECATED_COIN);   // a profile from before the diamonds
        PlayerPrefs.SetInt("user_coin_count", 2500);
        Fresh.NewProcess();
        // The coins are expected to convert into this diamond count on the first run.
        Assert.Equal(60 + 26, CurrencyManager.DiamondCount);

        UnityEngine.Application.Quit();
        // The process ends and the engine resets on the same folder; the second run must not
        // convert the coins again, so the count stays the same.
        Host.Reset();
        Fresh.NewProcess();
        Assert.Equal(60 + 26, CurrencyManager.DiamondCount);
    }

    [Fact]
    public void FreeBombsStartAtFiveAndCount()
    {
        Fresh.Profile();
        Fresh.Platform();
        Assert.Equal(5, CurrencyManager.GetFreeBombCount());

        // One spent and three added: 5 - 1 + 3 = 7.
        CurrencyManager.SubFreeBomb();
        CurrencyManager.AddFreeBomb(3);
        Assert.Equal(7, CurrencyManager.GetFreeBombCount());

        CurrencyManager.ClearFreeBomb();
        Assert.Equal(0, CurrencyManager.GetFreeBombCount());
    }

    [Fact]
    public void EventBusCallsHandlersByName()
    {
        var bus = new AppEventDispatcher("test");
        var listener = new DiamondListener();
        // The name is given in lower case but still reaches OnDiamondCountChanged, so the test
        // expects the name match to ignore case.
        bus.AddEventListener(AppEventType.DiamondCountChanged, "ondiamondcountchanged", listener);
        // OnWin is static and registered through the type instead of an instance.
        bus.AddEventListener(AppEventType.Win, "OnWin", typeof(DiamondListener), true);

        bus.DispatchEvent(AppEventType.DiamondCountChanged, 7);
        bus.DispatchEvent(AppEventType.Win);
        bus.RemoveEventListener(AppEventType.DiamondCountChanged, "ondiamondcountchanged", listener);
        // Sent after removal, so 8 must not reach Counts.
        bus.DispatchEvent(AppEventType.DiamondCountChanged, 8);

        Assert.Equal(new List<int> { 7 }, listener.Counts);
        Assert.Equal(1, DiamondListener.Wins);
    }

    /// <summary>
    /// Wins is static and Counts belongs to each instance, which lets one class test both the
    /// instance and the static way of registering.
    /// </summary>
    private class DiamondListener
    {
        public static int Wins;
        public readonly List<int> Counts = new List<int>();

        private void OnDiamondCountChanged(AppEvent<int> evt) => Counts.Add(evt.Data);

        private static void OnWin(AppEvent evt) => Wins++;
    }
}
