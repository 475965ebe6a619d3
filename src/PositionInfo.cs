using UnityEngine;

// Where a goal or a shot happened
public class PositionInfo
{
    public string info = string.Empty;
    public int minute;
    public Vector2 passPoint;
    public Vector2 shotPoint;
    public Vector2 targetPoint;
}
