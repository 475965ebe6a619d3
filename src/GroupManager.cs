/*
 * Runs one league group: its teams, fixture, standings and week counter, and it simulates results.
 * Create builds a fixture through DataManager, stamps each match with this group's id and phase,
 * links team objects, then builds and sorts the standings. League.LoadGroups instead fills matches
 * and teams itself and then calls DefineTeamObj, CreateStats and UpdateStats in that order.
 * PlayWeekMatches decides each match of a week from the two teams' guc values and marks it played.
 * UpdateStats must be called again afterwards for the table to change.
 */
using UnityEngine;
using System.Collections.Generic;

public class GroupManager
{
    /// <summary>
    /// Raw week counter, where 0 means no week has been played yet. The week and nextWeek
    /// properties clamp it, while GetWeek returns it unclamped.
    /// </summary>
    private int _week;
    //------------------------------
    public int  id;
    public Phase phase;
    //------------------------------
    public List<DataTeam>  teams;
    public List<DataMatch>  matches;
    public List<DataMatchStats> stats;

    public GroupManager()
    {
        this.teams    = new List<DataTeam>();
        this.matches  = new List<DataMatch>();
        this.stats    = new List<DataMatchStats>();
    }

    public string name
    {
        // Group id 0 maps to Group enum value 1, id 1 to value 2, and so on.
        get { return ((Group)(this.id+1)).ToString(); }
    }

    public int teamCount
    {
        get { return teams.Count; }
    }

    public int week
    {
        // Clamped to 1..weekCount, so a fresh group with _week 0 reports week 1.
        get { return Mathf.Clamp(_week, 1, weekCount); }
    }

    public int nextWeek
    {
        get 
        {
            // _week + 1 
            return Mathf.Clamp(_week+1, 1, weekCount); 
        }
    }

    public int weekCount
    {
        // Matches per week are half the team count, so 4 teams and 12 matches give 12 / 2 = 6
        // weeks. With fewer than two teams the divisor is 0 and the integer division throws.
        get { return matches.Count / ( teamCount / 2 ); }
    }

    public bool isCompleted
    {
        // Compares the raw counter, which only reaches weekCount through IncWeek or SetWeek.
        get { return _week == weekCount; }
    }

	public void Create(List<DataTeam> Teams, int periodCount )
    {
        this.teams    = Teams; //takimlari yuklemek icin
        this.matches  = DataManager.CreateFixture(Teams, periodCount);

        foreach (DataMatch match in matches)
        {
            match.grp_id = this.id;
            match.phase = this.phase;
        }

        // ResetWeek comes first so that UpdateStats sees week 0 and orders the table by team name.
        // CreateStats must precede UpdateStats, which fills the entries it makes.
        this.ResetWeek();
        this.DefineTeamObj();
        this.CreateStats();
        this.UpdateStats();
    }

    public void DefineTeamObj()
    {
        foreach (DataMatch match in matches)
        {
            match.team1 = this.GetTeam(match.t1_id);
            match.team2 = this.GetTeam(match.t2_id);
        }
    }

    public void CreateStats()
    {
        stats = new List<DataMatchStats>();

        foreach (DataTeam team in teams)
        {
            DataMatchStats matchStats = new DataMatchStats();
            matchStats.team = team;
            matchStats.takim_id = team.id;

            stats.Add( matchStats );
        }
    }

    public void UpdateStats()
    {
        foreach (DataMatchStats matchStats in stats)
        {
            List<DataMatch> matches = this.GetTeamMatches(MatchFindType.played, matchStats.takim_id);

            if (matches == null)
            {
                matches = new List<DataMatch>();
            }
			
            matchStats.Load(matches);
        }

		// Before any week is played, the table is ordered by team name. After that, it uses
		// DataMatchStats.CompareTo.
		if (_week == 0)
		{
			stats.Sort((DataMatchStats x, DataMatchStats y) => { return x.team.ad.CompareTo(y.team.ad); });
		}
		else
		{
			stats.Sort((DataMatchStats x, DataMatchStats y) => { return x.CompareTo(y); });
		}

        //durumlari belirle
        for (int i = 0; i < stats.Count; i++)
        {
            // Position is the 1-based index after sorting. A team moving from 5th to 3rd has old 5
            // > new 3 and is marked up. An unchanged position is fix, and a larger number is down.
            int newValue = i + 1;
            int oldValue = stats[i].num;
            stats[i].num = newValue;

            if (oldValue > newValue)
            {
                stats[i].up = PtsUp.up;
            }
            else if (oldValue == newValue)
            {
                stats[i].up = PtsUp.fix;
            }
            else
            {
                stats[i].up = PtsUp.down;
            }
        }
    }

    public void ResetWeek()
    {
        this.SetWeek(0);
    }

    public void IncWeek()
    {
        this.SetWeek(this._week + 1);
    }

    public int GetWeek()
    {
        return this._week;
    }

    public void SetWeek(int value)
    {
        this._week = value;
    }

    public DataTeam GetTeam(int team_id)
    {
        return teams.Find(x => x.id == team_id);
    }

    public DataMatchStats GetTeamStats(int team_id)
    {
        return stats.Find(x => x.takim_id == team_id);
    }

    public DataMatch GetMatch(int week, int team_id)
    {
        return matches.Find(x => x.hafta == week && (x.t1_id == team_id || x.t2_id == team_id));
    }

    /// <summary>
    /// Passing all returns the group's own list, so changes to it change the group. Passing played
    /// selects durum 1, and any other type selects durum 0.
    /// </summary>
    public List<DataMatch> GetMatches(MatchFindType  type)
    {
        if (type == MatchFindType.all)
            return matches;

        int queryDurum = 0;
        if (type == MatchFindType.played)
            queryDurum = 1;

        return matches.FindAll(x => x.durum == queryDurum);
    }

    public List<DataMatch> GetWeekMatches(int week)
    {
        return matches.FindAll(x => x.hafta == week);
    }

    public List<DataMatch> GetTeamMatches(MatchFindType type, int team_id)
    {
        if (type == MatchFindType.all)
        {
            return matches.FindAll(x => x.t1_id == team_id || x.t2_id == team_id);
        }

        int queryDurum = 0;
        if (type == MatchFindType.played)
            queryDurum = 1;

        return matches.FindAll(x => x.durum == queryDurum && (x.t1_id == team_id || x.t2_id == team_id));
    }

    public void PlayWeekMatches(int week, bool homeFactor, bool drawFactor)
    {
        List<DataMatch> matches = GetWeekMatches(week);
        
        foreach (DataMatch match in matches)
        {            
            PlayMatch(match, homeFactor, drawFactor);
        }
    }

    /// <summary>
    /// Strength tiers from GetGuc: above 85 is yuksek, above 70 is orta, and anything else is
    /// zayif. So exactly 85 is orta and 70 is zayif.
    /// </summary>
    enum Guc {zayif = 0, orta = 1, yuksek = 2};
    
    private static Guc GetGuc(int value)
    {
        if (value > 85) return Guc.yuksek;
        if (value > 70) return Guc.orta;
        return Guc.zayif;
    }

    enum Denklik {denk = 0, zayifOrta = 1, zayifYuksek = 2, ortaYuksek=3}

    /// <summary>
    /// Classifies a pairing by the tiers of both values. A tier sum of 2 can only be zayif plus
    /// yuksek here, because orta plus orta is caught by the equality check first.
    /// </summary>
    private static Denklik GetDenklik(int value1, int value2)
    {
        Guc Guc1 = GroupManager.GetGuc(value1);
        Guc Guc2 = GroupManager.GetGuc(value2);

        if (Guc1 - Guc2 == 0) return Denklik.denk; //ayni guc
        if ((int)Guc1 + (int)Guc2 == 1) return Denklik.zayifOrta;
        if ((int)Guc1 + (int)Guc2 == 2) return Denklik.zayifYuksek; 
        if ((int)Guc1 + (int)Guc2 == 3) return Denklik.ortaYuksek; 

        return Denklik.denk;
    }

    /// <summary>
    /// Decides one match by weighted choice. The stronger side's guc is scaled up by a factor set
    /// by the tier gap, and a draw weight is taken from the combined guc; then an outcome index and
    /// a goal range are chosen. Example: home 90 (yuksek) against away 60 (zayif) is zayifYuksek,
    /// giving weights 225 and 60 and a draw weight of 150 / 6 = 25. With homeFactor, the home
    /// weight becomes 247.
    /// </summary>
    private static void PlayMatch(DataMatch match, bool homeFactor, bool drawFactor)
    {
        int guc1 = match.team1.guc;
        int guc2 = match.team2.guc;

        Denklik denklik = GetDenklik(guc1, guc2);

        int scaledGuc1 = 0;
        int scaledGuc2 = 0;

        int scaledDrawGuc = 0;

        if (denklik == Denklik.denk)
        {
            scaledGuc1 = guc1;
            scaledGuc2 = guc2;
            scaledDrawGuc = (guc1 + guc2) / 4;
        }
        else if (denklik == Denklik.zayifOrta)
        {
            // Tiers differ here, so the two guc values differ and exactly one of these branches
            // scales the stronger side.
            if (guc1 > guc2)
            {
                scaledGuc1 = (int) (guc1 * 1.5f);
                scaledGuc2 = guc2;
            }
            else if (guc1 < guc2)
            {
                scaledGuc1 = guc1;
                scaledGuc2 = (int)(guc2 * 1.5f);
            }
            scaledDrawGuc = (guc1 + guc2) / 5;
        }
        else if (denklik == Denklik.zayifYuksek)
        {
            if (guc1 > guc2)
            {
                scaledGuc1 = (int)(guc1 * 2.5f);
                scaledGuc2 = guc2;
            }
            else if (guc1 < guc2)
            {
                scaledGuc1 = guc1;
                scaledGuc2 = (int)(guc2 * 2.5f);
            }
            scaledDrawGuc = (guc1 + guc2) / 6;
        }
        else if (denklik == Denklik.ortaYuksek)
        {
            if (guc1 > guc2)
            {
                scaledGuc1 = (int)(guc1 * 2.0f);
                scaledGuc2 = guc2;
            }
            else if (guc1 < guc2)
            {
                scaledGuc1 = guc1;
                scaledGuc2 = (int)(guc2 * 2.0f);
            }
            scaledDrawGuc = (guc1 + guc2) / 5;
        }

        int t1_skor = 0;
        int t2_skor = 0;

        //Guc denklik katsayisi
        Guc guc1Value = GetGuc(guc1);
        Guc guc2Value = GetGuc(guc2);

        List<int> scores = new List<int>();

        //home team advantage
        if (homeFactor)
        {
            // Applied after the tier scaling, so the bonus multiplies the already scaled home
            // weight.
            scaledGuc1 = (int)(scaledGuc1 * 1.1f);
        }
            
        //home team
        scores.Add(scaledGuc1);
        
        //away team
        scores.Add(scaledGuc2);
        
        //draw path
        if (drawFactor)
        {
            // Without drawFactor, the list holds only the two team weights.
            scores.Add(scaledDrawGuc);
        }
                
        //[0,1,2-draw]     
        int winnerId = Geom.SelectRandomRange(scores);

        //home win
        if (winnerId == 0)
        {
            // The home goals come from Geom.Randomize with rangeMin and rangeMax + 1. rangeMax
            // depends on the tier pairing: for example, 2 for a zayif side beating a yuksek one
            // and 5 for yuksek over zayif.
            int rangeMin = 1;
            int rangeMax = 1;

            if (guc1Value == guc2Value)
            {
                rangeMax = 3;
            }
            else if (guc1Value == Guc.zayif && guc2Value == Guc.yuksek)
            {
                rangeMax = 2;
            }
            else if (guc1Value == Guc.zayif && guc2Value == Guc.orta)
            {
                rangeMax = 3;
            }
            else if (guc1Value == Guc.orta && guc2Value == Guc.yuksek)
            {
                rangeMax = 3;
            }
            else if (guc1Value == Guc.orta && guc2Value == Guc.zayif)
            {
                rangeMax = 4;
            }
            else if (guc1Value == Guc.yuksek && guc2Value == Guc.zayif)
            {
                rangeMax = 5;
            }
            else if (guc1Value == Guc.yuksek && guc2Value == Guc.orta)
            {
                rangeMax = 3;
            }
                        
            t1_skor = Geom.Randomize(rangeMin, rangeMax + 1);

            // A winner with one goal keeps the loser at 0. Otherwise the loser's goals are drawn
            // with the winner's total as the upper argument.
            if (t1_skor > 1)
            {
                t2_skor = Geom.Randomize(0, t1_skor);
            }
        }
        //away win
        else if(winnerId == 1)
        {
            // Mirrors the home case from the away side with its own ranges. A zayif home side
            // losing to yuksek gives rangeMax 4, and yuksek at home losing to zayif gives 1.
            int rangeMin = 1;
            int rangeMax = 1;

            if (guc1Value == guc2Value)
            {
                rangeMax = 3;
            }
            else if (guc1Value == Guc.zayif && guc2Value == Guc.yuksek)
            {
                rangeMax = 4;
            }
            else if (guc1Value == Guc.zayif && guc2Value == Guc.orta)
            {
                rangeMax = 3;
            }
            else if (guc1Value == Guc.orta && guc2Value == Guc.yuksek)
            {
                rangeMax = 3;
            }
            else if (guc1Value == Guc.orta && guc2Value == Guc.zayif)
            {
                rangeMax = 2;
            }
            else if (guc1Value == Guc.yuksek && guc2Value == Guc.zayif)
            {
                rangeMax = 1;
            }
            else if (guc1Value == Guc.yuksek && guc2Value == Guc.orta)
            {
                rangeMax = 2;
            }

            t2_skor = Geom.Randomize(rangeMin, rangeMax + 1);

            if (t2_skor > 1)
            {
                t1_skor = Geom.Randomize(0, t2_skor);
            }
        }
        else //draw random
        {
            // Any index other than 0 or 1 is a draw, and both sides get the same randomized goal
            // count.
            t1_skor = Geom.Randomize(0, 4);
            t2_skor = t1_skor;
        }

        // durum 1 marks the match played, which GetTeamMatches with played, and so UpdateStats,
        // rely on.
        match.durum = 1;
        match.skor1 = t1_skor;
        match.skor2 = t2_skor;
    }
}
