using System.Linq;
using UnityEngine;
using Xunit;

public class HostTests
{
    [Fact]
    public void StartShowsMainMenu()
    {
        TestHost.Start();
        Assert.True(Menu_Ana.current.control.IsShown);
        string screen = GameHost.Execute("screen");
        foreach (string tab in new[] { "LEAGUES", "CUPS", "MATCHES", "SHOP" })
            Assert.Contains(tab, screen);
        Assert.Contains("NEW LEAGUE", screen);
        Assert.Contains("NEW MATCH", TestHost.Click("MATCHES"));
        Assert.StartsWith("error", GameHost.Execute("click no/such/control"));
        Assert.StartsWith("error", GameHost.Execute("jump"));
    }

    // steps until the match's first kick-off is set up
    static void KickOff()
    {
        Game.startGame = false;
        for (int i = 0; i < 1000 && !(Game.startGame && Game.system.state == GameState.Centre); i++) Runtime.Step(GameHost.Frame);
        Runtime.Step(GameHost.Frame);
        Assert.Equal(GameState.Centre, Game.system.state);
    }

    [Fact]
    public void SettingsRuleTheNextMatch()
    {
        TestHost.Start();
        TestHost.Do("click btn_settings");
        TestHost.Do("click btn_n1");
        Assert.Contains("set4_value: 2D", TestHost.Do("click btn_n4"));
        TestHost.Do("click NavBar/btn_next");
        TestHost.Restart();
        TestHost.Click("MATCHES");
        TestHost.Do("click btn_new");
        TestHost.Click("Ajax", "grid1");
        TestHost.Click("Arsenal", "grid2");
        TestHost.Do("click NavBar/btn_next");
        KickOff();
        Assert.All(Game.system.players, p => Assert.StartsWith("player2d", p.gameObject.name));
        Assert.Equal(90f, CameraController.current.transform.eulerAngles.x, 1);

        // a 4 minute match: the first half is 2 minutes of play
        float played = 0f;
        for (int i = 0; i < 20000 && Game.system.state != GameState.HalfTime; i++)
        {
            if (Game.system.state == GameState.Continue) played += GameHost.Frame;
            Runtime.Step(GameHost.Frame);
        }
        Assert.Equal(GameState.HalfTime, Game.system.state);
        Assert.InRange(played, 119.5f, 120.5f);
    }

    [Fact]
    public void LineUpAndFormationTakenAtKickOff()
    {
        TestHost.Start();
        TestHost.Do("click btn_new");
        TestHost.Click("Turkish Super League");
        TestHost.Click("Galatasaray");
        TestHost.Do("click NavBar/btn_next");
        TestHost.Do("click btn_hs");
        TestHost.Do("wait 3");
        TestHost.Click("PLAYERS");
        Player sub = User.players.First(p => p.GetTacticalPoint() == null && p.data.per.mainPos == MainPos.F);
        Player starter = User.GetAcePlayers().Last(p => p.data.per.mainPos == MainPos.F);
        TestHost.Do("click btn_list1");
        string row = GameHost.Screen().Split('\n').First(x => x.Contains("grid2/") && x.Contains(sub.name));
        int n = Enumerable.Range(1, 20).First(i => GameHost.Find("handler(Clone)#" + i + "/select")?.Parent.FindControl("text").Text == starter.name.ToUpper());
        TestHost.Do("drag " + row.Substring(2, row.IndexOf(": ") - 2) + "/select handler(Clone)#" + n);
        TestHost.Click("3 - 4 - 3");

        TestHost.Restart();
        TestHost.Click("Week   1 / 13", "/org1");
        TestHost.Do("wait 1");
        TestHost.Click("NEXT WEEK");
        TestHost.Click("GO MATCH");
        KickOff();
        BaseTeam me = Game.myTeam;
        Assert.Contains(me.friends, p => p.info.id == sub.id);
        Assert.DoesNotContain(me.friends, p => p.info.id == starter.id);
        int[] lines = { 0, 0, 0 };
        foreach (BasePlayer p in me.friends.Where(p => !p.isGkPlayer))
            lines[p.tactic.mainPosition == MainPos.D ? 0 : p.tactic.mainPosition == MainPos.M ? 1 : 2]++;
        Assert.Equal(new[] { 3, 4, 3 }, lines);
        // each stands on his formation place, in his own half: defence, midfield, attack from the own goal
        foreach (BasePlayer p in me.friends.Where(p => p != Game.ball.owner))
        {
            Vector2 c = p.tactic.coord, at = me.zone.ToLocal(p.position2d);
            Assert.True(at.x < 0f);
            if (!p.isGkPlayer) Assert.Equal(c.y * 0.85f, at.y, 1);
        }
        float Line(MainPos m) => me.friends.Where(p => p.tactic.mainPosition == m && p != Game.ball.owner).Average(p => me.zone.ToLocal(p.position2d).x);
        Assert.True(Line(MainPos.G) < Line(MainPos.D) && Line(MainPos.D) < Line(MainPos.M) && Line(MainPos.M) <= Line(MainPos.F));
    }
}
