/*
 * Tests whether a point lies in a strip around the segment from startPoint to targetPoint, whose
 * half-width changes along its length.
 */
using UnityEngine;

// a search area from start to targetPoint, widening from startWidth to endWidth (each side)
public class Radar
{
    public Vector2 targetPoint;
    Vector2 startPoint;
    float startWidth;
    float endWidth;

    public Radar(Vector2 start, Vector2 target, float StartWidth, float EndWidth)
    {
        startPoint = start;
        targetPoint = target;
        startWidth = StartWidth;
        endWidth = EndWidth;
    }

    public bool InArea(Vector2 p)
    {
        Vector2 d = targetPoint - startPoint;
        float len = d.magnitude;
        // When start and target coincide, the area becomes a circle of radius endWidth around the
        // start.
        if (len < 1e-4f) return Vector2.Distance(p, startPoint) <= endWidth;
        d /= len;
        Vector2 v = p - startPoint;
        // t is the point's projection along the segment as a fraction, 0 at start and 1 at target.
        // Points before the start or past the target are outside.
        float t = Vector2.Dot(v, d) / len;
        if (t < 0 || t > 1) return false;
        // The cross product gives the perpendicular distance, and the allowed width grows
        // linearly. With widths 1 and 3, the midpoint (t = 0.5) accepts distances up to 2.
        return Mathf.Abs(v.x * d.y - v.y * d.x) <= startWidth + (endWidth - startWidth) * t;
    }
}
