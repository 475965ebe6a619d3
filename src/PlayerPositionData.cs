using UnityEngine;

// Where a player (or the ball, for the team's attackPD) stands: depth level (0 at the rival goal line) and wing level (0 middle .. 3 touch line)
public class PlayerPositionData
{
    public int wingLevel;
    public int areaLevel;
    public Vector2 target;

    public PlayerPositionData(BasePlayer player)
    {
    }
}
