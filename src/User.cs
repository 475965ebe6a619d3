/*
 * Holds the user's team as static state. SetupTeam sets team and players before calling
 * Tactics.Load, which places User.players on the formation, so that order is needed. Stats are
 * copied out into DataPlayerStats records and written back by matching player id.
 */
using System.Collections.Generic;

// the user's team
public static class User
{
    public static DataTeam team;
    public static List<Player> players = new List<Player>();
    public static DataTactics tactics = new DataTactics();

    public static List<Player> CreatePlayers(DataTeam team)
    {
        List<Player> list = new List<Player>();
        foreach (DataPlayer data in DataManager.CreatePlayers(team))
        {
            Player p = new Player();
            p.Load(data);
            list.Add(p);
        }
        return list;
    }

    public static void SetupTeam(DataTeam Team)
    {
        team = Team;
        players = CreatePlayers(team);
        Tactics.Load(team.id);
    }

    // the line-up in tactical order
    public static List<Player> GetAcePlayers()
    {
        // Only players standing on a point of the current formation, in slot order; empty slots
        // are skipped, so the list can have fewer entries than slots.
        return Tactics.GetLineUp(players);
    }

    public static List<DataPlayerStats> GetPlayerStats()
    {
        List<DataPlayerStats> list = new List<DataPlayerStats>();
        foreach (Player p in players)
        {
            DataPlayerStats s = new DataPlayerStats();
            s.id = p.id;
            s.mac = p.data.stats.matchCount;
            s.gol = p.data.stats.goal;
            s.asist = p.data.stats.assist;
            s.player = p;
            list.Add(s);
        }
        return list;
    }

    public static void LoadPlayerStats(List<DataPlayerStats> list)
    {
        foreach (DataPlayerStats s in list)
        {
            Player p = players.Find(x => x.id == s.id);
            // Records whose id matches no squad player are skipped; with duplicate ids the last
            // record wins.
            if (p == null) continue;
            p.data.stats.matchCount = s.mac;
            p.data.stats.goal = s.gol;
            p.data.stats.assist = s.asist;
        }
    }
}
