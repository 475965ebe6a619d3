/*
 * The tests run whole menu flows as typed commands (click, wait, drag and key) through TestHost
 * and GameHost. They read the text dump of the screen, in which each control's path is followed by
 * ": " and its text, and table cells are separated by " | ". Rows and Table pick the row lines of
 * a grid out of that dump. Several tests write state with GameData.Save or by leaving a screen,
 * then start again with TestHost.Restart or NewProcess and check that the saved league, line-up or
 * settings come back.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// each flow typed through the host from `_init`, as a user would
public class MenuTests
{
    static string Rows(string screen, string grid)
    {
        // Lines ending in "/select" are dropped, so each table row is counted once. When no row
        // matches, the result is the empty string, and Split still gives one element.
        return string.Join("\n", screen.Split('\n').Where(x => x.Contains(grid + "/_rowsGroup/row(Clone)") && !x.EndsWith("/select")));
    }

    static string Table(string screen)
    {
        // The table is split over two grids; their rows are joined with a newline.
        return Rows(screen, "grid_standing1") + "\n" + Rows(screen, "grid_standing2");
    }

    [Fact]
    public void SettingsSavedAndInForceAfterNewStart()
    {
        TestHost.Start();
        TestHost.Do("click btn_settings");
        TestHost.Do("click btn_n1");
        TestHost.Do("click btn_n1");
        // After two clicks on btn_n1 and one on btn_n4, the screen shows 2D for setting 4.
        Assert.Contains("set4_value: 2D", TestHost.Do("click btn_n4"));
        // Leaving through the next button keeps the changes, and they are still there after the
        // restart below.
        TestHost.Do("click NavBar/btn_next");
        TestHost.Restart();
        string screen = TestHost.Do("click btn_settings");
        Assert.Contains("set1_value: 5'", screen);
        Assert.Contains("set4_value: 2D", screen);
        TestHost.Do("click NavBar/btn_next");

        TestHost.QuickMatch();
        TestHost.KickOff(GameState.Centre);
        // The 5' setting gives a match length of 5.
        Assert.Equal(5, Settings.current.gameTime);
        // With 2D set, every player object is named player2d.
        Assert.All(Game.system.players, p => Assert.StartsWith("player2d", p.gameObject.name));
        // The camera looks straight down; the check rounds to one decimal place.
        Assert.Equal(90f, CameraController.current.transform.eulerAngles.x, 1);
    }

    [Fact]
    public void NewLeagueShowsTableAndFirstWeek()
    {
        TestHost.Start();
        string screen = TestHost.NewLeague();
        Assert.True(Menu_Lig.current.control.IsShown);
        string table = Table(screen);
        Assert.Equal(13, table.Split('\n').Length);
        Assert.All(table.Split('\n'), x => Assert.EndsWith("| 0 | 0 | 0 | 0 | 0 | 0 | 0 | 0", x));
        // The user's club is marked with "*".
        Assert.Contains("GALATASARAY *", table);
        Assert.Contains("Menu/score/text: XP 0", screen);
        Assert.Contains("WEEK 1", screen);
        // The first week shows 7 matches: 14 teams in pairs.
        Assert.Equal(7, Rows(screen, "grid_allFixture").Split('\n').Length);
        Assert.Contains("GS *", Rows(screen, "grid_allFixture"));
        Assert.Equal(14, League.group.teamCount);
        // 13 weeks means each pair meets once: 14 - 1.
        Assert.Equal(13, League.group.weekCount);
    }

    // the week's matches, the user's played to its end, the others by the game; then a new process continues the save
    [Fact]
    public void LeagueWeekPlayedSavedAndContinued()
    {
        TestHost.Start();
        TestHost.NewLeague();
        Assert.Contains("lbl_title: WEEK 1 MATCHES", TestHost.Do("click NavBar/btn_next"));
        TestHost.PlayWon();
        string screen = TestHost.Do("wait 2");
        Assert.Contains("lbl_title: WEEK 1 RESULTS", screen);
        string results = Rows(screen, "Menu_HaftaSonuc/grid");
        Assert.Equal(7, results.Split('\n').Length);
        Assert.DoesNotContain("| vs |", results);
        // The user's club may be home or away, so the regex accepts a 1-0 win either way.
        Assert.Matches(@"Galatasaray \* \| 1vs0 \||\| 0vs1 \| Galatasaray \*", results);
        screen = TestHost.Do("click NavBar/btn_next");
        string table = Table(screen);
        // After splitting on " | ", field 2 is the count right after the club name; it is 1 for
        // every club.
        Assert.All(table.Split('\n'), x => Assert.Equal("1", x.Split(" | ")[2]));
        Assert.Contains("GALATASARAY * | 1 | 1 | 0 | 0 | 1 | 0 | +1 | 3", table);
        string players = Rows(TestHost.Click("PLAYERS"), "grid1");
        Assert.All(players.Split('\n'), x => Assert.EndsWith("| 1 | 0 | 0", x));

        // The new process reopens the save from the main menu.
        screen = TestHost.NewProcess("screen", "click org1", "wait 1", "click pnl_buttons/btn1");
        Assert.Contains("org1: Turkish Super League | Week   1 / 13", screen);
        // each team shown with the counts it had (tied teams may change places: the sort has no last tie-break)
        string[] shown = Table(screen).Split('\n').Select(x => x.Substring(x.IndexOf(": ") + 2)).Distinct().ToArray();
        Assert.Equal(13, shown.Length);
        foreach (string[] f in shown.Select(x => x.Split(" | ")))
        {
            // Field 1 is the club name in capitals; the "*" is trimmed off the user's club before
            // the name is compared.
            DataMatchStats t = League.group.stats.Single(x => x.team.ad.ToUpper() == f[1].TrimEnd(' ', '*'));
            Assert.Equal(new[] { t.o, t.g, t.b, t.m, t.a, t.y, t.av, t.p }, f.Skip(2).Select(int.Parse));
        }
        // The players' rows from before the restart, counts included, appear again unchanged.
        Assert.All(players.Split('\n'), x => Assert.Contains(x + "\n", screen));
    }

    // weeks 1..n set as played and saved, then a new start: of two teams the one earlier in the order wins 1-0
    // (the clubs by name, the user's at place `rank`)
    static void SetWeeks(int n, int rank)
    {
        // The other clubs are sorted by name, and the user's club is inserted at place rank.
        List<int> order = League.group.teams.Where(t => t.id != User.team.id).OrderBy(t => t.ad).Select(t => t.id).ToList();
        order.Insert(rank - 1, User.team.id);
        foreach (DataMatch m in League.group.matches.Where(x => x.hafta <= n))
        {
            // With rank 5 the user beats the 9 clubs after it and loses to the 4 before it, which
            // gives the 9 wins and 4 losses checked in FifthPlaceOffersOnlyEuropaLeague.
            m.skor1 = order.IndexOf(m.t1_id) < order.IndexOf(m.t2_id) ? 1 : 0;
            m.skor2 = 1 - m.skor1;
            m.durum = 1;
        }
        // The week is set and saved before the restart, so the new start reads these results from
        // the save.
        League.group.SetWeek(n);
        GameData.Save();
        TestHost.Restart();
    }

    [Fact]
    public void LastWeekWonEndsSeasonAndStartsChampionsLeague()
    {
        TestHost.Start();
        TestHost.NewLeague();
        // Rank 1 means every saved match is won, and winning the last week gives 13 wins, 13 goals
        // for, +13 and 39 points.
        SetWeeks(12, 1);
        TestHost.Click("Week   12 / 13", "/org1");
        TestHost.Do("wait 1");
        TestHost.Do("click NavBar/btn_next");
        TestHost.PlayWon();
        TestHost.Do("wait 2");
        TestHost.Do("click NavBar/btn_next");
        string screen = TestHost.Do("wait 1");
        Assert.Contains("org_ad: Turkish Super League Champion", screen);
        Assert.Contains("takim_ad: GALATASARAY", screen);
        // The champion screen has no fixture grid.
        Assert.DoesNotContain("grid_allFixture", screen);
        screen = TestHost.Do("click NavBar/btn_next");
        Assert.Contains("1 | GALATASARAY * | 13 | 13 | 0 | 0 | 13 | 0 | +13 | 39", screen);
        // The screen offers the Europa League and also the Champions League, which is picked next.
        Assert.Contains("org2: EUROPA LEAGUE", screen);
        TestHost.Click("CHAMPIONS LEAGUE");
        TestHost.Do("click NavBar/btn_next");
        screen = TestHost.Do("wait 3");
        Assert.True(League.IsOrg("CL"));
        Assert.True(Menu_Gruplar.current.control.IsShown);
        List<GroupManager> groups = League.GetGroups(Phase.groups);
        Assert.Equal(8, groups.Count);
        Assert.All(groups, g => Assert.Equal(4, g.teamCount));
        // The 8 groups of 4 hold 32 distinct clubs, so no club is drawn twice.
        Assert.Equal(32, groups.SelectMany(g => g.teams).Select(t => t.id).Distinct().Count());
        Assert.Contains("Galatasaray *", Rows(screen, "grid_standing"));
        Assert.True(DataFile.Exists("game_1_2"));

        // a group opened from all the tables, then the next group
        TestHost.Do("click btn all groups");
        // The group buttons count from 1 while group ids count from 0, so groups[3] opens group4,
        // and the next group is groups[4].
        TestHost.Do("click all groups/group" + (groups[3].id + 1));
        screen = TestHost.Do("click btn next group");
        Assert.All(groups[4].teams, t => Assert.Contains(t.ad, Rows(screen, "grid_standing")));
    }

    [Fact]
    public void FifthPlaceOffersOnlyEuropaLeague()
    {
        TestHost.Start();
        TestHost.NewLeague();
        SetWeeks(13, 5);
        TestHost.Click("Week   13 / 13", "/org1");
        TestHost.Do("wait 2");
        string screen = TestHost.Do("click NavBar/btn_next");
        Assert.Contains("5 | GALATASARAY * | 13 | 9 | 0 | 4", screen);
        Assert.Contains("EUROPA LEAGUE", screen);
        Assert.DoesNotContain("CHAMPIONS LEAGUE", screen);
    }

    // play-offs, groups, knockout rounds, final and the champion screen, every match won
    [Fact]
    public void CupWonFromPlayOffsToChampion()
    {
        TestHost.Start();
        string screen = TestHost.NewCup("Copa America 2016", "Brazil");
        Assert.True(Menu_Raundlar.current.control.IsShown);
        Assert.Contains("PLAY-OFF 1", screen);
        Assert.Contains("Brazil *", Rows(screen, "matches1"));
        Assert.Equal(Phase.playoff1, League.phase);
        List<int> beaten = new List<int>();
        for (int i = 0; i < 4; i++)
        {
            // Each play-off tie takes two matches, so the opponent is recorded only at the start
            // of a tie, when i is 0 or 2.
            if (i % 2 == 0) beaten.Add(League.GetGroup(League.phase, User.team).teams.Find(t => t.id != User.team.id).id);
            TestHost.PlayWon();
        }
        TestHost.Do("click panelOrg/org");
        TestHost.Do("click NavBar/btn_next");
        TestHost.Do("wait 3");
        List<DataTeam> teams = League.GetGroups(Phase.groups).SelectMany(g => g.teams).ToList();
        Assert.Equal(4, League.GetGroups(Phase.groups).Count);
        Assert.Equal(16, teams.Select(t => t.id).Distinct().Count());
        Assert.Contains(teams, t => t.id == User.team.id);
        // Clubs the user knocked out in the play-offs do not reach the groups.
        Assert.DoesNotContain(teams, t => beaten.Contains(t.id));
        Assert.True(DataFile.Exists("game_" + League.orgId + "_2"));
        // Three group matches lead to the quarter-finals.
        for (int i = 0; i < 3; i++) TestHost.PlayWon();
        Assert.Equal(Phase.quarterFinals, League.phase);
        Assert.Equal(4, League.GetGroups(Phase.quarterFinals).Count);
        // Three more wins cover the quarter-final, the semi-final and the final.
        for (int i = 0; i < 3; i++) TestHost.PlayWon();
        screen = TestHost.Do("wait 2");
        Assert.Contains("org_ad: Copa America 2016 Champion", screen);
        Assert.Contains("takim_ad: BRAZIL", screen);
        Assert.Same(Menu_SezonSonu.current.cups[3], ((Bitverse.Unity.Gui.BitGroup)Menu_SezonSonu.current.GetControl("cup")).bgImage);
    }

    // a saved cup, continued from the main menu, whose play-off is lost: out, and no match starts
    [Fact]
    public void LostPlayOffEliminatesAndStartsNoMatch()
    {
        TestHost.Start();
        TestHost.NewCup("Copa America 2016", "Brazil");
        TestHost.SaveTie(Phase.playoff1, new[] { 0, 1 }, new[] { 1, 1 });
        TestHost.Click("CUPS");
        TestHost.Click("Play-offs", "/org1");
        string screen = TestHost.Do("wait 3");
        Assert.True(League.eliminated);
        Assert.Contains("eleminated: ELIMINATED", screen);
        // The back button reads EXIT; the line ends there.
        Assert.Contains("btn_back: EXIT\n", screen);
        TestHost.Do("click NavBar/btn_next");
        TestHost.Do("wait 4");
        Assert.True(Menu_Raundlar.current.control.IsShown);
        // The mode stays none after the next button, so no match has started.
        Assert.Equal(GameMode.none, Game.mode);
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
        TestHost.PlayWon(false);
        Assert.True(Menu_HizliMac.current.control.IsShown);
        TestHost.Do("click NavBar/btn_back");
        // The quick match appears in the last matches grid with its 1-0 score and the user's club
        // marked "*".
        Assert.Contains("(Club) | XP 0 | 1-0 | AJAX * | ARSENAL", Rows(GameHost.Screen(), "grid"));
    }

    // players screen: a substitute dragged onto a starter's place, a formation picked; both kept and used at the next kick-off
    [Fact]
    public void LineUpAndFormationKeptAndTakenAtKickOff()
    {
        TestHost.Start();
        TestHost.NewLeague();
        TestHost.Click("PLAYERS");
        // A forward with no tactical point is one on the bench.
        Player sub = User.players.First(p => p.GetTacticalPoint() == null && p.data.per.mainPos == MainPos.F);
        Player starter = User.GetAcePlayers().Last(p => p.data.per.mainPos == MainPos.F);
        TestHost.Do("click btn_list1");
        string row = GameHost.Screen().Split('\n').First(x => x.Contains("grid2/") && x.Contains(sub.name));
        // The handlers are searched from 1 to 20 for the place whose text shows the starter's name
        // in capitals; First throws if none matches.
        int n = Enumerable.Range(1, 20).First(i => GameHost.Find("handler(Clone)#" + i + "/select")?.Parent.FindControl("text").Text == starter.name.ToUpper());
        // The row's control path starts after the line's first two characters and ends before ":
        // ".
        TestHost.Do("drag " + row.Substring(2, row.IndexOf(": ") - 2) + "/select handler(Clone)#" + n);
        TestHost.Click("3 - 4 - 3");

        // The restart shows that the swap and the formation were saved.
        TestHost.Restart();
        TestHost.Click("Week   1 / 13", "/org1");
        TestHost.Do("wait 1");
        Assert.Contains(sub.name, Rows(TestHost.Click("PLAYERS"), "grid1"));
        TestHost.Click("NEXT WEEK");
        TestHost.Click("GO MATCH");
        TestHost.KickOff(GameState.Centre);
        BaseTeam me = Game.myTeam;
        Assert.Contains(me.friends, p => p.info.id == sub.id);
        Assert.DoesNotContain(me.friends, p => p.info.id == starter.id);
        int[] lines = { 0, 0, 0 };
        foreach (BasePlayer p in me.friends.Where(p => !p.isGkPlayer))
            lines[p.tactic.mainPosition == MainPos.D ? 0 : p.tactic.mainPosition == MainPos.M ? 1 : 2]++;
        // The outfield players count 3 defenders, 4 midfielders and 3 forwards.
        Assert.Equal(new[] { 3, 4, 3 }, lines);
        // each stands on his formation place, in his own half: defence, midfield, attack from the own goal
        foreach (BasePlayer p in me.friends.Where(p => p != Game.ball.owner))
        {
            Vector2 c = p.tactic.coord, at = me.zone.ToLocal(p.position2d);
            Assert.True(at.x < 0f);
            // Across the pitch, each outfield player stands at 0.85 of his formation y, checked to
            // one decimal place.
            if (!p.isGkPlayer) Assert.Equal(c.y * 0.85f, at.y, 1);
        }
        float Line(MainPos m) => me.friends.Where(p => p.tactic.mainPosition == m && p != Game.ball.owner).Average(p => me.zone.ToLocal(p.position2d).x);
        Assert.True(Line(MainPos.G) < Line(MainPos.D) && Line(MainPos.D) < Line(MainPos.M) && Line(MainPos.M) <= Line(MainPos.F));
    }
}
