// A team's figures in the current match
public class TeamStats
{
    public int score;
    public int shots;
    public int successfulShots;

    public void AddSuccessfulShot(BasePlayer player)
    {
        successfulShots++;
    }
}
