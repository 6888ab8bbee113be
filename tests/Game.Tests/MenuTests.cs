using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// Issue 11: the menus and their dialogs (settings, level list, rate us, gift code, quit), through the real scenes.
/// </summary>
public class MenuTests
{
    // a returning player (not the first launch) on Home
    static void Home()
    {
        Fresh.Profile();
        AndroidPhone.Reset();
        NewProcess();
        PlayerPrefs.SetInt(UserStrategy.PREF_KEY_LAUNCH_COUNT, 1);
        PlayerPrefs.Save();
        Fresh.StartGame();
        Assert.Equal("Home", Host.ActiveScene);
    }

    // a new process holds no options in memory
    static void NewProcess()
    {
        typeof(GameOptions).GetField("instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
    }

    static bool Open(string dialog) { return Host.Screen().Contains("dialog: " + dialog + "\n"); }

    static void Click(string name, float seconds = 1f)
    {
        Assert.True(Host.Click(name), "no button " + name);
        Host.Step(seconds);
    }

    [Fact]
    public void SettingsSwitchesAreSavedAcrossRunsAndTheOthersGoToThePhone()
    {
        Home();
        Click("settingsButton");
        Assert.True(Open("SettingsDialog"));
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
        NewProcess();
        Fresh.StartGame();
        Click("settingsButton");
        var screen = Host.Screen();
        Assert.Contains("closedBgMusicImage", screen);
        Assert.Contains("closedButtonSoundImage", screen);
        Assert.DoesNotContain("openedBgMusicImage", screen);
        Assert.False(GameOptions.Instance.IsBgMusicOn);
    }

    [Fact]
    public void TheLevelListOpensLevelOneFromHome()
    {
        Home();
        Click("levelListButton", 2f);
        Assert.True(Open("LevelListDialog"));
        Assert.Contains("chapterText \"Chapter 1\"", Host.Screen());
        Click("MyButton", 5f);   // the only unlocked level
        Assert.Equal("Main", Host.ActiveScene);
        Assert.Equal(1, GameData.CurrentLevel);
    }

    [Fact]
    public void OneStarOffersFeedbackAndFiveStarsOfferTheStore()
    {
        Home();
        Click("settingsButton");
        Click("rateUSButton");
        Assert.True(Open("RateUsDialog"));
        Assert.DoesNotContain("submitButton", Host.Screen());
        Assert.True(Host.Type("starSlider", "0.2"));
        Host.Step(0.5f);
        Click("submitButton");
        Assert.Contains("UnityPlayerActivity.sendFeedback()", AndroidPhone.Calls);
        Assert.False(Open("RateUsDialog"));
        Assert.True(Open("SettingsDialog"));

        Click("rateUSButton");
        Assert.True(Host.Type("starSlider", "1"));
        Host.Step(1f);
        Assert.True(Open("RateUsSubmitDialog"));
        Click("submitButton");
        Assert.Contains("UnityPlayerActivity.rateUs()", AndroidPhone.Calls);
        Assert.False(Open("RateUsSubmitDialog"));
    }

    [Fact]
    public void AnEmptyGiftCodeIsRefusedAndARepliedCodeAddsItsDiamonds()
    {
        Home();
        Click("settingsButton");
        Click("giftCodeButton", 2f);
        Assert.True(Open("GiftCodeDialog"));

        Click("checkBtn");
        Assert.Contains("UnityPlayerActivity.showToast(Please enter correct gift code.)", AndroidPhone.Calls);
        Assert.DoesNotContain(AndroidPhone.Calls, c => c.Contains("verifyGiftCode"));
        Assert.False(Open("LoadingDialog"));

        int before = CurrencyManager.DiamondCount;
        Assert.True(Host.Type("codeInputField", "GIFT50"));
        Click("checkBtn", 2f);
        Assert.Contains("UnityPlayerActivity.verifyGiftCode(GIFT50)", AndroidPhone.Calls);
        Assert.True(Open("LoadingDialog"));
        Assert.Equal(before, CurrencyManager.DiamondCount);   // the phone has no server: no reply yet

        AndroidPhone.Send("GiftCodeManager", "OnGiftCodeVerificationCallback", "{\"code\":0,\"data\":{\"params\":{\"diamond\":50}},\"msg\":\"\"}");
        Host.Step(5f);
        Assert.Equal(before + 50, CurrencyManager.DiamondCount);
        Assert.False(Open("LoadingDialog"));
        Assert.False(Open("GiftCodeDialog"));
    }

    [Fact]
    public void EscapeClosesTheTopDialogAndOnHomeAsksToQuit()
    {
        Home();
        Click("settingsButton");
        Click("giftCodeButton", 2f);
        Host.PressEscape();
        Host.Step(2f);
        Assert.False(Open("GiftCodeDialog"));
        Assert.True(Open("SettingsDialog"));
        Host.PressEscape();
        Host.Step(1f);
        Assert.False(Open("SettingsDialog"));

        Host.PressEscape();
        Host.Step(1f);
        Assert.True(Open("QuitGameDialog"));
        Click("playOnButton");
        Assert.False(Open("QuitGameDialog"));
        Assert.False(Host.QuitRequested);
        Host.PressEscape();
        Host.Step(1f);
        Click("yesButton");
        Assert.True(Host.QuitRequested);
    }
}
