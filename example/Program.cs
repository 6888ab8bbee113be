// The host: loads "Splash" and runs the game on the engine stand-in, driven by commands on standard input:
// wait SECONDS, click NAME, key escape, type NAME TEXT, show. End of input ends the run: the player closes the app.
using System;
using System.Globalization;
using UnityEngine;

Host.Start("Splash");
string line;
while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
{
    string[] words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
    if (words.Length == 0 || words[0].StartsWith("#")) continue;
    switch (words[0])
    {
        case "wait": Host.Step(float.Parse(words[1], CultureInfo.InvariantCulture)); break;
        case "click": if (!Host.Click(words[1])) Console.WriteLine("no button " + words[1]); Host.Step(Host.FrameTime); break;
        case "key": Host.PressEscape(); Host.Step(Host.FrameTime); break;
        case "type": if (!Host.Type(words[1], words.Length > 2 ? words[2] : "")) Console.WriteLine("no input field " + words[1]); Host.Step(Host.FrameTime); break;
        case "show": Console.WriteLine(Host.Screen()); break;
        default: Console.WriteLine("unknown command " + words[0]); break;
    }
}
if (Host.QuitRequested) Console.WriteLine("quit");
Application.Quit();   // as Unity does on closing: OnApplicationQuit, then the PlayerPrefs saved
