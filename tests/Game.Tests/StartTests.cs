using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

/// <summary>
/// Issue 4: the start. Splash, the opening story on the first launch, Home; later launches go straight to Home.
/// </summary>
public class StartTests
{
    [Fact]
    public void FirstLaunchPlaysTheStoryToHomeAndTheNextGoesStraightHome()
    {
        Fresh.Profile();
        AndroidPhone.Reset();
        NewProcess(1);

        Host.Start("Splash");
        Host.Step(5f);
        Assert.Equal("StoryBg", Host.ActiveScene);
        Host.Step(4f);
        for (int i = 0; i < 3; i++)
        {
            Assert.True(Host.Click("Next"));
            Host.Step(3f);
        }
        Assert.Equal("Home", Host.ActiveScene);
        Assert.Contains("dayText \"1\"", Host.Screen());
        Assert.Contains("coinText \"60\"", Host.Screen());

        // the second launch on the same profile
        Host.Reset();
        NewProcess(2);
        Host.Start("Splash");
        Host.Step(4f);
        Assert.Equal("Home", Host.ActiveScene);

        Host.PressEscape();
        Host.Step(1f);
        Assert.Contains("dialog: QuitGameDialog\n", Host.Screen());
        Assert.True(Host.Click("yesButton"));
        Assert.True(Host.QuitRequested);
    }

    // what a new process reads once in static constructors: the launch count (UserStrategy) and the diamonds (CurrencyManager)
    static void NewProcess(int launch)
    {
        RuntimeHelpers.RunClassConstructor(typeof(UserStrategy).TypeHandle);
        RuntimeHelpers.RunClassConstructor(typeof(CurrencyManager).TypeHandle);
        if (PlayerPrefs.GetInt(UserStrategy.PREF_KEY_LAUNCH_COUNT, 0) < launch) UserStrategy.Launch();
        typeof(CurrencyManager).GetProperty("DiamondCount").GetSetMethod(true).Invoke(null, new object[] { PlayerPrefs.GetInt("user_diamond_count", 60) });
    }
}
