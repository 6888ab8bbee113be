using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class ZzScratchSeedTests
{
    readonly ITestOutputHelper output;
    public ZzScratchSeedTests(ITestOutputHelper o) { output = o; }

    [Fact]
    public void Inter()
    {
        foreach (var loaded in new[] { false, true })
        {
            Fresh.Profile();
            AndroidPhone.Answer("getConfigString", "{\"interstial\":{\"interval_enable\":0,\"multiple\":[{\"level\":20,\"times\":1}]}}");
            if (loaded) AndroidPhone.Answer("isAdLoadedWhenShow", true);
            PlayerPrefs.SetInt(UserStrategy.PREF_KEY_LAUNCH_COUNT, 1);
            PlayerPrefs.SetInt("max_passed_level", 10);
            PlayerPrefs.SetInt("current_level", 11);
            PlayerPrefs.Save();
            Fresh.StartGame();
            Host.Click("playButton");
            Host.Step(3f);
            Host.Click("closeButton");
            Host.Step(0.5f);
            foreach (var c in "ANET") { Host.Click(c.ToString()); Host.Step(0.2f); }
            Host.Step(20f);
            var d1 = string.Join(",", Host.Screen().Split('\n').Where(l => l.StartsWith("dialog:")));
            bool next = Host.Click("nextLevelButton");
            Host.Step(4f);
            output.WriteLine(loaded + " " + d1 + " next=" + next + " level=" + GameData.CurrentLevel + " calls=" + string.Join(";", AndroidPhone.Calls.Where(c => c.Contains("Ad(") || c.Contains("Ad"))) + " errors=" + string.Join(" | ", Host.Errors.Select(e => e.GetType().Name + ":" + e.Message + e.StackTrace)));
        }
    }
}
