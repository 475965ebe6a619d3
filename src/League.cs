/*
 * Static home of the current competition: phase and result flags, the organisation and optional
 * parent organisation, and the list of groups. Initialize must run first, because it creates the
 * group list. CreateGroup then adds groups built from team lists, while LoadGroups rebuilds them
 * from a saved flat list of matches. The week, play and stats helpers apply to every group of a
 * phase.
 */
using System.Collections.Generic;

public static class League
{
    public static Phase    phase;
    public static int      score;
    public static bool     eliminated;
    public static bool     achievementOk;
    //------------------------------
    public static DataOrg     parentOrg; 
    public static DataOrg     org; 
	/// <summary>
	/// Both report 0 when no organisation is set. GameData.Save uses these ids to name its file.
	/// </summary>
	public static int parentOrgId { get { return (parentOrg == null) ? 0 : parentOrg.id; } }	
	public static int orgId { get { return (org == null) ? 0 : org.id; } }	
    //------------------------------
    public static List<GroupManager>  groups;

    public static GroupManager group
    {
        // Always the first group in the list, so it throws while the list is empty.
        get { return League.groups[0]; }
    }
	
	public static void Initialize(DataOrg ParentOrg, DataOrg Org)
	{
		parentOrg = ParentOrg;
		org = Org;
        groups = new List<GroupManager>();
	}

    /// <summary>
    /// Calling with no arguments resets phase to none, score to 0 and both flags to false.
    /// </summary>
    public static void SetValues(Phase Phase = Phase.none, int Score = 0, bool Eliminated = false, bool AchievementOk = false)
    {
        phase = Phase;
        score = Score;
        eliminated = Eliminated;
        achievementOk = AchievementOk;
    }

    public static void SetValues(GameData data)
    {
        SetValues(data.phase, data.score, data.eliminated, data.achievementOk);
    }

    public static bool IsOrg(string shortName)
    {
        // Requires org to be set.
        return org.kod == shortName;
    }

    public static GroupManager GetGroup(int group_id)
    {
        return groups.Find(x => x.id == group_id);
    }

    public static GroupManager GetGroup(Phase phase, DataTeam team)
    {
        return groups.Find(x => x.phase == phase && x.GetTeam(team.id) != null);
    }

    public static GroupManager GetGroup(Phase phase, int team_id)
    {
        return groups.Find(x => x.phase == phase && x.GetTeam(team_id) != null);
    }

    public static List<GroupManager> GetGroups(Phase phase)
    {
        return groups.FindAll(x => x.phase == phase);
    }

    public static List<DataMatch> GetGroupMatches(Phase phase)
    {
        List<DataMatch> matches = new List<DataMatch>();
        List<GroupManager> groups = GetGroups(phase);

        foreach (var group in groups)
        {
            matches.AddRange( group.matches );
        }

        return matches;
    }

    public static List<DataMatch> GetAllGroupMatches()
    {
        List<DataMatch> matches = new List<DataMatch>();

        foreach (var group in groups)
        {
            matches.AddRange(group.matches);
        }

        return matches;
    }

	/// <summary>
	/// Reads the week of the first group found for the phase, and returns 0 when no group matches.
	/// </summary>
	public static int GetWeek(Phase phase)
	{
		foreach (GroupManager grMnger in groups)
		{
			if (grMnger.phase == phase)
			{
                return grMnger.week;
			}
		}
		
		return 0;
	}

	public static int GetNextWeek(Phase phase)
	{
		foreach (GroupManager grMnger in groups)
		{
			if (grMnger.phase == phase)
			{
                return grMnger.nextWeek;
			}
		}
		
		return 0;
	}
	
	/// <summary>
	/// Returns the first team with that id in group order, or null.
	/// </summary>
	public static DataTeam FindTeam(int team_id)
	{
		foreach (GroupManager grMnger in groups)
		{
			foreach (DataTeam team in grMnger.teams)
			{
                if (team.id == team_id)
                {
                    return team;
                }
			}
		}
		
		return null;
	}
	
    public static void UpdateGroupsStats(Phase phase)
    {
        List<GroupManager> groups = GetGroups(phase);

        foreach (GroupManager group in groups)
        {
            group.UpdateStats();
        }
    }

	public static void UpdateAllGroupsStats()
	{
		foreach (GroupManager group in groups)
		{
			group.UpdateStats();
		}
	}

    public static void IncGroupsWeek(Phase phase)
    {
        List<GroupManager> groups = GetGroups(phase);

        foreach (GroupManager group in groups)
        {
            group.IncWeek();
        }
    }

    public static void PlayGroupsWeekMatches(Phase phase, int week, bool homeFactor, bool drawFactor)
    {
        List<GroupManager> groups = GetGroups(phase);

        foreach (GroupManager group in groups)
        {
            group.PlayWeekMatches(week, homeFactor, drawFactor);
        }
    }

	public static void CreateGroup(Phase phase, List<DataTeam> teams, int periodCount)
	{
        // Sorts the caller's list in place by name, and the group keeps this same list object.
        teams.Sort((DataTeam x, DataTeam y) => { return x.ad.CompareTo(y.ad); });
		foreach (DataTeam team in teams)
		{
			team.DefineOrg(org.num);
		}
		
		GroupManager group = new GroupManager();
        // Ids follow creation order: 0, 1, 2. LoadGroups later finds groups again by this id,
        // which is stored on each match.
        group.id = League.groups.Count;
        group.phase = phase;
		group.Create(teams, periodCount);
		groups.Add(group);
	}

    /// <summary>
    /// Rebuilds groups in two passes. First, each match is filed into the group named by its
    /// grp_id, and the group is created when that id is first seen. Then each group gets team
    /// objects for every team id in its matches, and its links and standings are rebuilt. Groups
    /// are added in the order their ids first appear.
    /// </summary>
    public static void LoadGroups(List<DataMatch> matches)
    {
        foreach (DataMatch match in matches)
        {
            GroupManager group = GetGroup(match.grp_id);

            if (group == null)
            {
                group = new GroupManager();
                group.id = match.grp_id;
                group.phase = match.phase;
                groups.Add(group);
            }
            
            group.matches.Add(match);

            // The week becomes the highest week among played matches. Played matches in weeks 1, 2
            // and 3 leave the counter at 3, and a group with none played stays at 0.
            if (match.durum == 1 && match.hafta > group.GetWeek())
            {
                group.SetWeek(match.hafta);
            }
        }

        foreach (GroupManager group in groups)
        {
            foreach (var match in group.matches)
            {
                if (group.GetTeam(match.t1_id) == null)
                {
                    DataTeam team = DataManager.CreateTeam(match.t1_id);
                    // Ids that DataManager.CreateTeam cannot build are skipped, so those matches
                    // get a null team object from DefineTeamObj.
                    if (team != null)
                    {
                        team.DefineOrg(League.org.num);
                        group.teams.Add(team);
                    }
                }

                if (group.GetTeam(match.t2_id) == null)
                {
                    DataTeam team = DataManager.CreateTeam(match.t2_id);
                    if (team != null)
                    {
                        team.DefineOrg(League.org.num);
                        group.teams.Add(team);
                    }
                }
            }

            group.DefineTeamObj();
            group.CreateStats();
            group.UpdateStats();
        }
    }
}
