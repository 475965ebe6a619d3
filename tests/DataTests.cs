/*
 * The tests check the league data code without any screen. The first test builds a two-round
 * fixture for the teams of one organisation and checks its size, its weeks and its mirrored second
 * round. The second test enters six hand-written results into a GroupManager and checks the sorted
 * table. In that test SetWeek, CreateStats and UpdateStats are called in that order before the
 * table is read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

public class DataTests
{
    [Fact]
    public void FixtureIsFullRoundRobin()
    {
        List<DataTeam> teams = DataManager.CreateTeams(DataManager.CreateOrg("TSL"));
        int n = teams.Count;
        // With n teams, each of the two rounds holds n(n-1)/2 pairings, so there are n(n-1)
        // matches in all; with 4 teams that is 12 matches over weeks 1 to 6.
        List<DataMatch> matches = DataManager.CreateFixture(teams, 2);
        Assert.Equal(n * (n - 1), matches.Count);
        for (int week = 1; week <= 2 * (n - 1); week++)
        {
            var ids = matches.Where(m => m.hafta == week).SelectMany(m => new[] { m.t1_id, m.t2_id }).ToList();
            // Each week has n team slots, and the ids in them are all distinct, so every team
            // plays exactly once a week; this can only hold when n is even.
            Assert.Equal(n, ids.Count);
            Assert.Equal(n, ids.Distinct().Count());
        }
        for (int round = 0; round < 2; round++)
        {
            // Integer division maps weeks to rounds: with n = 4, weeks 1-3 give round 0 and weeks
            // 4-6 give round 1.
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
            // The char is stored as an int id, so 'A' is the id of team A, and r[0] and r[2] below
            // match it.
            t.id = ad[0];
            t.ad = ad;
            group.teams.Add(t);
        }
        string[] results = { "A-B 1-0", "A-C 1-0", "D-E 6-0", "B-C 3-2", "F-E 3-0", "G-H 4-1" };
        foreach (string r in results)
        {
            DataMatch m = new DataMatch();
            // The scores are read from fixed positions: in "A-B 1-0" r[4] is '1' and r[6] is '0',
            // so only single-digit scores can be written this way.
            m.t1_id = r[0];
            m.t2_id = r[2];
            m.skor1 = r[4] - '0';
            m.skor2 = r[6] - '0';
            // The tests in MenuTests also set durum to 1 when they mark a match as played.
            m.durum = 1;
            m.hafta = 1;
            group.matches.Add(m);
        }
        group.SetWeek(1);
        group.CreateStats();
        group.UpdateStats();
        // A 6 points; D, G, F, B 3 points (difference +6, +3 with 4 goals, +3 with 3, 0); C -2, H -3, E -9
        Assert.Equal("ADGFBCHE", string.Concat(group.stats.Select(s => s.team.ad)));
        // After sorting, num holds each row's place, counting from 1.
        Assert.Equal(new[] { 1, 2, 3, 4, 5, 6, 7, 8 }, group.stats.Select(s => s.num));
        DataMatchStats a = group.GetTeamStats('A');
        // The expected values trace A's two 1-0 wins: two played, two won, no draws or losses, two
        // goals for, none against, +2 and 6 points.
        Assert.Equal(new[] { 2, 2, 0, 0, 2, 0, 2, 6 }, new[] { a.o, a.g, a.b, a.m, a.a, a.y, a.av, a.p });
    }
}
