using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// starts the game through the host as a new process would, its saves in a new temporary folder
public static class TestHost
{
    public static string Start()
    {
        string path = Path.Combine(Path.GetTempPath(), "futbol-test-" + Guid.NewGuid().ToString("N"));
        Environment.SetEnvironmentVariable("GAME_DATA_PATH", path);
        Restart();
        return path;
    }

    // a new start over the same saves
    public static void Restart()
    {
        Runtime.Reset();
        Game.mode = GameMode.none;
        Game.system = null;
        Game.startGame = false;
        GameHost.Boot();
    }

    // from the main menu, a quick match as the user starts it: MATCHES, NEW MATCH, both clubs, PLAY (it loads 3 s on)
    public static string QuickMatch(string home = "Ajax", string away = "Arsenal")
    {
        Click("MATCHES");
        Click("NEW MATCH");
        Click(home, "grid1");
        Click(away, "grid2");
        return Click("PLAY");
    }

    public static string Do(string command)
    {
        string screen = GameHost.Execute(command);
        Assert.False(screen.StartsWith("error"), command + ": " + screen);
        return screen;
    }

    // clicks the control whose line on the screen holds the text (after an optional path part)
    public static string Click(string text, string within = "")
    {
        foreach (string line in GameHost.Screen().Split('\n'))
        {
            int colon = line.IndexOf(": ");
            if (line.StartsWith("> ") && line.Contains(within) && colon > 0 && line.Substring(colon).Contains(text))
                return Do("click " + line.Substring(2, colon - 2));
        }
        throw new Exception("no clickable " + text + " on the screen:\n" + GameHost.Screen());
    }
}
