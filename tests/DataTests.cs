using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Bitverse.Unity.Gui;
using UnityEngine;
using Xunit;

public class DataTests
{
    [Fact]
    public void FixtureIsFullRoundRobin()
    {
        List<DataTeam> teams = DataManager.CreateTeams(DataManager.CreateOrg("TSL"));
        int n = teams.Count;
        List<DataMatch> matches = DataManager.CreateFixture(teams, 2);
        Assert.Equal(n * (n - 1), matches.Count);
        for (int week = 1; week <= 2 * (n - 1); week++)
        {
            var ids = matches.Where(m => m.hafta == week).SelectMany(m => new[] { m.t1_id, m.t2_id }).ToList();
            Assert.Equal(n, ids.Count);
            Assert.Equal(n, ids.Distinct().Count());
        }
        for (int round = 0; round < 2; round++)
        {
            var pairs = matches.Where(m => (m.hafta - 1) / (n - 1) == round)
                .Select(m => Math.Min(m.t1_id, m.t2_id) + "-" + Math.Max(m.t1_id, m.t2_id));
            Assert.Equal(n * (n - 1) / 2, pairs.Distinct().Count());
        }
        // the second round is the first with home and away swapped
        foreach (DataMatch m in matches.Where(x => x.hafta < n))
            Assert.Contains(matches, x => x.hafta == m.hafta + n - 1 && x.t1_id == m.t2_id && x.t2_id == m.t1_id);
    }

    [Fact]
    public void TableOrdersByPointsThenDifferenceThenGoals()
    {
        GroupManager group = new GroupManager();
        foreach (string ad in "ABCDEFGH".Select(c => c.ToString()))
        {
            DataTeam t = new DataTeam();
            t.id = ad[0];
            t.ad = ad;
            group.teams.Add(t);
        }
        string[] results = { "A-B 1-0", "A-C 1-0", "D-E 6-0", "B-C 3-2", "F-E 3-0", "G-H 4-1" };
        foreach (string r in results)
        {
            DataMatch m = new DataMatch();
            m.t1_id = r[0];
            m.t2_id = r[2];
            m.skor1 = r[4] - '0';
            m.skor2 = r[6] - '0';
            m.durum = 1;
            m.hafta = 1;
            group.matches.Add(m);
        }
        group.SetWeek(1);
        group.CreateStats();
        group.UpdateStats();
        // A 6 points; D, G, F, B 3 points (difference +6, +3 with 4 goals, +3 with 3, 0); C -2, H -3, E -9
        Assert.Equal("ADGFBCHE", string.Concat(group.stats.Select(s => s.team.ad)));
        Assert.Equal(new[] { 1, 2, 3, 4, 5, 6, 7, 8 }, group.stats.Select(s => s.num));
        DataMatchStats a = group.GetTeamStats('A');
        Assert.Equal(new[] { 2, 2, 0, 0, 2, 0, 2, 6 }, new[] { a.o, a.g, a.b, a.m, a.a, a.y, a.av, a.p });
    }

    [Fact]
    public void SaveSurvivesNewProcess()
    {
        Environment.SetEnvironmentVariable("GAME_DATA_PATH", Path.Combine(Path.GetTempPath(), "data_" + Guid.NewGuid().ToString("N")));
        Runtime.Reset();
        BuildTacticsBoard();

        // a new league, as Menu_LigBaslat starts it
        DataOrg org = DataManager.CreateOrg("TSL");
        List<DataTeam> teams = DataManager.CreateTeams(org);
        DataTeam mine = teams[3];
        User.SetupTeam(mine);
        TacticsEditor.LoadPlayerHandlers(User.players);
        Tactics.Load(mine.id);
        League.SetValues(Phase.none, 0, false, false);
        League.Initialize(null, org);
        League.CreateGroup(Phase.none, teams, 2);

        // a substitute in, as the players screen does it; a week played; a goal
        Player sub = User.players.Find(p => p.GetTacticalPoint() == null);
        Player starter = User.GetAcePlayers()[10];
        TacticalPoint point = starter.GetTacticalPoint();
        starter.tacticsHandler.FocusPoint(null);
        sub.tacticsHandler.FocusPoint(point);
        Tactics.Save();
        League.PlayGroupsWeekMatches(Phase.none, 1, true, true);
        League.IncGroupsWeek(Phase.none);
        League.UpdateAllGroupsStats();
        sub.data.stats.goal = 2;
        GameData.Save();
        string table = Table();

        // nothing kept in memory: the main menu of a new start finds the save and continues it
        League.Initialize(null, null);
        User.team = null;
        User.players = new List<Player>();
        Tactics.current = null;
        GameData data = DataFile.LoadClass<GameData>("game_" + org.id);
        GameData.Load(data);

        Assert.Equal(table, Table());
        Assert.Equal(1, League.group.week);
        Assert.Equal(2 * (teams.Count - 1), League.group.weekCount);
        Assert.Equal(mine.id, User.team.id);
        List<int> ace = User.GetAcePlayers().Select(p => p.id).ToList();
        Assert.Equal(11, ace.Count);
        Assert.Contains(sub.id, ace);
        Assert.DoesNotContain(starter.id, ace);
        Assert.Equal(2, User.players.Find(p => p.id == sub.id).data.stats.goal);
    }

    static string Table()
    {
        return string.Join(" ", League.group.stats.OrderBy(s => s.takim_id)
            .Select(s => s.takim_id + ":" + s.o + "," + s.g + "," + s.b + "," + s.a + "," + s.y + "," + s.p));
    }

    // the tactics board of the `_menu` scene, from data/taktik.json
    static void BuildTacticsBoard()
    {
        BitGroup root = new GameObject("tactics").AddComponent<BitGroup>();
        BitControl area = null;
        foreach (var r in new DataTable(Resources.Load<TextAsset>("data/taktik").text).rows)
        {
            string n = (string)r["n"];
            BitControl c = BitControl.Create(n == "area" ? typeof(BitGroup) : typeof(BitSprite), n);
            c.Parent = n == "area" ? root : area;
            if (n == "area") area = c;
            c.Location = new Point(Convert.ToSingle(r["x"]), Convert.ToSingle(r["y"]));
            c.Size = new Size(Convert.ToSingle(r["w"]), Convert.ToSingle(r["h"]));
        }
        GameObject handler = new GameObject("handler");
        handler.AddComponent<BitGroup>();
        handler.AddComponent<TacticsEditorHandler>();
        root.gameObject.AddComponent<TacticsEditor>().handlerObject = handler;
    }
}
