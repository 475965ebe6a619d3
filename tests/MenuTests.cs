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
    public void LeagueWeekPlayedAndSaved()
    {
        NewLeague();
        Assert.Contains("lbl_title: WEEK 1 MATCHES", TestHost.Do("click NavBar/btn_next"));
        PlayWon();
        string screen = TestHost.Do("wait 2");
        Assert.Contains("lbl_title: WEEK 1 RESULTS", screen);
        string results = Rows(screen, "Menu_HaftaSonuc/grid");
        Assert.Equal(7, results.Split('\n').Length);
        Assert.DoesNotContain("| vs |", results);
        Assert.Matches(@"Galatasaray \* \| 1vs0 \||\| 0vs1 \| Galatasaray \*", results);
        screen = TestHost.Do("click NavBar/btn_next");
        string[] table = (Rows(screen, "grid_standing1") + "\n" + Rows(screen, "grid_standing2")).Split('\n');
        Assert.All(table, x => Assert.Equal("1", x.Split(" | ")[2]));
        Assert.Contains(table, x => x.Contains("GALATASARAY * | 1 | 1 | 0 | 0 | 1 | 0 | +1 | 3"));
        Assert.All(Rows(TestHost.Click("PLAYERS"), "grid1").Split('\n'), x => Assert.EndsWith("| 1 | 0 | 0", x));
        GameData saved = DataFile.LoadClass<GameData>("game_1");
        Assert.Equal(1, saved.week);
        Assert.Equal(7, saved.matches.Count(m => m.durum == 1));
    }

    // weeks 1..n set as played and saved, then a new start: of two teams the one earlier in the order wins 1-0
    // (the clubs by name, the user's at place `rank`)
    static void SetWeeks(int n, int rank)
    {
        List<int> order = League.group.teams.Where(t => t.id != User.team.id).OrderBy(t => t.ad).Select(t => t.id).ToList();
        order.Insert(rank - 1, User.team.id);
        foreach (DataMatch m in League.group.matches.Where(x => x.hafta <= n))
        {
            m.skor1 = order.IndexOf(m.t1_id) < order.IndexOf(m.t2_id) ? 1 : 0;
            m.skor2 = 1 - m.skor1;
            m.durum = 1;
        }
        League.group.SetWeek(n);
        GameData.Save();
        TestHost.Restart();
    }

    [Fact]
    public void LastWeekWonEndsSeasonAndStartsChampionsLeague()
    {
        NewLeague();
        SetWeeks(12, 1);
        TestHost.Click("Week   12 / 13", "/org1");
        TestHost.Do("wait 1");
        TestHost.Do("click NavBar/btn_next");
        PlayWon();
        TestHost.Do("wait 2");
        TestHost.Do("click NavBar/btn_next");
        string screen = TestHost.Do("wait 1");
        Assert.Contains("org_ad: Turkish Super League Champion", screen);
        Assert.Contains("takim_ad: GALATASARAY", screen);
        Assert.DoesNotContain("grid_allFixture", screen);
        screen = TestHost.Do("click NavBar/btn_next");
        Assert.Contains("1 | GALATASARAY * | 13 | 13 | 0 | 0 | 13 | 0 | +13 | 39", screen);
        Assert.Contains("org2: EUROPA LEAGUE", screen);
        TestHost.Click("CHAMPIONS LEAGUE");
        TestHost.Do("click NavBar/btn_next");
        screen = TestHost.Do("wait 3");
        Assert.True(League.IsOrg("CL"));
        Assert.Contains("Galatasaray *", Rows(screen, "grid_standing"));
        Assert.True(DataFile.Exists("game_1_2"));
    }

    [Fact]
    public void FifthPlaceOffersOnlyEuropaLeague()
    {
        NewLeague();
        SetWeeks(13, 5);
        TestHost.Click("Week   13 / 13", "/org1");
        TestHost.Do("wait 2");
        string screen = TestHost.Do("click NavBar/btn_next");
        Assert.Contains("5 | GALATASARAY * | 13 | 9 | 0 | 4", screen);
        Assert.DoesNotContain("CHAMPIONS LEAGUE", screen);
        TestHost.Click("EUROPA LEAGUE");
        TestHost.Do("click NavBar/btn_next");
        TestHost.Do("wait 3");
        Assert.True(League.IsOrg("EL"));
        Assert.NotNull(League.GetGroup(Phase.groups, User.team));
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

    // the user's match, won 1-0 with the debug key X, then back to the menus
    static string PlayWon(bool start = true)
    {
        if (start) TestHost.Do("click NavBar/btn_next");
        TestHost.Do("wait 5");
        TestHost.Do("key X");
        TestHost.Do("wait 8");
        return TestHost.Do("click btn_devam");
    }

    [Fact]
    public void CupWonFromPlayOffsToChampion()
    {
        TestHost.Start();
        TestHost.Click("CUPS");
        TestHost.Do("click btn_new");
        TestHost.Click("Copa America 2016");
        TestHost.Click("Brazil");
        TestHost.Do("click NavBar/btn_next");
        TestHost.Do("wait 3");
        for (int i = 0; i < 4; i++) PlayWon();
        TestHost.Do("click panelOrg/org");
        TestHost.Do("click NavBar/btn_next");
        TestHost.Do("wait 3");
        for (int i = 0; i < 3; i++) PlayWon();
        Assert.Equal(Phase.quarterFinals, League.phase);
        Assert.Equal(4, League.GetGroups(Phase.quarterFinals).Count);
        for (int i = 0; i < 3; i++) PlayWon();
        string screen = TestHost.Do("wait 2");
        Assert.Contains("org_ad: Copa America 2016 Champion", screen);
        Assert.Contains("takim_ad: BRAZIL", screen);
        Assert.Same(Menu_SezonSonu.current.cups[3], ((Bitverse.Unity.Gui.BitGroup)Menu_SezonSonu.current.GetControl("cup")).bgImage);
    }

    // a saved cup whose user's tie is set as played: leg results for the user (own goals, rival goals)
    static void SaveTie(Phase phase, int[] mine, int[] theirs)
    {
        GroupManager g = League.GetGroup(phase, User.team);
        for (int i = 0; i < mine.Length; i++)
        {
            DataMatch m = g.GetMatch(i + 1, User.team.id);
            bool home = m.t1_id == User.team.id;
            m.skor1 = home ? mine[i] : theirs[i];
            m.skor2 = home ? theirs[i] : mine[i];
            m.durum = 1;
            g.IncWeek();
        }
        GameData.Save();
        TestHost.Restart();
    }

    [Fact]
    public void LostPlayOffEliminatesAndStartsNoMatch()
    {
        NewCupShowsPlayOffs();
        SaveTie(Phase.playoff1, new[] { 0, 1 }, new[] { 1, 1 });
        TestHost.Click("CUPS");
        TestHost.Click("Play-offs", "/org1");
        string screen = TestHost.Do("wait 3");
        Assert.True(League.eliminated);
        Assert.Contains("eleminated: ELIMINATED", screen);
        Assert.Contains("btn_back: EXIT\n", screen);
        TestHost.Do("click NavBar/btn_next");
        TestHost.Do("wait 4");
        Assert.True(Menu_Raundlar.current.control.IsShown);
        Assert.Equal(GameMode.none, Game.mode);
    }

    [Fact]
    public void LevelAggregateGoesToExtraTime()
    {
        NewLeague();
        League.SetValues(Phase.roundOf16);
        League.Initialize(League.org, DataManager.CreateOrg("CL"));
        League.CreateGroup(Phase.roundOf16, new List<DataTeam> { User.team, DataManager.CreateTeams(League.org).Find(x => x.id != User.team.id) }, 2);
        SaveTie(Phase.roundOf16, new[] { 0 }, new[] { 1 });
        TestHost.Click("Round of 16", "/org2");
        TestHost.Do("wait 3");
        TestHost.Do("click NavBar/btn_next");
        TestHost.Do("wait 5");
        TestHost.Do("key X");
        Assert.Contains("btn_devam: EXTRA TIME", TestHost.Do("wait 6"));
        TestHost.Do("click btn_devam");
        Assert.Equal(3, Game.system.period);
    }

    [Fact]
    public void QuickMatchResultShownUnderLastMatches()
    {
        TestHost.Start();
        TestHost.QuickMatch();
        string screen = TestHost.Do("wait 1");
        Assert.Contains("Menu_MacBaslat/ad1: Ajax", screen);
        Assert.Contains("Menu_MacBaslat/ad2: Arsenal", screen);
        Assert.Equal(GameMode.friendly, Game.mode);
        PlayWon(false);
        Assert.True(Menu_HizliMac.current.control.IsShown);
        TestHost.Do("click NavBar/btn_back");
        Assert.Contains("(Club) | XP 0 | 1-0 | AJAX * | ARSENAL", Rows(GameHost.Screen(), "grid"));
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
