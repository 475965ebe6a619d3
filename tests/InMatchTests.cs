using UnityEngine;
using Xunit;

public class InMatchTests
{
    static string WaitFor(string text)
    {
        for (int i = 0; i < 600 && !GameHost.Screen().Contains(text); i++) GameHost.Run(0.5f);
        Assert.Contains(text, GameHost.Screen());
        return GameHost.Screen();
    }

    [Fact]
    public void LeagueMatchPlayedToTheEndUpdatesTable()
    {
        TestHost.Start();
        TestHost.Do("click btn_new");
        TestHost.Click("Turkish Super League");
        TestHost.Click("Galatasaray");
        TestHost.Do("click NavBar/btn_next");
        TestHost.Do("click btn_hs");
        TestHost.Do("wait 3");
        TestHost.Click("NEXT WEEK");
        TestHost.Click("GO MATCH");

        WaitFor("macSonu/btn_devam: SECOND HALF");
        TestHost.Do("click btn_devam");
        Assert.Equal(2, Game.system.period);
        WaitFor("macSonu/btn_devam: CONTINUE");
        int home = Game.homeTeam.stats.score, away = Game.awayTeam.stats.score;

        string screen = TestHost.Do("click btn_devam");
        Assert.Contains("Fenerbahçe | " + home + "vs" + away + " | Galatasaray *", screen);
        TestHost.Do("click NavBar/btn_next");
        screen = TestHost.Do("wait 1");
        int points = home < away ? 3 : home == away ? 1 : 0;
        Assert.Contains("GALATASARAY * | 1 | " + (points / 3) + " | " + (points % 3) + " | " + (home > away ? 1 : 0) + " | " + away + " | " + home, screen);
    }

    [Fact]
    public void KeysMapToCommands()
    {
        Runtime.Reset();
        KeyboardController k = new GameObject("input").AddComponent<KeyboardController>();
        Assert.Equal(JKey.none, k.GetKey());
        Input.SetKey(KeyCode.D, true);
        Assert.Equal(JKey.shot, k.GetKey());
        Input.SetKey(KeyCode.D, false);
        Input.SetKey(KeyCode.S, true);
        Assert.Equal(JKey.pass, k.GetKey());
        Input.SetKey(KeyCode.S, false);
        Input.SetKey(KeyCode.W, true);
        Assert.Equal(JKey.through, k.GetKey());
        Input.SetKey(KeyCode.UpArrow, true);
        Input.SetKey(KeyCode.RightArrow, true);
        Assert.Equal(new Vector2(1, 1).normalized, k.GetDirection());
        foreach (KeyCode c in new[] { KeyCode.E, KeyCode.Q, KeyCode.Z, KeyCode.V }) Input.SetKey(c, true);
        Assert.True(k.IsSprintKeyPress() && k.IsPressKeyPress() && k.IsSelectKeyPress() && k.IsTackleKeyPress());
    }
}
