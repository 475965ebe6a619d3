/*
 * Stores one tournament run as a serializable object: the group-stage matches, four knockout
 * matches and the current stage, in a static current instance saved to and loaded from a
 * "tournament" file. Matches keep team ids as strings and resolve them through EUTeam.GetTeam each
 * time they are asked. Create must run, or Load must succeed, before any instance method is used,
 * since every query walks groupMatches.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class EUMatch 
{
	public int id;
	public int num;
	public int status;
	public int goal1;
	public int goal2;
	/// <summary>
	/// These are resolved on each call, so a match holds no team reference that could go stale
	/// after serialization.
	/// </summary>
	public string team1_id;
	public string team2_id;
	public EUGroup group;
	public EULevel level;

	public EUTeam GetTeam1() { return EUTeam.GetTeam(team1_id); }
	public EUTeam GetTeam2() { return EUTeam.GetTeam(team2_id); }

	public static EUMatch Create(EUGroup group, int id, int num, string team1_id, string team2_id, EULevel level)
	{
		// Every new match starts with status 0 and a score of 0–0.
		return new EUMatch() { id = id, num = num, team1_id = team1_id, team2_id = team2_id, group = group, status = 0, goal1 = 0, goal2 = 0, level = level };
	}
}

[System.Serializable]
public class Tournament2
{
	[System.NonSerialized]
	public static Tournament2 current;
	
	public int status;
	
	public bool win;
	public string teamId;
	public EURegion region;
	public EUGroup group;
	public EULevel level;

	public EUMatch[] groupMatches;
	public EUMatch m_roundOf16;
	public EUMatch m_quarterFinals;
	public EUMatch m_semiFinals;
	public EUMatch m_final;

	public EUTeam GetMyTeam()
	{
		return EUTeam.GetTeam(teamId);
	}

	public List<EUTeam> GetGroupTeams()
	{
		List<EUTeam> teams = new List<EUTeam>();
		// Teams are listed in the order they first appear, each once.
		foreach (EUMatch match in groupMatches)
		{
			EUTeam team1 = match.GetTeam1();
			EUTeam team2 = match.GetTeam2();
			if (!teams.Contains(team1)) teams.Add(team1);
			if (!teams.Contains(team2)) teams.Add(team2);
		}
		return teams;
	}

	/// <summary>
	/// Returns the first match at the given level that involves the team, or null if there is none.
	/// </summary>
	public EUMatch GetGroupMatch(EUTeam team, EULevel level)
	{
		foreach (EUMatch match in groupMatches)
		{
			if (match.level == level)
			{
				if (match.team1_id == team.id || match.team2_id == team.id)
				{
					return match;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Returns the first match at the same level whose id differs, which is the group's parallel
	/// fixture when each level holds two.
	/// </summary>
	public EUMatch GetOtherGroupMatch(EUMatch match)
	{
		foreach (EUMatch mat in groupMatches)
		{
			if (mat.level == match.level && mat.id != match.id)
			{
				return mat;
			}
		}
		return null;
	}

	public List<EUMatch> GetGroupMatches(EULevel level)
	{
		List<EUMatch> matches = new List<EUMatch>();
		foreach (EUMatch match in groupMatches)
		{
			if (match.level == level) matches.Add(match);
		}
		return matches;
	}

	public EUStats GetGroupStats(EUTeam team)
	{
		EUStats puan;
		puan = new EUStats();
		
		foreach (EUMatch mac in groupMatches)
		{
			// Only matches with status 1 are counted. For the team, a sums its goals and y sums
			// the goals against it, and g, m and b count its wins, losses and draws.
			if (mac.status == 1)
			{
				if (mac.team1_id == team.id)
				{
					puan.a += mac.goal1;
					puan.y += mac.goal2;
					if (mac.goal1 > mac.goal2) puan.g++;
					else if (mac.goal1 < mac.goal2) puan.m++;
					else puan.b++;
				}
				else if (mac.team2_id == team.id)
				{
					puan.a += mac.goal2;
					puan.y += mac.goal1;
					if (mac.goal2 > mac.goal1) puan.g++;
					else if (mac.goal2 < mac.goal1) puan.m++;
					else puan.b++;
				}
			}
		}
		// For example, 2 wins, 1 draw and 0 losses with 5 goals scored and 2 conceded give o = 3,
		// av = 3 and p = 2 × 3 + 1 = 7.
		puan.o = puan.g + puan.b + puan.m;
		puan.av = puan.a - puan.y;
		puan.p = (puan.g * 3) + puan.b;
		return puan;
	}

	public static void Create(EURegion region, EUGroup group, string teamId)
	{
		current = new Tournament2();
		current.status = 1;
		current.win = false;
		current.region = region;
		current.group = group;
		current.teamId = teamId;
		// The run starts at the first group level, with status 1 and win false.
		current.level = EULevel.m1;

		current.groupMatches = EUTeam.GetGroupMatches(region, group).ToArray();

		EUTeam enemyTeam = EUTeam.SelectRandomTeam(EULevel.roundOf16, group);
		// Each knockout opponent is drawn separately for its stage and group. The player's team is
		// team1 in the round of 16 and the semi-final, and team2 in the quarter-final and the
		// final. All four matches use id 1 and num 1.
		current.m_roundOf16 = EUMatch.Create(group, 1, 1, teamId, enemyTeam.id, EULevel.roundOf16);

		enemyTeam = EUTeam.SelectRandomTeam(EULevel.quarterFinals, group);
		current.m_quarterFinals = EUMatch.Create(group, 1, 1, enemyTeam.id, teamId, EULevel.quarterFinals);

		enemyTeam = EUTeam.SelectRandomTeam(EULevel.semiFinals, group);
		current.m_semiFinals = EUMatch.Create(group, 1, 1, teamId, enemyTeam.id, EULevel.semiFinals);
		
		enemyTeam = EUTeam.SelectRandomTeam(EULevel.final, group);
		current.m_final = EUMatch.Create(group, 1, 1, enemyTeam.id, teamId, EULevel.final);
	}

	/// <summary>
	/// Loads from and saves to the same path under Application.persistentDataPath.
	/// </summary>
	public static void Load()
	{
		string path = Application.persistentDataPath + "/tournament";
		current = Serializer.Load<Tournament2>(path);
	}

	public static void Save()
	{
		string path = Application.persistentDataPath + "/tournament";
		Serializer.Save<Tournament2>(path, current);
	}
}
