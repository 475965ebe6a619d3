using System.Collections.Generic;
using System.Linq;
using Xunit;

// each flow typed through the host from `_init`, as a user would
public class MenuTests
{
    static string Rows(string screen, string grid)
    {
        return string.Join("\n", screen.Split('\n').Where(x => x.Contains(grid + "/_rowsGroup/row(Clone)") && !x.EndsWith("/select")));
    }

    static string NewLeague()
    {
        TestHost.Start();
        TestHost.Do("click btn_new");
        TestHost.Click("Turkish Super League");
        TestHost.Click("Galatasaray");
        TestHost.Do("click NavBar/btn_next");
        TestHost.Do("click btn_hs");
        return TestHost.Do("wait 3");
    }

    [Fact]
    public void NewLeagueShowsTableAndFirstWeek()
    {
        string screen = NewLeague();
        Assert.True(Menu_Lig.current.control.IsShown);
        string table = Rows(screen, "grid_standing1") + "\n" + Rows(screen, "grid_standing2");
        Assert.Equal(13, table.Split('\n').Length);
        Assert.All(table.Split('\n'), x => Assert.EndsWith("| 0 | 0 | 0 | 0 | 0 | 0 | 0 | 0", x));
        Assert.Contains("GALATASARAY *", table);
        Assert.Contains("WEEK 1", screen);
        Assert.Equal(7, Rows(screen, "grid_allFixture").Split('\n').Length);
        Assert.Contains("GS *", Rows(screen, "grid_allFixture"));
        Assert.Equal(14, League.group.teamCount);
        Assert.Equal(13, League.group.weekCount);
    }

    [Fact]
    public void SavedLeagueContinues()
    {
        NewLeague();
        TestHost.Restart();
        TestHost.Click("Week   1 / 13", "/org1");
        string screen = TestHost.Do("wait 1");
        Assert.True(Menu_Lig.current.control.IsShown);
        Assert.Contains("GALATASARAY *", Rows(screen, "grid_standing1"));
        Assert.Equal("Galatasaray", User.team.ad);
    }

    [Fact]
    public void SubstituteSwappedInIsKept()
    {
        NewLeague();
        TestHost.Click("PLAYERS");
        TestHost.Do("click btn_list1");
        string sub = User.players.Find(x => x.GetTacticalPoint() == null).name;
        string screen = TestHost.Click(sub, "grid2");
        string from = screen.Split('\n').First(x => x.Contains("grid2/") && x.Contains(sub));
        from = from.Substring(2, from.IndexOf(": ") - 2) + "/select";
        TestHost.Do("drag " + from + " TacticsEditor/area/handler(Clone)#11");
        Assert.NotNull(User.players.Find(x => x.name == sub).GetTacticalPoint());

        TestHost.Restart();
        TestHost.Click("Week   1 / 13", "/org1");
        TestHost.Do("wait 1");
        TestHost.Click("PLAYERS");
        Assert.Contains(sub, Rows(GameHost.Screen(), "grid1"));
    }

    [Fact]
    public void NewCupShowsPlayOffs()
    {
        TestHost.Start();
        TestHost.Click("CUPS");
        Assert.Contains("NEW CUP", GameHost.Screen());
        TestHost.Do("click btn_new");
        TestHost.Click("Euro 2016");
        TestHost.Do("click Menu_KupaBaslat/btn_n");
        TestHost.Click("Netherlands");
        TestHost.Do("click NavBar/btn_next");
        string screen = TestHost.Do("wait 3");
        Assert.True(Menu_Raundlar.current.control.IsShown);
        Assert.Contains("PLAY-OFF 1", screen);
        Assert.Contains("Netherlands *", Rows(screen, "matches1"));
        Assert.Equal(Phase.playoff1, League.phase);
    }

    [Fact]
    public void PlayOffWinnerDrawsGroups()
    {
        NewCupShowsPlayOffs();
        List<int> losers = League.groups.ConvertAll(g => g.teams.Find(x => x.id != User.team.id).id);
        Menu_TurnuvaBaslat.current.StartTournament(League.score, League.org, League.org, User.team.id, losers);
        TestHost.Do("wait 1");
        TestHost.Do("click NavBar/btn_next");
        TestHost.Do("wait 3");
        List<DataTeam> teams = League.GetGroups(Phase.groups).SelectMany(g => g.teams).ToList();
        Assert.Equal(6, League.GetGroups(Phase.groups).Count);
        Assert.Equal(24, teams.Select(t => t.id).Distinct().Count());
        Assert.Contains(teams, t => t.id == User.team.id);
        Assert.DoesNotContain(teams, t => losers.Contains(t.id));
        Assert.True(DataFile.Exists("game_" + League.orgId + "_2"));
    }

    [Fact]
    public void CupReachedFromLeagueDrawsGroups()
    {
        NewLeague();
        Menu_TurnuvaBaslat.current.StartTournament(0, League.org, DataManager.CreateOrg("CL"), User.team.id, null);
        string screen = TestHost.Do("wait 1");
        Assert.Contains("CHAMPIONS LEAGUE", screen);
        TestHost.Do("click NavBar/btn_next");
        screen = TestHost.Do("wait 3");
        Assert.True(Menu_Gruplar.current.control.IsShown);
        List<GroupManager> groups = League.GetGroups(Phase.groups);
        Assert.Equal(8, groups.Count);
        Assert.All(groups, g => Assert.Equal(4, g.teamCount));
        Assert.Equal(32, groups.SelectMany(g => g.teams).Select(t => t.id).Distinct().Count());
        Assert.Contains("Galatasaray *", Rows(screen, "grid_standing"));
        Assert.True(DataFile.Exists("game_1_2"));
    }

    [Fact]
    public void QuickMatchReachesStartScreen()
    {
        TestHost.Start();
        TestHost.Click("MATCHES");
        TestHost.Do("click btn_new");
        TestHost.Click("Ajax", "grid1");
        TestHost.Click("Arsenal", "grid2");
        TestHost.Do("click NavBar/btn_next");
        string screen = TestHost.Do("wait 1");
        Assert.Contains("Menu_MacBaslat/ad1: Ajax", screen);
        Assert.Contains("Menu_MacBaslat/ad2: Arsenal", screen);
        Assert.Equal(GameMode.friendly, Game.mode);
    }

    [Fact]
    public void SettingsKeptAfterNewStart()
    {
        TestHost.Start();
        TestHost.Do("click btn_settings");
        TestHost.Do("click btn_n1");
        TestHost.Do("click btn_n1");
        TestHost.Do("click btn_n4");
        TestHost.Do("click NavBar/btn_next");
        TestHost.Restart();
        string screen = TestHost.Do("click btn_settings");
        Assert.Contains("set1_value: 5'", screen);
        Assert.Contains("set4_value: 2D", screen);
        Assert.False(Game.is3D);
    }
}
