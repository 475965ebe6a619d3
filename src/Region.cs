using UnityEngine;

// a strip from start to stop, width metres wide
public struct Region
{
    public Vector2 start;
    public Vector2 stop;
    public float width;

    public Region(Vector2 Start, Vector2 Stop, float Width)
    {
        start = Start;
        stop = Stop;
        width = Width;
    }
}
