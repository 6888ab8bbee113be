using UnityEngine;
using Xunit;

/// <summary>
/// The start. Splash, the opening story on the first launch, Home; later launches go straight to Home.
/// </summary>
public class StartTests
{
    [Fact]
    public void FirstLaunchPlaysTheStoryToHomeAndTheNextGoesStraightHome()
    {
        Fresh.Profile();

        Host.Start("Splash");
        // On a first launch, five seconds of splash lead into StoryBg instead of Home.
        Host.Step(5f);
        Assert.Equal("StoryBg", Host.ActiveScene);
        Host.Step(4f);
        Assert.Contains("sayingText1 \"You were arrested on suspicion of murder.\"", Host.Screen());   // after the arrest animation's event
        for (int i = 0; i < 3; i++)
        {
            // The Next taps move through the opening story, and the last one lands on Home.
            Assert.True(Host.Click("Next"));
            Host.Step(3f);
        }
        Assert.Equal("Home", Host.ActiveScene);
        Assert.Contains("dayText \"1\"", Host.Screen());
        // A fresh profile starts Home on day 1 with 60 coins.
        Assert.Contains("coinText \"60\"", Host.Screen());

        // the second launch on the same profile
        Host.Reset();
        // A new process on the same profile is a second launch, so the story must be skipped.
        Fresh.NewProcess();
        Host.Start("Splash");
        Host.Step(4f);
        Assert.Equal("Home", Host.ActiveScene);

        Host.PressEscape();
        Host.Step(1f);
        Assert.Contains("dialog: QuitGameDialog\n", Host.Screen());
        Assert.True(Host.Click("yesButton"));
        Assert.True(Host.QuitRequested);
    }

    [Fact]
    public void NextTappedWhileTheArrestStillPlays_ItStopsBeforeTheJusticeSceneFadesItOut()
    {
        Fresh.Profile();
        Host.Start("Splash");
        Assert.True(Fresh.Until(() => Host.ActiveScene == "StoryBg"));
        Host.Step(4f);   // the button listens, the arrest still zooms and its saying types
        Assert.DoesNotContain("sayingText1 \"You were arrested on suspicion of murder.\"", Host.Screen());
        Assert.True(Host.Click("Next"));
        Host.Step(3f);
        // A zero alpha means the tap stopped the arrest and the justice scene faded it out.
        Assert.Equal(0f, GameObject.Find("container1").GetComponent<CanvasGroup>().alpha);
        Assert.Equal(0f, GameObject.Find("tapImage").GetComponent<UnityEngine.UI.Image>().color.a);   // no tap hint before the justice scene ends
    }
}
