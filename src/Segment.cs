/*
 * A plain value pair of two ground points marking the ends of a segment.
 */
using UnityEngine;

public struct Segment
{
    public Vector2 start;
    public Vector2 stop;

    public Segment(Vector2 Start, Vector2 Stop)
    {
        start = Start;
        stop = Stop;
    }
}
