/*
 * Checks the Home and in-level menus and their dialogs through the real scenes. Outcomes are read
 * from dialog visibility, screen text, saved prefs and the AndroidPhone.Calls log of calls made to
 * the Android side. Home prepares a fresh profile with a launch count of 1. InLevel also writes a
 * max passed level of 4, the current level and the guide flag, then presses play. Several tests
 * reset the host and start again on the same prefs to check what lasts across runs.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Fresh;

/// <summary>
/// The menus and their dialogs (settings, level list, rate us, gift code, quit), through the real scenes.
/// </summary>
public class MenuTests
{
    // a returning player (not the first launch) on Home
    static void Home()
    {
        Fresh.Profile();
        PlayerPrefs.SetInt(UserStrategy.PREF_KEY_LAUNCH_COUNT, 1);
        PlayerPrefs.Save();
        Fresh.StartGame();
        Assert.Equal("Home", Host.ActiveScene);
    }

    // a returning player who passed the levels before this one, in it (the notification guide already seen)
    static void InLevel(int level, bool guideSeen = true)
    {
        Fresh.Profile();
        PlayerPrefs.SetInt(UserStrategy.PREF_KEY_LAUNCH_COUNT, 1);
        // With 4 levels passed, the level list's newest unlocked level is 5. The current level is
        // written separately, so tests can open levels such as 6 or 22.
        PlayerPrefs.SetInt("max_passed_level", 4);
        PlayerPrefs.SetInt("current_level", level);
        // Passing false leaves the notification guide due on entering the level.
        CPlayerPrefs.SetBool(PrefKeys.PREF_KEY_SHOWN_NOTIFICATIN_GUIDE, guideSeen);
        PlayerPrefs.Save();
        Fresh.StartGame();
        Click("playButton", 3f);
        // The mission text proves that play opened the requested level.
        Assert.Contains("missionText \"" + level + "\"", Host.Screen());
    }


    static void Click(string name, float seconds = 1f)
    {
        // If Host.Click returns false, the test fails with the button's name in its message.
        Assert.True(Host.Click(name), "no button " + name);
        Host.Step(seconds);
    }

    [Fact]
    public void SettingsSwitchesAreSavedAcrossRunsAndTheOthersGoToThePhone()
    {
        Home();
        Click("settingsButton");
        Assert.True(Shows("SettingsDialog"));
        // Music and sound only change stored options. Notification, feedback and share must each
        // show up as a call to the Android side.
        Click("musicButton");
        Click("soundButton");
        Click("notificationButton");
        Click("feedbackButton");
        Click("shareButton");
        Assert.Contains("UserNotificationManager.setIsNotificationOn(1)", AndroidPhone.Calls);
        Assert.Contains("UnityPlayerActivity.sendFeedback()", AndroidPhone.Calls);
        Assert.Contains("UnityPlayerActivity.shareApp()", AndroidPhone.Calls);

        // the next run, on the same profile
        Host.Reset();
        // After the reset the dialog's images must show music and sound off and notifications on,
        // and GameOptions must agree, so the switches were stored and not only drawn.
        Fresh.StartGame();
        Click("settingsButton");
        var screen = Host.Screen();
        Assert.Contains("closedBgMusicImage", screen);
        Assert.Contains("closedButtonSoundImage", screen);
        Assert.DoesNotContain("openedBgMusicImage", screen);
        Assert.Contains("openNotificationOnImage", screen);
        Assert.False(GameOptions.Instance.IsBgMusicOn);
    }

    [Fact]
    public void TheLevelListOpensLevelOneFromHome()
    {
        Home();
        Click("levelListButton", 2f);
        Assert.True(Shows("LevelListDialog"));
        Assert.Contains("chapterText \"Chapter 1\"", Host.Screen());
        // On a fresh profile the list opens on chapter 1, where the only unlocked item is the one
        // clicked.
        Click("MyButton", 5f);   // the only unlocked level
        Assert.Equal("Main", Host.ActiveScene);
        Assert.Equal(1, GameData.CurrentLevel);
    }

    [Fact]
    public void TheLevelListMarksThePassedLevelsTheCurrentOneAndTheLockedOnes()
    {
        Returning(15);
        Fresh.StartGame();
        Click("levelListButton", 2f);
        var items = UnityEngine.Object.FindObjectsOfType<LevelListItem>().Where(i => i.gameObject.activeInHierarchy).ToArray();
        // Level 16 must be among the active items, so the locked case is actually checked.
        Assert.Contains(items, i => i.LevelOrder == 16);
        foreach (var item in items)
        {
            var marks = new[] { "passImage", "headImage", "lockImage" }.Where(n => item.transform.Find(n).gameObject.activeSelf);
            // Joining the active mark names must give exactly one name: levels below 15 are
            // passed, 15 is the head, and the rest are locked.
            Assert.Equal(item.LevelOrder < 15 ? "passImage" : item.LevelOrder == 15 ? "headImage" : "lockImage", string.Join(",", marks));
        }
    }

    [Fact]
    public void AtTheLastLevelTheLevelListShowsComingSoonAndGoesBackOneChapter()
    {
        Returning(31);
        Fresh.StartGame();
        Click("levelListButton", 2f);
        // The page that opens is the coming-soon page, which has no right button and still carries
        // the "Chapter 3" title. Stepping left reaches chapter 3, whose title is the same.
        Assert.Contains("chapterText \"Chapter 3\"", Host.Screen());
        Assert.DoesNotContain("rightButton", Host.Screen());   // the coming-soon page, after the last chapter
        Click("leftButton");
        Assert.Contains("chapterText \"Chapter 3\"", Host.Screen());
    }

    [Fact]
    public void OneStarOffersFeedbackAndFiveStarsOfferTheStore()
    {
        Home();
        Click("settingsButton");
        Click("rateUSButton");
        Assert.True(Shows("RateUsDialog"));
        // The submit button stays hidden until a rating is set. A slider value of 0.2 is the
        // one-star case and 1 is the five-star case.
        Assert.DoesNotContain("submitButton", Host.Screen());
        Assert.True(Host.Type("starSlider", "0.2"));
        Host.Step(0.5f);
        Click("submitButton");
        Assert.Contains("UnityPlayerActivity.sendFeedback()", AndroidPhone.Calls);
        // After the low rating is sent as feedback, the rating dialog closes back to settings.
        Assert.False(Shows("RateUsDialog"));
        Assert.True(Shows("SettingsDialog"));

        Click("rateUSButton");
        Assert.True(Host.Type("starSlider", "1"));
        Host.Step(1f);
        // The top rating opens a separate submit dialog, and its submit calls rateUs instead of
        // feedback.
        Assert.True(Shows("RateUsSubmitDialog"));
        Click("submitButton");
        Assert.Contains("UnityPlayerActivity.rateUs()", AndroidPhone.Calls);
        Assert.False(Shows("RateUsSubmitDialog"));
    }

    [Fact]
    public void RateUsOpensOnItsLevelUntilARatingIsSubmitted()
    {
        InLevel(22);
        Host.Step(1.5f);
        // On level 22 the rating dialog opens by itself after a short wait.
        Assert.True(Shows("RateUsDialog"));
        Assert.True(Host.Type("starSlider", "0.2"));
        Host.Step(0.5f);
        Click("submitButton");
        Assert.False(Shows("RateUsDialog"));

        PlayerPrefs.Save();   // as Unity saves them when the player quits
        Host.Reset();
        Fresh.StartGame();
        Click("playButton", 3f);
        Host.Step(1.5f);
        // In the next run the same level opens without the rating dialog, because a rating was
        // submitted.
        Assert.Contains("missionText \"22\"", Host.Screen());
        Assert.False(Shows("RateUsDialog"));
    }

    [Fact]
    public void AnEmptyGiftCodeIsRefused_WithNoNetworkACodeFails_ARepliedCodeAddsItsDiamonds()
    {
        Home();
        Click("settingsButton");
        Click("giftCodeButton", 2f);
        Assert.True(Shows("GiftCodeDialog"));

        // An empty code only shows a toast: no verify call is made and no loading dialog appears.
        Click("checkBtn");
        Assert.Contains("UnityPlayerActivity.showToast(Please enter correct gift code.)", AndroidPhone.Calls);
        Assert.DoesNotContain(AndroidPhone.Calls, c => c.Contains("verifyGiftCode"));
        Assert.False(Shows("LoadingDialog"));

        int before = CurrencyManager.DiamondCount;
        // No answer for verifyGiftCode has been scripted yet at this point.
        Assert.True(Host.Type("codeInputField", "GIFT50"));
        Click("checkBtn", 0.5f);
        Assert.Contains("UnityPlayerActivity.verifyGiftCode(GIFT50)", AndroidPhone.Calls);
        Assert.True(Shows("LoadingDialog"));
        Host.Step(1f);   // the phone has no network: an error a second later
        Assert.Contains("toast: Network error.\n", Host.Screen());
        // After the error the check button is listed as a plain button again, and no diamonds were
        // added.
        Assert.Contains("checkBtn [Button]\n", Host.Screen());
        Assert.False(Shows("LoadingDialog"));
        Assert.Equal(before, CurrencyManager.DiamondCount);

        // From here on, verifyGiftCode answers with code 0 and 50 diamonds under
        // data.params.diamond. That exact amount must be added, and both dialogs must close.
        AndroidPhone.Answer("verifyGiftCode", "{\"code\":0,\"data\":{\"params\":{\"diamond\":50}},\"msg\":\"\"}");
        Click("checkBtn", 5f);
        Assert.Equal(before + 50, CurrencyManager.DiamondCount);
        Assert.False(Shows("LoadingDialog"));
        Assert.False(Shows("GiftCodeDialog"));
    }

    [Fact]
    public void EscapeClosesTheTopDialogAndOnHomeAsksToQuit()
    {
        Home();
        Click("settingsButton");
        Click("giftCodeButton", 2f);
        // Escape closes only the top dialog. The gift code dialog goes first and settings stays,
        // the next press closes settings, and a press on bare Home opens the quit dialog.
        Host.PressEscape();
        Host.Step(2f);
        Assert.False(Shows("GiftCodeDialog"));
        Assert.True(Shows("SettingsDialog"));
        Host.PressEscape();
        Host.Step(1f);
        Assert.False(Shows("SettingsDialog"));

        Host.PressEscape();
        Host.Step(1f);
        Assert.True(Shows("QuitGameDialog"));
        // Play on closes the quit dialog without quitting, and only yesButton sets QuitRequested.
        Click("playOnButton");
        Assert.False(Shows("QuitGameDialog"));
        Assert.False(Host.QuitRequested);
        Host.PressEscape();
        Host.Step(1f);
        Click("yesButton");
        Assert.True(Host.QuitRequested);
    }

    // ---------- in a level ----------

    [Fact]
    public void TheNotificationGuideOpensOnceWhileNotificationsAreOff()
    {
        // With the guide flag false, the guide shows on entering level 5. After it is closed, the
        // next run on the same profile does not show it again.
        InLevel(5, false);
        Assert.True(Shows("NotificationGuideGiftDialog"));
        Click("okButton");
        Assert.False(Shows("NotificationGuideGiftDialog"));

        Host.Reset();
        Fresh.StartGame();
        Click("playButton", 3f);
        Assert.False(Shows("NotificationGuideGiftDialog"));
    }

    [Fact]
    public void PauseSwitchesMusicAndSoundContinuesAndGoesHome()
    {
        InLevel(6);
        Click("pauseButton");
        Assert.True(Shows("PauseDialog"));
        Click("musicBtnSwitch");
        Click("audioBtnSwitch");
        // The keys are read with a default of true, so a false result means the switch stored
        // false.
        Assert.False(CPlayerPrefs.GetBool("options_bg_muisc_on", true));
        Assert.False(CPlayerPrefs.GetBool("options_button_sound_on", true));
        Click("continueButton");
        Assert.False(Shows("PauseDialog"));

        Click("pauseButton");
        Host.PressEscape();
        Host.Step(1f);
        Assert.False(Shows("PauseDialog"));
        // The pause dialog's clone must be gone from the screen dump, not merely hidden.
        Assert.DoesNotContain("PauseDialog(Clone)", Host.Screen());
        Click("pauseButton");
        Click("homeButton", 3f);
        Assert.Equal("Home", Host.ActiveScene);
    }

    [Fact]
    public void TheLevelListOpensFromTheHudAndFromPauseAndLoadsAnUnlockedLevel()
    {
        InLevel(2);
        Click("pauseButton");
        // The level list opened from pause replaces the pause dialog. The second opening comes
        // from the level's own button.
        Click("levelListButton", 2f);
        Assert.True(Shows("LevelListDialog"));
        Assert.False(Shows("PauseDialog"));
        Click("closeButton", 2f);
        Assert.False(Shows("LevelListDialog"));

        Click("levelListButton", 2f);
        Assert.True(Shows("LevelListDialog"));
        Click("MyButton", 5f);   // the newest unlocked level: 5
        Assert.Equal(5, GameData.CurrentLevel);
        Assert.Contains("missionText \"5\"", Host.Screen());
    }

    [Fact]
    public void HowToPlayTurnsItsPagesAndCloses()
    {
        InLevel(6);
        Click("howToPlayButton");
        Assert.True(Shows("HowToPlayDialog"));
        // The function counts images named "lightDots" under pageTurning. Exactly one must be lit
        // before and after a page turn.
        Func<int> lit = () => GameObject.Find("pageTurning").GetComponentsInChildren<Image>().Count(i => i.name == "lightDots");
        Assert.Equal(1, lit());   // the first page's dot
        Click("leftButton");   // the next page
        Assert.Equal(1, lit());
        Assert.DoesNotContain("bombParticle", Host.Screen());   // the bomb page's animation
        Click("closeButton");
        Assert.False(Shows("HowToPlayDialog"));
    }

    [Fact]
    public void LikeThanksAndDislikeSendsTheFeedbackWithTheSavedName()
    {
        InLevel(6);
        Click("feedbackButton");
        Assert.True(Shows("PreferDialog"));
        Click("likeButton");
        // The event carries the current level, 6.
        Assert.Contains("AnalyticsHelper.sendRealTimeEvents(feedback, like, 6)", AndroidPhone.Calls);
        Assert.Contains("toast: Thank you for your feedback!", Host.Screen());
        Assert.False(Shows("PreferDialog"));

        Click("feedbackButton");
        Click("dislikeButton");
        Assert.Contains("AnalyticsHelper.sendRealTimeEvents(feedback, dislike, 6)", AndroidPhone.Calls);
        Assert.True(Shows("FeedbackDialog"));
        Assert.True(Host.Type("nameInputField", "Ann"));
        Assert.True(Host.Type("wordInputField", "too hard"));
        Click("submitButton");
        // The submitted feedback event is labelled with the level and carries the typed name and
        // text joined by ": ".
        Assert.Contains("AnalyticsHelper.sendRealTimeEvents(feedback, feedback_6, Ann: too hard)", AndroidPhone.Calls);
        Assert.False(Shows("FeedbackDialog"));

        Click("feedbackButton");
        Click("dislikeButton");
        // Opening the feedback dialog again fills in the saved name.
        Assert.Contains("nameInputField <Ann>", Host.Screen());
    }

    [Fact]
    public void ANewIdeaFromTheShopNeedsAnEmailThatIsThenSaved()
    {
        InLevel(6);
        Click("shopButton", 2f);
        Click("feedbackButton");   // the shop's new-idea item
        Assert.True(Shows("NewIdeaDialog"));
        // A missing email is refused with a toast, and so is an email without a valid format,
        // while the dialog stays open.
        Assert.True(Host.Type("wordInputField", "more levels"));
        Click("submitButton");
        Assert.Contains("UnityPlayerActivity.showToast(Please input a email address.)", AndroidPhone.Calls);
        Assert.True(Host.Type("nameInputField", "ann"));
        Click("submitButton");
        Assert.Contains("UnityPlayerActivity.showToast(Email format is incorrect。)", AndroidPhone.Calls);
        Assert.True(Shows("NewIdeaDialog"));

        Assert.True(Host.Type("nameInputField", "ann@example.com"));
        Click("submitButton");
        // A valid email sends a new_idea event for level 6 with the email and the idea joined by
        // ": ". The email is then saved and filled in again when the dialog reopens.
        Assert.Contains("AnalyticsHelper.sendRealTimeEvents(feedback, new_idea_6, ann@example.com: more levels)", AndroidPhone.Calls);
        Assert.False(Shows("NewIdeaDialog"));
        Click("feedbackButton");
        Assert.Contains("nameInputField <ann@example.com>", Host.Screen());
    }
}
