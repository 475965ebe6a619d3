using UnityEngine;

// The team's directions on the pitch: front is towards the rival goal
public class TeamVectors
{
    public Vector2 front;
    public Vector2 back;
    public Vector2 left;

    public void Setup(float sign)
    {
        front = new Vector2(sign, 0f);
        back = -front;
        left = new Vector2(0f, sign);
    }
}
