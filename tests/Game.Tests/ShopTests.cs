/*
 * Covers shop purchases, the shop's free video item, the daily sign-in, the spin reward and the
 * ads around a level clear. The Android side is scripted with AndroidPhone.Answer for call results
 * and AndroidPhone.Send for messages back into the game, and every call is checked in
 * AndroidPhone.Calls. Home registers the config answer before StartGame. Purchases find the bought
 * pack by parsing the last buyCoins call, and sign-in days move on when NextDay back-dates the
 * stored sign-in times and restarts. The ad tests begin with Returning and a set of phone answers,
 * then play a level up to its clear dialog.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using static Fresh;

/// <summary>
/// The shop (packs bought through the phone, the free video item), the daily sign-in and the spin reward.
/// </summary>
public class ShopTests
{
    /// <summary>
    /// This is the remote config given as the getConfigString answer in the sign-in tests, before
    /// each start.
    /// </summary>
    const string SignInConfig = "{\"signin_test\":1}";

    // a returning player (not the first launch) on Home; the phone's remote config as given
    static void Home(string config = null)
    {
        Fresh.Profile();
        if (config != null) AndroidPhone.Answer("getConfigString", config);
        PlayerPrefs.SetInt(UserStrategy.PREF_KEY_LAUNCH_COUNT, 1);
        Fresh.StartGame();
        Assert.Equal("Home", Host.ActiveScene);
    }


    static void OpenShop()
    {
        Assert.True(Host.Click("shopButton"));
        Host.Step(1f);
        Assert.True(Shows("ShopDialog"));
    }

    static string LastBought()
    {
        // The helper takes the newest call containing ".buyCoins(" and returns the text after its
        // first '(' with trailing ')' trimmed, so "X.buyCoins(no_ads)" gives "no_ads". Last throws
        // if no such call exists.
        var call = AndroidPhone.Calls.Last(c => c.Contains(".buyCoins("));
        return call.Substring(call.IndexOf('(') + 1).TrimEnd(')');
    }

    // ---------- purchase ----------

    [Fact]
    public void APurchasePaidByThePhoneAddsThePacksDiamondsOnce()
    {
        Home();
        OpenShop();
        int before = CurrencyManager.DiamondCount;
        // A true buyCoins answer stands for a payment the phone completes.
        AndroidPhone.Answer("buyCoins", true);

        Assert.True(Host.Click("buyButton"));
        Host.Step(Host.FrameTime);
        Host.Step(5f);

        // Single fails unless exactly one pack has the bought sku, and that pack's diamonds must
        // be added.
        var pack = SkuManager.GetAllSkuInfos().Single(s => s.Sku == LastBought());
        Assert.Equal(before + pack.Diamonds, CurrencyManager.DiamondCount);
        Assert.False(Shows("LoadingDialog"));
        Assert.False(Shows("PaymentFailedDialog"));

        // Sending the success message again for the same sku must not add the pack a second time.
        AndroidPhone.Send("PaymentController", "PaymentSuccess", pack.Sku);   // the same answer again
        Host.Step(5f);
        Assert.Equal(before + pack.Diamonds, CurrencyManager.DiamondCount);
    }

    [Fact]
    public void AnUnpaidPurchaseShowsLoadingThenPaymentFailedAndRetryBuysAgain()
    {
        Home();
        OpenShop();
        int before = CurrencyManager.DiamondCount;

        // With no buyCoins answer, loading shows after one frame. It is replaced by the
        // payment-failed dialog within 1.5 seconds, and retry calls buyCoins a second time.
        Assert.True(Host.Click("buyButton"));
        Host.Step(Host.FrameTime);
        Assert.True(Shows("LoadingDialog"));
        Host.Step(1.5f);
        Assert.False(Shows("LoadingDialog"));
        Assert.True(Shows("PaymentFailedDialog"));

        Assert.True(Host.Click("retryButton"));
        Host.Step(1.5f);
        Assert.Equal(2, AndroidPhone.Calls.Count(c => c.Contains(".buyCoins(")));
        Assert.True(Shows("PaymentFailedDialog"));
        Assert.Equal(before, CurrencyManager.DiamondCount);

        // the remove-ads purchase, whose retry buys remove-ads again, and a reply with no purchase pending, do not throw
        Assert.True(Host.Click("closeButton"));
        Host.Step(1f);
        Assert.True(Host.Click("RemoveAdButton"));
        Host.Step(1.5f);
        Assert.Equal("no_ads", LastBought());
        Assert.True(Shows("PaymentFailedDialog"));
        Assert.True(Host.Click("retryButton"));
        Host.Step(1.5f);
        Assert.Equal(2, AndroidPhone.Calls.Count(c => c.Contains(".buyCoins(no_ads)")));
        // The failure reply names a different sku while no purchase is pending. Host.Errors must
        // still be empty and the balance unchanged.
        AndroidPhone.Send("PaymentController", "PaymentFailure", "coin_1");
        Host.Step(1f);
        Assert.Equal(before, CurrencyManager.DiamondCount);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void AnAdFreeUsersShopHidesTheRemoveAdsButtonAndListsOneNewIdeaItem()
    {
        Returning(1, ("getRemoveAdsUnlocked", true));
        Fresh.StartGame();
        OpenShop();
        // For a player with ads removed, the remove-ads button cannot be clicked and exactly one
        // new-idea item is active.
        Assert.False(Host.Click("RemoveAdButton"));
        Assert.Single(UnityEngine.Object.FindObjectsOfType<NewIdeaItem>(), i => i.gameObject.activeInHierarchy);
    }

    // ---------- the shop's video item ----------

    [Fact]
    public void TheShopVideoItemGivesSixtyDiamondsOnceWithoutAnAd()
    {
        Home();
        OpenShop();
        int before = CurrencyManager.DiamondCount;

        Assert.True(Host.Click("watchButton"));
        Host.Step(5f);
        // The first press pays 60 diamonds with no ad shown.
        Assert.Equal(before + 60, CurrencyManager.DiamondCount);

        Host.Click("watchButton");                 // later presses need an ad; the phone has none
        Host.Step(5f);
        Assert.Equal(before + 60, CurrencyManager.DiamondCount);
    }

    // ---------- daily sign-in ----------

    static void ClaimSignIn()
    {
        Assert.True(Shows("LandingRewardDialog"));
        Assert.True(Host.Click("receiveButton"));
        Host.Step(5f);
        Assert.False(Shows("LandingRewardDialog"));
    }

    // the days of the sign-in whose mark shows
    static string Days(string mark)
    {
        // Items are read in child order under Content, and the 1-based index of each one with an
        // active mark is concatenated. If only the second item shows it, the result is "2".
        var items = GameObject.Find("Content").GetComponentsInChildren<LandingRewardItem>();
        return string.Concat(items.Select((item, i) => item.transform.Find(mark).gameObject.activeSelf ? (i + 1).ToString() : ""));
    }

    static void NextDay()
    {
        // Both stored dates are set a day and a minute before now, so the restart counts as a
        // later day. The config answer is given again after Reset, before the start, just as Home
        // does.
        var yesterday = DateTime.Now.AddDays(-1).AddMinutes(-1);
        CPlayerPrefs.SetDateTime("landing_show_date_time", yesterday);
        CPlayerPrefs.SetDateTime("landing_reward_date_time", yesterday);
        CPlayerPrefs.Save();
        Host.Reset();
        AndroidPhone.Answer("getConfigString", SignInConfig);
        Fresh.StartGame();
        Host.Step(1f);
    }

    [Fact]
    public void TheSignInOffersEachDaysRewardAndMovesTheDayOn()
    {
        Home(SignInConfig);
        Host.Step(1f);
        int before = CurrencyManager.DiamondCount;
        ClaimSignIn();                                                   // day 1: 60 diamonds
        Assert.Equal(before + 60, CurrencyManager.DiamondCount);
        // After day 1 the stored count is 2, one more than the days claimed.
        Assert.Equal(2, PlayerPrefs.GetInt("landing_reward_count"));

        Assert.Null(GameObject.Find("showText"));                       // the folded banner: its icon alone
        Assert.NotNull(GameObject.Find("icon"));

        NextDay();                                                       // day 2: 100 diamonds
        // On day 2, day 1 carries the clear mark and day 2 the light and frame marks, and no mask
        // object exists.
        Assert.Equal("1", Days("clear"));
        Assert.Equal("2", Days("light"));
        Assert.Equal("2", Days("frame"));
        Assert.Null(GameObject.Find("mask"));
        before = CurrencyManager.DiamondCount;
        ClaimSignIn();
        Assert.Equal(before + 100, CurrencyManager.DiamondCount);
        Assert.Equal(3, PlayerPrefs.GetInt("landing_reward_count"));

        NextDay();                                                       // day 3: 3 bombs
        int bombs = CurrencyManager.GetFreeBombCount();
        ClaimSignIn();
        // The day 3 reward is three free bombs, not diamonds.
        Assert.Equal(bombs + 3, CurrencyManager.GetFreeBombCount());
        Assert.Equal(4, PlayerPrefs.GetInt("landing_reward_count"));

        Host.Reset();                                                    // the same day: nothing offered
        AndroidPhone.Answer("getConfigString", SignInConfig);
        Fresh.StartGame();
        Host.Step(1f);
        Assert.False(Shows("LandingRewardDialog"));
    }

    [Fact]
    public void AfterTwoWeeksTheBannerTakesAnEmailAndShowsItInItsEnlargedPanel()
    {
        Home(SignInConfig);
        // The count is written after the start but before the step that opens the sign-in dialog.
        PlayerPrefs.SetInt("landing_entity_reward_count", 3);            // the third week
        Host.Step(1f);
        ClaimSignIn();
        Assert.True(Host.Click("dropDownButton"));
        Host.Step(0.1f);                                                 // the panel still opening
        Assert.True(Host.Type("mailInputField", "ann@example.com"));
        // The email is typed while the panel is still opening. It is saved under
        // landing_fourth_mail, and the panel's final y position is asserted exactly.
        Assert.True(Host.Click("submitbutton"));
        Host.Step(1f);
        Assert.Equal("ann@example.com", PlayerPrefs.GetString("landing_fourth_mail"));
        Assert.Equal(-788f, GameObject.Find("signInBg").GetComponent<RectTransform>().anchoredPosition.y);
    }

    // ---------- spin reward ----------

    [Fact]
    public void TheSpinRewardPaysTheItemItStopsOn()
    {
        Home();
        int before = CurrencyManager.DiamondCount;
        // The dialog is shown directly as a stack, with 15 seconds allowed for the spin to stop.
        DialogManager.ShowDialog(DialogType.SpinRewardDialog, new SpinRewardDialogContext(), DialogShowOption.STACK);
        Host.Step(15f);

        // Exactly one item must be highlighted. If its text shows, the number after '+' is the
        // diamond amount paid. Otherwise the gift remind dialog opens, boost_until_day becomes
        // positive and no diamonds are paid.
        var item = UnityEngine.Object.FindObjectsOfType<SpinRewardItem>().Single(i => i.transform.Find("highlightImage").gameObject.activeSelf);
        var text = item.transform.Find("itemText");
        if (text.gameObject.activeSelf)
            Assert.Equal(before + int.Parse(text.GetComponent<UnityEngine.UI.Text>().text.TrimStart('+')), CurrencyManager.DiamondCount);
        else
        {
            Assert.True(Shows("GiftRemindDialog"));                       // an escape object boosts some days
            Assert.True(PlayerPrefs.GetInt("boost_until_day") > 0);
            Assert.Equal(before, CurrencyManager.DiamondCount);
        }
    }

    // ---------- the level-clear video, the interstitial and the in-house ads ----------

    // a returning player wins story level 12, where the level-clear video button shows; the phone's answers as given
    static void WinLevelTwelve(params (string method, object value)[] phone)
    {
        // Play here is Fresh.Play. The letters of KITCHEN are clicked by object name, 0.2 seconds
        // apart.
        Returning(12, phone);
        Fresh.StartGame();
        Play();
        Host.Click("closeButton");          // the notification guide, if it shows
        Host.Step(0.5f);
        UnityEngine.Random.InitState(4);    // the win page's gift is a spin, whose first stop is an escape object
        foreach (var c in "KITCHEN") { Assert.True(Host.Click(c.ToString())); Host.Step(0.2f); }
        Host.Step(8f);
        Assert.True(Shows("LevelClearDialog"));
    }

    [Fact]
    public void WithNoAdTheLevelClearShowsNoVideoNoInterstitialAndNoInHouseAd()
    {
        WinLevelTwelve();
        // With no ad loaded, the video button is listed as off and clicking it does nothing.
        Assert.Contains("watchVideoBtn [Button off]", Host.Screen());
        Host.Click("watchVideoBtn");
        Host.Step(4f);                      // past the in-house ad's turn
        Assert.True(Host.Click("nextLevelButton"));
        Host.Step(4f);

        Assert.False(Shows("LevelClearDialog"));
        Assert.False(Shows("InHouseAdDialog"));
        // No showAd call may reach the phone, so neither a video nor an interstitial is requested.
        Assert.DoesNotContain(AndroidPhone.Calls, c => c.Contains(".showAd("));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void ALevelClearVideoPaidByThePhoneOpensTheSpinRewardAndItsEscapeObjectTheGiftRemind()
    {
        // With an ad loaded, the click calls showAd(1), and AdWatched(1) reports the watched ad.
        // Because of the seeded random generator, the spin stops on the escape object, which opens
        // the gift remind instead of paying diamonds.
        WinLevelTwelve(("isAdLoadedWhenShow", true));
        int before = CurrencyManager.DiamondCount;
        Assert.True(Host.Click("watchVideoBtn"));
        Host.Step(0.5f);
        Assert.Contains(AndroidPhone.Calls, c => c.EndsWith(".showAd(1)"));

        AdWatched(1);
        Host.Step(1f);
        Assert.True(Shows("SpinRewardDialog"));
        Host.Step(12f);
        Assert.True(Shows("GiftRemindDialog"));
        Assert.True(PlayerPrefs.GetInt("boost_until_day") > 0);
        Assert.Equal(before, CurrencyManager.DiamondCount);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void AChapterEndVideoDoublesTheRewardThenMovesOnToTheNextLevel()
    {
        Returning(20, ("isAdLoadedWhenShow", true));
        Fresh.StartGame();
        Play();
        Tap("WATER");
        // Until waits for the dialog, and a failure prints the screen dump.
        Assert.True(Until(() => Shows("LevelClearDialog")), Host.Screen());
        Host.Step(8f);
        int before = CurrencyManager.DiamondCount;
        Assert.True(Host.Click("watchVideoBtn"));
        Host.Step(0.5f);

        // Watching the chapter-end video pays twice the chapter clear reward, and the game then
        // moves on to level 21.
        AdWatched(3);
        Host.Step(12f);
        Assert.False(Shows("LevelClearDialog"), Host.Screen());
        Assert.Equal(before + 2 * UserStrategy.GetChapterClearRewardCount(), CurrencyManager.DiamondCount);
        Assert.Equal(21, GameData.CurrentLevel);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void AnOfferedFloatVideoAdPlaysAtTheLevelClear()
    {
        const string url = "http://example.invalid/ad.mp4";
        // The single offer has id 1 and appId 7, and the show event's label "7_1" joins those two
        // values. Writing an empty file at the local path makes the video count as already
        // downloaded.
        Returning(23, ("getTransferFlowAds", "{\"offers\":[{\"id\":1,\"weight\":1,\"appId\":7,\"videoUrl\":\"" + url + "\"}]}"));
        System.IO.File.WriteAllText(DownloadManager.GetLocalFile(url), "");   // downloaded before: no network
        Fresh.StartGame();
        Play();
        Tap("RED");
        Assert.True(Until(() => Shows("LevelClearDialog")), Host.Screen());
        Host.Step(1f);
        Assert.Contains("AnalyticsHelper.sendEvents(ig_float_ads, show, 7_1)", AndroidPhone.Calls);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void AFloatVideoAdWhoseDownloadFailsLeavesNoFileBehindAndDoesNotShow()
    {
        // The video URL is a file path to a missing file.
        string url = "file://" + System.IO.Path.GetTempPath() + "word-escape-tests/missing.mp4";
        Returning(23, ("getTransferFlowAds", "{\"offers\":[{\"id\":1,\"weight\":1,\"appId\":7,\"videoUrl\":\"" + url + "\"}]}"));
        Fresh.StartGame();
        Play();
        string tmp = DownloadManager.GetLocalFile(url) + DownloadManager.TMP;
        // The temporary download file is the local path plus the TMP suffix. It is polled up to 50
        // times at 100 ms, about five seconds, until it is gone.
        for (int i = 0; i < 50 && System.IO.File.Exists(tmp); i++) System.Threading.Thread.Sleep(100);   // the download ends on another thread
        Assert.False(System.IO.File.Exists(tmp));
        Tap("RED");
        Assert.True(Until(() => Shows("LevelClearDialog")), Host.Screen());
        Host.Step(1f);
        // Since the download failed, no show event may be sent when the level clears.
        Assert.DoesNotContain("AnalyticsHelper.sendEvents(ig_float_ads, show, 7_1)", AndroidPhone.Calls);
        Assert.Empty(Host.Errors);
    }
}
