/*
 * Exercises the level helpers in the real Main scene: bomb, hint, shuffle, frozen letters, lucky
 * spin and free coins by video. Level builds each case from a returning player on a chosen story
 * level, with the number of free bombs and the phone's answers set before the game starts.
 * SetDiamonds moves the diamond count to an exact figure, so costs can be read off as differences.
 * The tests click buttons through Host, run frames, and check the letter boxes, the typed answer
 * row, the currency counts and the saved level progress.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using static Fresh;

/// <summary>
/// The level helpers through the real "Main" scene: bomb, hint, shuffle, frozen letters, lucky spin,
/// free coins by video.
/// </summary>
public class HelperTests
{
    // a returning player on the given story level in "Main"; prefs and phone answers as given
    static void Level(int level, int freeBombs = 5, params (string method, object value)[] phone)
    {
        // The free-bomb pref is written after Returning and saved before the game starts, so the
        // run reads it.
        Returning(level, phone);
        PlayerPrefs.SetInt("user_free_bomb_count", freeBombs);
        PlayerPrefs.Save();
        Fresh.StartGame();
        Play();
        Assert.Equal("Main", Host.ActiveScene);
    }

    /// <summary>
    /// Includes inactive boxes, so letters that are hidden are counted as well.
    /// </summary>
    static LetterBox[] Boxes() { return GameObject.Find("centerPoint").GetComponentsInChildren<LetterBox>(true); }
    /// <summary>
    /// Goes through SubDiamond or AddDiamond by the difference, so the count is changed and saved
    /// the normal way; for example, from 85 to 60 it calls SubDiamond(25).
    /// </summary>
    static void SetDiamonds(int n)
    {
        if (CurrencyManager.DiamondCount > n) CurrencyManager.SubDiamond(CurrencyManager.DiamondCount - n);
        else if (CurrencyManager.DiamondCount < n) CurrencyManager.AddDiamond(n - CurrencyManager.DiamondCount);
    }

    // ---------- bomb and hint ----------

    [Fact]
    public void BombGreysUselessLettersPayingAFreeBombThenDiamondsThenOpensTheShop()
    {
        // One free bomb, so the first press uses it and the second must cost diamonds.
        Level(6, freeBombs: 1);   // TREE from six letters: two are useless
        SetDiamonds(60);

        Assert.True(Host.Click("bombButton"));
        Host.Step(1f);
        // Exactly one letter is greyed, paid for by the free bomb, so the diamonds stay at 60.
        Assert.Single(Boxes(), b => b.LetterInfo.state == ColorState.GRAY);
        Assert.Equal(0, CurrencyManager.GetFreeBombCount());
        Assert.Equal(60, CurrencyManager.DiamondCount);

        // The second press costs all 60 diamonds and greys the other useless letter; neither grey
        // letter is in TREE.
        Assert.True(Host.Click("bombButton"));
        Host.Step(1f);
        var grey = Boxes().Where(b => b.LetterInfo.state == ColorState.GRAY).Select(b => b.LetterInfo.Letter).ToArray();
        Assert.Equal(2, grey.Length);
        Assert.All(grey, c => Assert.DoesNotContain(c, "TREE"));
        Assert.Equal(0, CurrencyManager.DiamondCount);

        // A third press finds nothing useless left and cannot pay, so the shop opens.
        Assert.True(Host.Click("bombButton"));   // nothing useless left, no bomb, no diamonds: the shop
        Host.Step(1f);
        Assert.True(Shows("ShopDialog"));
    }

    [Fact]
    public void BombWithNoUselessLetterRevealsAHintAndThePlayerTypesTheRest()
    {
        Level(6);   // TREE, the T given as the level's hint
        // The test expects three presses with five free bombs to end at TR__, one letter past the
        // given T.
        for (int i = 0; i < 3; i++) { Assert.True(Host.Click("bombButton")); Host.Step(2f); }
        Assert.Equal("TR__", Typed());

        Tap("E");
        Assert.Equal("TRE_", Typed());
        // A short step is enough to fill the last cell; the win dialog comes later.
        Host.Click("E"); Host.Step(0.05f);
        Assert.Equal("TREE", Typed());
        Host.Step(4f);
        Assert.True(Shows("LevelClearDialog"));
    }

    [Fact]
    public void AHintPaidWithDiamondsIsKeptInTheNextRun_HintingTheLastLetterWinsTheLevel()
    {
        Level(6, freeBombs: 0);
        // The test expects three bomb presses to use all 180 diamonds, with no free bombs.
        SetDiamonds(180);
        for (int i = 0; i < 3; i++) { Assert.True(Host.Click("bombButton")); Host.Step(2f); }
        Assert.Equal("TR__", Typed());
        Assert.Equal(0, CurrencyManager.DiamondCount);

        Host.Reset();
        Fresh.StartGame();
        Play();
        // The hinted R comes back in a new run, so the paid hint was saved.
        Assert.Equal("TR__", Typed());

        SetDiamonds(120);
        // 120 diamonds pay for the two remaining letters, and hinting the last letter wins the
        // level.
        for (int i = 0; i < 2; i++) { Assert.True(Host.Click("bombButton")); Host.Step(2f); }
        Assert.Equal("TREE", Typed());
        Host.Step(4f);
        Assert.True(Shows("LevelClearDialog"));
    }

    [Fact]
    public void UndoAfterAHintTakesTheTappedCellsLetter()
    {
        Level(6);   // TREE, the T given as the level's hint
        Tap("RE");
        Assert.Equal("TRE_", Typed());
        // The undo button removes the newest filled cell's letter, the E in cell 2, and leaves the
        // hinted T and the R.
        Assert.True(Host.Click("clickButton"));   // the newest shown cell: the E in cell 2
        Host.Step(0.2f);
        Assert.Equal("TR__", Typed());
        Tap("EE");
        Host.Step(4f);
        Assert.True(Shows("LevelClearDialog"));
    }

    [Fact]
    public void DraggingTheRestAfterAHintWinsTheLevel()
    {
        Level(6);   // TREE, the T given as the level's hint
        int slot = 1;
        foreach (var c in "REE")
        {
            // Slot 0 holds the hinted T, so R, E and E are dragged into slots 1, 2 and 3, each
            // from an active box with that letter.
            Boxes().First(b => b.gameObject.activeSelf && b.LetterInfo.Letter == c).SendMessage("OnCellDragged", slot++);
            Host.Step(0.3f);
        }
        Assert.Equal("TREE", Typed());
        Host.Step(4f);
        Assert.True(Shows("LevelClearDialog"));
    }

    // ---------- shuffle ----------

    [Fact]
    public void ShuffleMovesTheLetters()
    {
        Level(6);
        var before = Boxes().Select(b => b.myRectTransform.anchoredPosition).ToArray();
        bool moved = false;
        // Up to three shuffles, because a shuffle can leave every box in place; moving more than
        // one unit counts as moved.
        for (int i = 0; i < 3 && !moved; i++)
        {
            Assert.True(Host.Click("shuffleButton"));
            Host.Step(1f);
            moved = Boxes().Select(b => b.myRectTransform.anchoredPosition).Where((p, k) => (p - before[k]).magnitude > 1f).Any();
        }
        Assert.True(moved);
        // The positions are compared as sorted strings, the new ones rounded: shuffling only
        // trades places among the same spots.
        Assert.Equal(before.Select(p => p.x + "," + p.y).OrderBy(s => s), Boxes().Select(b => b.myRectTransform.anchoredPosition).Select(p => Mathf.Round(p.x) + "," + Mathf.Round(p.y)).OrderBy(s => s));
    }

    // ---------- frozen letters ----------

    [Fact]
    public void FrozenLettersCannotBeTappedUntilABombThawsThem()
    {
        // The phone's answer 2 makes K frozen in KITCHEN, with five free bombs.
        Level(12, 5, ("getFrozenAndBoomTestGroup", 2));   // KITCHEN, K frozen
        var k = Boxes().Single(b => b.LetterInfo.Letter == 'K');
        Assert.Equal(ColorState.FFOZEN, k.LetterInfo.state);

        // The click on the frozen K types nothing.
        Assert.True(Host.Click("K"));
        Host.Step(0.5f);
        Assert.Equal("_______", Typed());

        Assert.True(Host.Click("bombButton"));
        Host.Step(1f);
        // The bomb thaws K and uses a free bomb (5 to 4) instead of greying a letter.
        Assert.Equal(ColorState.None, k.LetterInfo.state);
        Assert.Equal(4, CurrencyManager.GetFreeBombCount());

        Assert.True(Host.Click("K"));
        Host.Step(0.5f);
        Assert.Equal("K______", Typed());
    }

    [Fact]
    public void FreeBombGroup_PastLevelTwelveTheBombCostsDiamondsAndTheButtonOffersNoFreeBomb()
    {
        // The phone's answer 3 puts the player in the group where the free bombs are cleared on
        // opening past level twelve.
        Level(14, 5, ("getFrozenAndBoomTestGroup", 3));   // the free bombs are cleared as the level opens
        SetDiamonds(200);
        Assert.DoesNotContain("FREE", Host.Screen());

        Assert.True(Host.Click("bombButton"));
        Host.Step(1f);
        // With no free bomb, the bomb costs 60 diamonds: 200 - 60 = 140.
        Assert.Equal(140, CurrencyManager.DiamondCount);
        Assert.DoesNotContain("FREE", Host.Screen());
    }

    // ---------- lucky spin ----------

    [Fact]
    public void LuckySpinAppearsAfterWrongAnswersFirstGivesTheHintThenPays()
    {
        Level(6);
        SetDiamonds(60);
        var button = GameObject.Find("luckySpinButton").GetComponent<RectTransform>();
        float hidden = button.anchoredPosition.x;
        // Wrong words are sent until the button slides right, at most eight times; the T is tapped
        // by a bare click so the last tap isn't checked.
        for (int i = 0; i < 8 && button.anchoredPosition.x <= hidden; i++) { Tap("EER"); Host.Click("T"); Host.Step(1.5f); }   // EERT: not a word
        Assert.True(button.anchoredPosition.x > hidden);

        Assert.True(Host.Click("luckySpinButton"));
        Host.Step(1f);
        Assert.True(Shows("LuckySpinDialog"));
        Assert.True(Host.Click("spinButton"));
        Host.Step(5f);
        // The second press of the same button claims the prize.
        Assert.True(Host.Click("spinButton"));   // CLAIM
        Host.Step(3f);
        Assert.False(Shows("LuckySpinDialog"));
        Assert.Equal("TR__", Typed());   // the free hint, saved at once
        // The free hint is saved at once: the stored hint letters are now TR.
        Assert.Equal("TR", CacheUtil.Load<LevelProgressInfo>("lvlpgr.dat").HintLetter);

        // After a while the button slides back to its hidden position.
        Host.Step(8f);
        Assert.Equal(hidden, button.anchoredPosition.x);
        // With TR fixed, typing TE gives TRTE, which is not a word, until the button comes back.
        for (int i = 0; i < 25 && button.anchoredPosition.x <= hidden; i++) { Tap("TE"); Host.Step(1.5f); }   // TRTE: not a word
        Assert.True(button.anchoredPosition.x > hidden);
        int before = CurrencyManager.DiamondCount;
        // A fixed seed makes this second spin give the same prize each time.
        UnityEngine.Random.InitState(1);
        Assert.True(Host.Click("luckySpinButton"));
        Host.Step(1f);
        Assert.True(Host.Click("spinButton"));
        Host.Step(5f);
        Assert.True(Host.Click("spinButton"));
        Host.Step(4f);
        // The second spin pays diamonds instead of a hint.
        Assert.True(CurrencyManager.DiamondCount > before);   // a diamond pack
    }

    // ---------- free coins by video ----------

    [Fact]
    public void FreeCoinsWithNoAdSaysTheAdIsNotReady()
    {
        Level(6);
        Assert.True(Host.Click("freeCoinsButton"));
        Host.Step(1f);
        Assert.True(Shows("FreeCoinsDialog"));
        // With no ad loaded, confirming gives the not-ready toast and no reward dialog.
        Assert.True(Host.Click("affirmButton"));
        Host.Step(0.5f);
        Assert.Contains("toast: Ads Not Ready!", Host.Screen());
        Assert.False(Shows("FreeCoinsClamDialog"));

        Host.Step(3f);
        // On the second press the dialog is skipped and the video is asked for straight away.
        Assert.True(Host.Click("freeCoinsButton"));   // the second time straight to the video
        Host.Step(0.5f);
        Assert.Contains("toast: Ads Not Ready!", Host.Screen());
    }

    [Fact]
    public void ARewardedVideoThroughThePhonesAnswersPaysTheFreeCoins()
    {
        // The phone reports an ad as loaded both when asked and when it is shown.
        Level(6, 5, ("isAdLoaded", true), ("isAdLoadedWhenShow", true));
        int before = CurrencyManager.DiamondCount;
        // The phone announces the ad for view 4 as loaded before the button is used.
        AndroidPhone.Send("AndroidAdBridge", "OnAdLoaded", "4");
        Host.Step(1f);

        Assert.True(Host.Click("freeCoinsButton"));
        Host.Step(1f);
        Assert.True(Host.Click("affirmButton"));
        Host.Step(0.5f);
        // The game calls showAd with that view id on the Java side.
        Assert.Contains(AndroidPhone.Calls, c => c.EndsWith(".showAd(4)"));

        // The rewarded and closed messages for view 4 finish the video and open the reward dialog.
        AdWatched(4);
        Host.Step(1f);
        Assert.True(Shows("FreeCoinsClamDialog"));
        Assert.True(Host.Click("clamButton"));
        Host.Step(4f);
        // Claiming adds 60 diamonds to the count from before the video.
        Assert.Equal(before + 60, CurrencyManager.DiamondCount);
    }
}
