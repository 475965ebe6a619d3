/*
 * Snapshots the running league and the user's team into a serializable record, and restores them.
 * Save copies the static League and User state into a fresh instance and writes it under a file id
 * built from the organisation ids. Load rebuilds the League groups from the saved flat match list
 * first, because finding the user's team, loading player stats and loading tactics all read from
 * those groups.
 */
using System.Collections.Generic;

[System.Serializable]
public class GameData
{
    [System.NonSerialized]
    public const int version = 1;

    /// <summary>
    /// Because these are marked NonSerialized, org and team are never written to the file.
    /// </summary>
    [System.NonSerialized]
    public DataOrg  org;

    [System.NonSerialized]
    public DataTeam team;

    public int fileVersion;
    //--------------------------------------------
    public Phase phase;
    public int   score;
    public bool  eliminated;
    public bool  achievementOk;

    //--------------------------------------------
    public int   parentOrg_id;
    public int   org_id;
    //--------------------------------------------
    public int   week;
    public int   weekCount;
    public DataMatch[]  matches;
    //--------------------------------------------
    public int   team_id;
    public DataPlayerStats[] playerStats;

    public GameData()
    {
    }

    public static void Save()
    {
        GameData gameData = new GameData();
        gameData.fileVersion = GameData.version;
        gameData.phase = League.phase;
        gameData.score = League.score;
        gameData.eliminated = League.eliminated;
        gameData.achievementOk = League.achievementOk;
        gameData.parentOrg_id = League.parentOrgId;
        gameData.org_id = League.orgId;
        gameData.week = League.group.week;
        gameData.weekCount = League.group.weekCount;
        gameData.matches = League.GetAllGroupMatches().ToArray();        
        gameData.team_id = User.team.id;
        gameData.playerStats = User.GetPlayerStats().ToArray();

        // With a parent organisation, parent id 7 gives "game_7_2". Without one, parentOrgId is 0
        // and org id 3 gives "game_3".
        string fileId = string.Empty;
        if (gameData.parentOrg_id > 0)
        {
            fileId = "game_" + gameData.parentOrg_id + "_2";
        }
        else
        {
            fileId = "game_" + gameData.org_id;
        }
        
        DataFile.SaveClass(fileId, gameData);
    }

    public static void Load(GameData data)
    {
        DataOrg parentOrg = DataManager.CreateOrg(data.parentOrg_id);
        DataOrg org = DataManager.CreateOrg(data.org_id);
        List<DataMatch> matches = new List<DataMatch>( data.matches );

        League.SetValues(data);
        // Initialize replaces the group list, so it must come before LoadGroups. FindTeam below
        // finds nothing until LoadGroups has run.
        League.Initialize(parentOrg, org);
        League.LoadGroups(matches);

        User.SetupTeam(League.FindTeam(data.team_id));
        User.LoadPlayerStats(new List<DataPlayerStats>(data.playerStats));

        TacticsEditor.LoadPlayerHandlers(User.players);
        Tactics.Load(User.team.id); 
    }
}
