using System.Collections.Generic;

// a row of a standings table
public class DataMatchStats
{
    public int takim_id;
    public DataTeam team;
    public int num;
    public PtsUp up;
    public int o, g, b, m, a, y, av, p; // played, won, drawn, lost, for, against, difference, points

    public void Load(List<DataMatch> matches)
    {
        // av and p are overwritten below, so only the counters need zeroing.
        o = g = b = m = a = y = 0;
        foreach (DataMatch match in matches)
        {
            if (match.durum != 1) continue;
            // Any match where the team isn't t1 is read as its away match, so the list must hold
            // only this team's matches.
            bool home = match.t1_id == takim_id;
            int goalsFor = home ? match.skor1 : match.skor2;
            int goalsAgainst = home ? match.skor2 : match.skor1;
            o++;
            a += goalsFor;
            y += goalsAgainst;
            if (goalsFor > goalsAgainst) g++;
            else if (goalsFor == goalsAgainst) b++;
            else m++;
        }
        av = a - y;
        // 5 wins and 2 draws give 17 points.
        p = g * 3 + b;
    }

    // earlier in the table first: points, then goal difference, then goals for
    public int CompareTo(DataMatchStats other)
    {
        // Returns a negative value when this row ranks higher, and 0 when all three are equal.
        if (p != other.p) return other.p.CompareTo(p);
        if (av != other.av) return other.av.CompareTo(av);
        return other.a.CompareTo(a);
    }
}
