/*
 * Each of the three tables is parsed from its JSON the first time its property is read, then kept
 * in a static list for the rest of the run. Every Create call builds new DataOrg, DataTeam or
 * DataPlayer objects from those rows, so two calls never return the same object. Lookups by id or
 * kod return the first matching row, or null. CreateTeams for an organisation filters the teams
 * and sets each one's pot through DefineOrg. CreateFixture works only on the team list it is
 * given.
 */
using System.Collections.Generic;
using UnityEngine;

// Organisations, teams, players and fixtures, read from Resources/data/*.json through DataTable.
// teams.json: torba holds the team's pot in each cup ("orgNum:pot ..."), forma renk as 0xRRGGBB
// players.json: id is takim_id * 100 + num, mevki follows from pozisyon, ulke is the team's; a key left out is 0
public static class DataManager
{
    /// <summary>
    /// Cached rows, null until first use; the properties below fill them.
    /// </summary>
    static List<Dictionary<string, object>> _orgs, _teams, _players;

    static List<Dictionary<string, object>> Rows(string name)
    {
        return new DataTable(Resources.Load<TextAsset>("data/" + name).text).rows;
    }

    static List<Dictionary<string, object>> orgRows { get { if (_orgs == null) _orgs = Rows("orgs"); return _orgs; } }
    static List<Dictionary<string, object>> teamRows { get { if (_teams == null) _teams = Rows("teams"); return _teams; } }
    static List<Dictionary<string, object>> playerRows { get { if (_players == null) _players = Rows("players"); return _players; } }

    /// <summary>
    /// A missing key gives 0; Convert.ToInt32 accepts any numeric type the parser boxed.
    /// </summary>
    static int GetInt(Dictionary<string, object> row, string key)
    {
        object v;
        return row.TryGetValue(key, out v) ? System.Convert.ToInt32(v) : 0;
    }

    /// <summary>
    /// A missing key, or a value that is not a string, gives null.
    /// </summary>
    static string GetString(Dictionary<string, object> row, string key)
    {
        object v;
        return row.TryGetValue(key, out v) ? v as string : null;
    }

    static DataOrg MakeOrg(Dictionary<string, object> row)
    {
        DataOrg org = new DataOrg();
        org.id = GetInt(row, "id");
        org.ad = GetString(row, "ad");
        org.kod = GetString(row, "kod");
        org.num = GetInt(row, "num");
        org.takim_say = GetInt(row, "takim_say");
        org.takim_tur = (TeamType)GetInt(row, "takim_tur");
        org.ulke = GetString(row, "ulke");
        // An organisation with a country uses that country's image; one without uses its own image
        // numbered by id.
        org.flag = DataFile.LoadResTexture(org.ulke != null ? "logo/countries/" + org.ulke : "Logo/orgs/f" + org.id);
        org.icon = DataFile.LoadResTexture("Logo/orgs/i" + org.id);
        org.logo = DataFile.LoadResTexture("Logo/orgs/l" + org.id);
        return org;
    }

    static DataTeam MakeTeam(Dictionary<string, object> row)
    {
        DataTeam team = new DataTeam();
        team.id = GetInt(row, "id");
        team.ad = GetString(row, "ad");
        team.kisa_ad = GetString(row, "kisa_ad");
        team.ulke = GetString(row, "ulke");
        team.tur = (TeamType)GetInt(row, "tur");
        team.guc = GetInt(row, "guc");
        team.bolge = GetInt(row, "bolge");
        team.forma1_renk = GetInt(row, "forma1_renk");
        team.forma2_renk = GetInt(row, "forma2_renk");
        // "1:2 3:1" gives pots {1: 2, 3: 1}; the indexer lets a later entry for the same number
        // replace an earlier one.
        string pots = GetString(row, "torba");
        if (pots != null)
        {
            foreach (string pot in pots.Split(' '))
            {
                string[] kv = pot.Split(':');
                team.pots[int.Parse(kv[0])] = int.Parse(kv[1]);
            }
        }
        // National teams use the country image; clubs use an image numbered by team id.
        team.logo = DataFile.LoadResTexture(team.tur == TeamType.national ? "logo/countries/" + team.ulke : "Logo/teams/t" + team.id);
        team.uniform1Texture = DataFile.LoadResTexture("uniforms/t" + team.id + "_1");
        team.uniform2Texture = DataFile.LoadResTexture("uniforms/t" + team.id + "_2");
        return team;
    }

    public static List<DataOrg> CreateOrgs()
    {
        List<DataOrg> list = new List<DataOrg>();
        foreach (var row in orgRows) list.Add(MakeOrg(row));
        return list;
    }

    public static DataOrg CreateOrg(int id)
    {
        // First row whose id matches; null when none does.
        var row = orgRows.Find(x => GetInt(x, "id") == id);
        return row == null ? null : MakeOrg(row);
    }

    public static DataOrg CreateOrg(string kod)
    {
        var row = orgRows.Find(x => GetString(x, "kod") == kod);
        return row == null ? null : MakeOrg(row);
    }

    public static DataTeam CreateTeam(int id)
    {
        var row = teamRows.Find(x => GetInt(x, "id") == id);
        return row == null ? null : MakeTeam(row);
    }

    public static List<DataTeam> CreateTeams(TeamType type)
    {
        List<DataTeam> list = new List<DataTeam>();
        foreach (var row in teamRows)
        {
            // TeamType.all takes every row; any other type only rows whose "tur" equals it.
            if (type == TeamType.all || GetInt(row, "tur") == (int)type)
                list.Add(MakeTeam(row));
        }
        return list;
    }

    // the teams of an organisation, each with its pot there: a league's clubs are those of its country
    public static List<DataTeam> CreateTeams(DataOrg org)
    {
        List<DataTeam> list = new List<DataTeam>();
        foreach (DataTeam team in CreateTeams(org.takim_tur))
        {
            // For num 1 (a league) a team qualifies by country; for a cup, by having a pot for
            // that cup's num. DefineOrg then copies that pot into torba.
            if (org.num == 1 ? team.ulke == org.ulke : team.pots.ContainsKey(org.num))
            {
                team.DefineOrg(org.num);
                list.Add(team);
            }
        }
        return list;
    }

    public static List<DataPlayer> CreatePlayers(DataTeam team)
    {
        List<DataPlayer> list = new List<DataPlayer>();
        foreach (var row in playerRows)
        {
            int id = GetInt(row, "id");
            // Integer division ties a player to its team: id 1207 belongs to team 12 as number 7.
            // Each call scans every player row.
            if (id / 100 != team.id) continue;
            DataPlayer p = new DataPlayer();
            p.id = id;
            p.takim_id = team.id;
            p.num = id % 100;
            p.ad = GetString(row, "ad");
            p.ulke = team.ulke;
            p.pozisyon = (TacticPos)GetInt(row, "pozisyon");
            // Derived from the order of TacticPos values: GK gives G, positions up to DR give D,
            // up to AMC give M, and all later ones give F.
            p.mevki = p.pozisyon == TacticPos.GK ? MainPos.G : p.pozisyon <= TacticPos.DR ? MainPos.D : p.pozisyon <= TacticPos.AMC ? MainPos.M : MainPos.F;
            p.teknik = GetInt(row, "teknik");
            p.hiz = GetInt(row, "hiz");
            p.ten = GetInt(row, "ten");
            p.sac = GetInt(row, "sac");
            p.kafa = GetInt(row, "kafa");
            list.Add(p);
        }
        return list;
    }

    // round robin (circle method): teamCount / 2 matches a week, one round a period, home and away swapped in the next
    public static List<DataMatch> CreateFixture(List<DataTeam> teams, int periodCount)
    {
        // Team 0 stays fixed while the others rotate one place per round, and each round pairs all
        // n teams. With four teams, week 1 is 0-3 and 2-1, and week 2 is 1-0 and 3-2.
        List<DataMatch> matches = new List<DataMatch>();
        int n = teams.Count;
        for (int period = 0; period < periodCount; period++)
        {
            for (int r = 0; r < n - 1; r++)
            {
                for (int i = 0; i < n / 2; i++)
                {
                    DataTeam t1 = teams[i == 0 ? 0 : 1 + (i - 1 + r) % (n - 1)];
                    DataTeam t2 = teams[1 + (n - 2 - i + r) % (n - 1)];
                    // Home and away alternate by slot (by round for team 0's slot) and flip in odd
                    // periods, so every pairing changes sides in the next leg.
                    bool swap = (i == 0 ? r : i) % 2 == 1;
                    if (swap != (period % 2 == 1))
                    {
                        DataTeam t = t1; t1 = t2; t2 = t;
                    }
                    DataMatch m = new DataMatch();
                    m.t1_id = t1.id;
                    m.t2_id = t2.id;
                    // Weeks run on across periods: with 4 teams, period 1 round 0 is week 4.
                    m.hafta = period * (n - 1) + r + 1;
                    matches.Add(m);
                }
            }
        }
        return matches;
    }
}
