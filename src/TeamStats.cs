// A team's figures in the current match
public class TeamStats
{
    public int score;

    // a shot on target (nothing in the game reads a count of them)
    public void AddSuccessfulShot(BasePlayer player)
    {
    }
}
