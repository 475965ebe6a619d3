using System;
using System.Diagnostics;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// starts the game through the host as a new process would, its saves in a new temporary folder
public static class TestHost
{
    public static string Start()
    {
        // A fresh folder per Start, named by a GUID, so no test sees another's saves.
        string path = Path.Combine(Path.GetTempPath(), "futbol-test-" + Guid.NewGuid().ToString("N"));
        Environment.SetEnvironmentVariable("GAME_DATA_PATH", path);
        Restart();
        return path;
    }

    // a new start over the same saves
    public static void Restart()
    {
        // Static game state is reset so the boot does not carry over the previous run's match.
        Runtime.Reset();
        Game.mode = GameMode.none;
        Game.system = null;
        Game.startGame = false;
        GameHost.Boot();
    }

    // the host in a real new process over the same saves: the commands typed, what it printed
    public static string NewProcess(params string[] commands)
    {
        // The child process inherits GAME_DATA_PATH and so opens the same saves.
        ProcessStartInfo info = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Host.dll") + "\"");
        info.RedirectStandardInput = info.RedirectStandardOutput = true;
        using (Process p = Process.Start(info))
        {
            // "quit" is appended and input closed so the host exits. Output is read to the end
            // before WaitForExit, so a full pipe can't block the child.
            p.StandardInput.Write(string.Join("\n", commands) + "\nquit\n");
            p.StandardInput.Close();
            string output = p.StandardOutput.ReadToEnd();
            p.WaitForExit();
            Assert.Equal(0, p.ExitCode);
            Assert.DoesNotContain("error", output);
            return output;
        }
    }

    // from the main menu, a new league as the user starts it: NEW LEAGUE, Turkish Super League, Galatasaray, half season
    public static string NewLeague()
    {
        Do("click btn_new");
        Click("Turkish Super League");
        Click("Galatasaray");
        Do("click NavBar/btn_next");
        Do("click btn_hs");
        return Do("wait 3");
    }

    // from the main menu, a new cup: CUPS, NEW CUP, the cup, the team
    public static string NewCup(string cup, string team)
    {
        Click("CUPS");
        Do("click btn_new");
        Click(cup);
        Click(team);
        Do("click NavBar/btn_next");
        return Do("wait 3");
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

    // runs the loading match until its kick-off reaches the state (Centre: set up; Continue: the ball in play)
    public static void KickOff(GameState state = GameState.Continue)
    {
        // Up to 1000 frames for the match to start and reach the state.
        for (int i = 0; i < 1000 && !(Game.startGame && Game.system.state == state); i++) Runtime.Step(GameHost.Frame);
        Runtime.Step(GameHost.Frame);
        Assert.Equal(state, Game.system.state);
    }

    // the user's match, won 1-0 with the debug key X, then back to the menus (start: the match is started by NEXT)
    public static string PlayWon(bool start = true)
    {
        if (start) Do("click NavBar/btn_next");
        KickOff();
        Do("key X");
        WaitFor("btn_devam: CONTINUE");
        return Do("click btn_devam");
    }

    public static string WaitFor(string text)
    {
        // Up to 300 × 0.1 s = 30 s.
        for (int i = 0; i < 300 && !GameHost.Screen().Contains(text); i++) GameHost.Run(0.1f);
        Assert.Contains(text, GameHost.Screen());
        return GameHost.Screen();
    }

    // the user's tie of a saved cup set as played (own goals, rival goals a leg), saved, and a new start
    public static void SaveTie(Phase phase, int[] mine, int[] theirs)
    {
        GroupManager g = League.GetGroup(phase, User.team);
        for (int i = 0; i < mine.Length; i++)
        {
            // Legs are numbered from 1. IncWeek after each leg moves the tie on.
            DataMatch m = g.GetMatch(i + 1, User.team.id);
            // Scores are stored home-first, so the user's side decides which score is whose.
            bool home = m.t1_id == User.team.id;
            m.skor1 = home ? mine[i] : theirs[i];
            m.skor2 = home ? theirs[i] : mine[i];
            m.durum = 1;
            g.IncWeek();
        }
        GameData.Save();
        Restart();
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
            // Only lines starting "> " are clickable. The text is matched after ": " so a path
            // holding it doesn't count, and the first matching line wins.
            if (line.StartsWith("> ") && line.Contains(within) && colon > 0 && line.Substring(colon).Contains(text))
                return Do("click " + line.Substring(2, colon - 2));
        }
        throw new Exception("no clickable " + text + " on the screen:\n" + GameHost.Screen());
    }
}
