/*
 * Static helpers over UnityEngine.Random and 2D/3D vector math that share no state. The 2D plane
 * maps a Vector2 (x, y) to world (x, z), so V3ToV2 and V2ToV3 undo each other apart from the
 * height. Weighted picking, clamping, rotation and two intersection tests each stand alone.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// Geometry and random helpers shared by menus and match
public static class Geom
{
    /// <summary>
    /// Unity's integer Random.Range leaves out max, so Randomize(1, 4) gives 1, 2 or 3.
    /// </summary>
    public static int Randomize(int min, int max)
    {
        return Random.Range(min, max);
    }

    public static bool RandomResult0()
    {
        // Range(0, 2) yields 0 or 1, so this is true half the time.
        return Random.Range(0, 2) == 0;
    }

    public static object SelectRandomObject(IList list)
    {
        // A null or empty list gives null instead of throwing, so callers must check the result.
        if (list == null || list.Count == 0) return null;
        return list[Random.Range(0, list.Count)];
    }

    // index chosen with a chance in proportion to its weight
    public static int SelectRandomRange(List<int> weights)
    {
        int sum = 0;
        // Negative weights count as zero, both in the sum and in the walk below.
        foreach (int w in weights) sum += Mathf.Max(w, 0);
        // When every weight is zero or negative, the pick falls back to a uniform index.
        if (sum == 0) return Random.Range(0, weights.Count);
        // Example: for weights [2, 0, 3] the sum is 5 and r is 0..4. An r of 0 or 1 goes negative
        // at i = 0. An r of 2..4 passes the zero weight unchanged and goes negative at i = 2, so
        // index 2 comes up 3 times in 5.
        int r = Random.Range(0, sum);
        for (int i = 0; i < weights.Count; i++)
        {
            r -= Mathf.Max(weights[i], 0);
            if (r < 0) return i;
        }
        return weights.Count - 1;
    }

    public static float ApplyLimit(float value, float min, float max)
    {
        return value < min ? min : (value > max ? max : value);
    }

    public static Vector2 V3ToV2(Vector3 v)
    {
        // Drops the height: world z becomes the 2D y.
        return new Vector2(v.x, v.z);
    }

    public static Vector3 V2ToV3(this Vector2 v, float y = 0f)
    {
        return new Vector3(v.x, y, v.y);
    }

    public static float VectorLength(Vector3 v)
    {
        return v.magnitude;
    }

    public static Vector2 Normalize(Vector2 v)
    {
        float m = v.magnitude;
        // Vectors shorter than 1e-5 give zero instead of dividing by a tiny length, so MovePoint
        // with from == to returns from.
        return m > 1e-5f ? v / m : Vector2.zero;
    }

    public static float XDistance(Vector2 a, Vector2 b)
    {
        return Mathf.Abs(a.x - b.x);
    }

    public static float YDistance(Vector2 a, Vector2 b)
    {
        return Mathf.Abs(a.y - b.y);
    }

    // angle in degrees (0..180) between two directions
    public static float DirectionsAngle(Vector2 a, Vector2 b)
    {
        // Unsigned: it does not tell which side b lies on.
        return Vector2.Angle(a, b);
    }

    // the point at distance d from 'from' towards 'to'
    public static Vector2 MovePoint(Vector2 from, Vector2 to, float d)
    {
        // Nothing stops the result going past 'to' when d is larger than their distance, and a
        // negative d moves away from it.
        return from + Normalize(to - from) * d;
    }

    // point turned about centre by angle degrees (counter-clockwise)
    public static Vector2 RotatePoint(Vector2 point, Vector2 centre, float angle)
    {
        // Applies the 2D rotation matrix to the offset from centre; e.g. point (1, 0) about (0, 0)
        // by 90 gives (0, 1).
        float r = angle * Mathf.Deg2Rad, c = Mathf.Cos(r), s = Mathf.Sin(r);
        Vector2 v = point - centre;
        return centre + new Vector2(v.x * c - v.y * s, v.x * s + v.y * c);
    }

    public static bool RayCastPlaneIntersect(Vector3 origin, Vector3 dir, Vector3 planePoint, Vector3 normal, out Vector3 point)
    {
        point = Vector3.zero;
        float d = Vector3.Dot(normal, dir);
        // A dot product near zero means the ray runs parallel to the plane, so there is no hit.
        if (Mathf.Abs(d) < 1e-6f) return false;
        // t solves Dot(origin + dir * t - planePoint, normal) = 0 and is measured in lengths of
        // dir, so dir need not be normalised.
        float t = Vector3.Dot(planePoint - origin, normal) / d;
        // A plane behind the origin gives false, and point stays zero.
        if (t < 0) return false;
        point = origin + dir * t;
        return true;
    }

    // where segment a crosses segment b; asLine: a is taken as an endless line
    public static bool SegmentSegmentClosest(Segment a, Segment b, bool asLine, out Vector2 point)
    {
        point = Vector2.zero;
        Vector2 r = a.stop - a.start, s = b.stop - b.start;
        // The 2D cross product of the two directions is zero for parallel or collinear segments,
        // and these are reported as no crossing even when they overlap.
        float den = r.x * s.y - r.y * s.x;
        if (Mathf.Abs(den) < 1e-6f) return false;
        Vector2 q = b.start - a.start;
        // t is the fraction along a and u the fraction along b. E.g. a from (0,0) to (2,0) and b
        // from (1,-1) to (1,1) give r=(2,0), s=(0,2), den=4 and q=(1,-1). Then t = 2/4 = 0.5 and u
        // = 2/4 = 0.5, so the point is (1,0).
        float t = (q.x * s.y - q.y * s.x) / den;
        float u = (q.x * r.y - q.y * r.x) / den;
        // b is always bounded to its segment; a is bounded only when asLine is false.
        if (u < 0 || u > 1 || (!asLine && (t < 0 || t > 1))) return false;
        point = a.start + r * t;
        return true;
    }
}
