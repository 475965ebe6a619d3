/*
 * Static shared state: decimal separator characters, tactic point and zone lists, and a pool of
 * LineRenderers that draw closed outlines on the ground plane. lines must be assigned before
 * DrawLines, ClearLines or LinesVisible are used, since each of them indexes or loops over it.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public static class Global
{
    //----------------------------------------------------------------
    public static char decSeparator;
    public static char oldDecSeparator;
    //----------------------------------------------------------------
    public static List<TacticalPoint> points;
    public static List<LevelZone> levels;

    public static  List<TacticalZone> zones   = null;
	
    //-----------------------------------------------------------------
    public static LineRenderer[] lines;
    public static Transform testPoint;
    //-----------------------------------------------------------------
    private static bool _LinesVisible;
    //-----------------------------------------------------------------
    public static void Initialize()
    {       
        // The invariant culture's separator is '.', so this sets decSeparator to '.' and
        // oldDecSeparator to ','.
        decSeparator = CultureInfo.InvariantCulture.NumberFormat.NumberDecimalSeparator[0];

        if( decSeparator == '.')
        {
            oldDecSeparator = ',';
        }
        else
        {
            oldDecSeparator = '.';
        }
    }

    /// <summary>
    /// Maps each 2D point (x, y) to (x, 0, y) and repeats the first point at the end to close the
    /// loop, so a square's 4 corners use 5 vertices. The array needs at least one point, because
    /// the closing vertex reads points[0].
    /// </summary>
    public static void DrawLines(Vector2[] points, int lineId)
    {
        LineRenderer line;
        line = lines[lineId];        
        line.SetVertexCount(points.Length+1);

        for (int j = 0; j < points.Length; j++)
        {
            line.SetPosition(j, new Vector3(points[j].x, 0, points[j].y));
        }
        line.SetPosition(points.Length , new Vector3(points[0].x, 0, points[0].y));
    }

    public static void ClearLines()
    {
        foreach (var line in lines) 
            line.SetVertexCount(0);
    }

    public static bool LinesVisible
    {
        set {
            _LinesVisible = value;
            foreach (var line in lines)
                line.enabled = value;
        }

        get {
            return _LinesVisible;
        }
    }
	
	
}
