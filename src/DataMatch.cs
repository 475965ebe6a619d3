/// <summary>
/// A saved fixture with both team ids and the score; the team objects are not saved. Score gives
/// only the separator until the match is played.
/// </summary>
[System.Serializable]
public class DataMatch
{
    public int t1_id;
    public int t2_id;
    public int hafta;
    public int durum;   // 0 unplayed, 1 played
    public int skor1;
    public int skor2;
    public int grp_id;
    public Phase phase;

    [System.NonSerialized]
    public DataTeam team1;
    [System.NonSerialized]
    public DataTeam team2;

    public string Score(string sep)
    {
        return durum == 0 ? sep : skor1 + sep + skor2;
    }
}
