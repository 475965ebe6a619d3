/// <summary>
/// Keeps one static save record holding a score, a team id and a match for a club side and for a
/// national side, stored under the "game_fm" file id. Load must run before current is used. When
/// nothing loads, it starts a blank record with two new matches.
/// </summary>
[System.Serializable]
public class FMGameData 
{
    [System.NonSerialized]
    public const int version = 1;

    [System.NonSerialized]
    public static FMGameData current;

    public int      fileVersion;

    public int      club_score;
    public int      club_team_id;
    public DataMatch club_match;

    public int      nat_score;
    public int      nat_team_id;
    public DataMatch nat_match;

    public FMGameData()
    {
        
    }

    public static void Save()
    {
        // Nothing is written while current is still null.
        if (current != null)
        {
            current.fileVersion = GameData.version;
            DataFile.SaveClass("game_fm", current);
        }
    }

    public static void Load()
    {
        current = DataFile.LoadClass<FMGameData>("game_fm");
        if (current == null)
        {
            current = new FMGameData();
            current.club_match = new DataMatch();
            current.nat_match = new DataMatch();
        }
    }
}
