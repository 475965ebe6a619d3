using UnityEngine;

// A pitch area: a polygon on the ground (x, z as Vector2), set by the scene
public class RealTimeZone : MonoBehaviour
{
    public Vector2[] Points;

    public bool InArea(Vector2 p)
    {
        bool inside = false;
        for (int i = 0, j = Points.Length - 1; i < Points.Length; j = i++)
        {
            Vector2 a = Points[i], b = Points[j];
            if ((a.y > p.y) != (b.y > p.y) && p.x < (b.x - a.x) * (p.y - a.y) / (b.y - a.y) + a.x)
                inside = !inside;
        }
        return inside;
    }
}
