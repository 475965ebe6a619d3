/*
 * Static holder for the opponent side. SetupTeam makes fresh tactics tied to the team id and
 * places its created players in a 4-4-2. GetAcePlayers returns that list, which is null before
 * SetupTeam runs.
 */
using System.Collections.Generic;

// the user's opponent in a match
public static class Rival
{
    public static DataTactics tactics;
    public static RivalManager manager;
    static List<Player> _ace;

    public static void SetupTeam(DataTeam Team)
    {
        tactics = new DataTactics();
        tactics.team_id = Team.id;
        _ace = Tactics.Place(User.CreatePlayers(Team), null, false, Formation.x_4_4_2, false);
    }

    public static List<Player> GetAcePlayers()
    {
        return _ace;
    }
}
