/*
 * Static hub for the tactics editor. Awake stores the instance, the GUI group and the area
 * origins. It builds twelve position zones, ten level zones and one TacticalPoint per control
 * named "circle". Each point takes the color and positions of the first zone containing it and the
 * level of the first level zone containing it. The other static methods query these lists for
 * nearest points, parallel points, counts and colors, and convert between world and editor
 * coordinates. Awake must run before any static method, and LoadPlayerHandlers also uses
 * handlerObject from the current instance.
 */
using System.Collections.Generic;
using Bitverse.Unity.Gui;
using UnityEngine;

public class TacticsEditor : MonoBehaviour
{

    /// <summary>
    /// Holds the most recent instance whose Awake ran; LoadPlayerHandlers instantiates its
    /// handlerObject.
    /// </summary>
    public static TacticsEditor current;
    
    public BitLabel testNumber; //For Debug

    public Object handlerObject;
    public static BitGroup control;
    public static BitGroup areaControl;
    public static List<TacticalZone> zones;
    public static List<TacticalPoint> points;
    public static List<LevelZone> levels;
    
    /// <summary>
    /// Conversions measure world positions from _areaWorldPos and place editor positions relative
    /// to _areaGUIPos, the area control's top-left corner.
    /// </summary>
    static Vector2 _areaWorldPos;
    static Vector2 _areaGUIPos;
    static List<TacticsEditorHandler> _handlers;

    private void Awake()
    {        
        current = this;
        control = GetComponent<BitGroup>();
        areaControl = Gui.GetControl(control, "area") as BitGroup;
        _areaWorldPos = new Vector2(50, 32.5f);
        _areaGUIPos = new Vector2(areaControl.Position.x, areaControl.Position.y);
        
        zones = new List<TacticalZone>();
        // Zone ids run from 0 to 11 in list order. Point tagging takes the first zone that
        // contains a point, so order matters where zones overlap.
        zones.Add(
            new TacticalZone(0, MainPos.G, TacticPos.GK, control.GetControlInChildren<BitSprite>("zone GK"))
        );
        zones.Add(
            new TacticalZone(1, MainPos.D, TacticPos.DC, control.GetControlInChildren<BitSprite>("zone DC"))
        );
        zones.Add(
            new TacticalZone(2, MainPos.D, TacticPos.DL, control.GetControlInChildren<BitSprite>("zone DL"))
        );
        zones.Add(
            new TacticalZone(3, MainPos.D, TacticPos.DR, control.GetControlInChildren<BitSprite>("zone DR"))
        );
        zones.Add(
            new TacticalZone(4, MainPos.M, TacticPos.MC, control.GetControlInChildren<BitSprite>("zone MC"))
        );
        zones.Add(
            new TacticalZone(5, MainPos.M, TacticPos.ML, control.GetControlInChildren<BitSprite>("zone ML"))
        );
        zones.Add(
            new TacticalZone(6, MainPos.M, TacticPos.MR, control.GetControlInChildren<BitSprite>("zone MR"))
        );
        zones.Add(
            new TacticalZone(7, MainPos.M, TacticPos.DMC, control.GetControlInChildren<BitSprite>("zone DMC"))
        );
        zones.Add(
            new TacticalZone(8, MainPos.M, TacticPos.AMC, control.GetControlInChildren<BitSprite>("zone AMC"))
        );
        zones.Add(
            new TacticalZone(9, MainPos.F, TacticPos.FC, control.GetControlInChildren<BitSprite>("zone FC"))
        );
        zones.Add(
            new TacticalZone(10, MainPos.F, TacticPos.FL, control.GetControlInChildren<BitSprite>("zone FL"))
        );
        zones.Add(
            new TacticalZone(11, MainPos.F, TacticPos.FR, control.GetControlInChildren<BitSprite>("zone FR"))
        );

        // Each LevelZone pairs an id with the level given to points inside it; D3 and D4 both give
        // level 3.
        levels = new List<LevelZone>();
        
        levels.Add(
            new LevelZone(0, 1, control.GetControlInChildren<BitSprite>("level D1"))
        );        
        levels.Add(
            new LevelZone(1, 2, control.GetControlInChildren<BitSprite>("level D2"))
        );
        levels.Add(
            new LevelZone(2, 3, control.GetControlInChildren<BitSprite>("level D3"))
        );
        levels.Add(
            new LevelZone(3, 3, control.GetControlInChildren<BitSprite>("level D4"))
        );
        levels.Add(
            new LevelZone(4, 1, control.GetControlInChildren<BitSprite>("level M1"))
        );        
        levels.Add(
            new LevelZone(5, 2, control.GetControlInChildren<BitSprite>("level M2"))
        );
        levels.Add(
            new LevelZone(6, 3, control.GetControlInChildren<BitSprite>("level M3"))
        );
        levels.Add(
            new LevelZone(7, 4, control.GetControlInChildren<BitSprite>("level M4"))
        );        
        levels.Add(
            new LevelZone(8, 1, control.GetControlInChildren<BitSprite>("level F1"))
        );
        levels.Add(
            new LevelZone(9, 2, control.GetControlInChildren<BitSprite>("level F2"))
        );

        points = new List<TacticalPoint>();
        List<BitControl> circles = new List<BitControl>();
        // Collects every descendant control. Inside the loop, the local name control hides the
        // static field.
        control.FindAllControls<BitControl>(circles);
        foreach (BitControl control in circles)
        {
            if (control.name == "circle")
            {
                TacticalPoint point = new TacticalPoint(control);
                // A point's id equals its index in points, so GetPoint(id) and points[id] agree.
                point.id = points.Count;
                point.Visible = false;                
                // Level 0 remains when no level zone contains the point.
                point.level = 0;     
                //to center
                point.control.Size = new Size(35, 35);
                // The zone and level tests below run after this resize and shift.
                point.control.Location = new Point(point.control.Position.x - 2, point.control.Position.y);
                points.Add(point);
                for (int i = 0; i < zones.Count; i++)
                {
                    if(zones[i].InZone(point.Coord))
                    {
                        point.Color = zones[i].Color;
                        point.mainPosition = zones[i].mainPosition;
                        point.position = zones[i].position;                        
                        break;
                    }
                }
                for (int i = 0; i < levels.Count; i++)
                {                    
                    if (levels[i].InZone(point.Coord))
                    {
                        point.level = levels[i].level;
                        break;
                    }
                }
            }
        }        
        this.testNumber.Visible = false;
    }
    
    /// <summary>
    /// Takımda aktif olan oyuncuları pozisyonlara yerleştirir
    /// </summary>
    /// <param name="players"></param>
    public static void LoadPlayerHandlers(List<Player> players)
    {
        //Tüm noktaların atamalını temizle
        foreach (TacticalPoint p in points) p.handler = null;
        //Listeyi temizle
        if (_handlers == null)
            _handlers = new List<TacticsEditorHandler>();
        // Exceptions from destroying old handlers are ignored, so the rest are still destroyed and
        // the list still gets cleared.
        foreach (TacticsEditorHandler handler in _handlers)
        {
            try
            {
                handler.Destroy();
            }
            catch { }
        }
        _handlers.Clear();
        foreach (Player p in players)
        {            
            // handlerObject must instantiate as a GameObject carrying a TacticsEditorHandler. Each
            // player gets a new hidden handler under the area, with a fresh ID.
            p.tacticsHandler = (Instantiate(current.handlerObject) as GameObject).GetComponent<TacticsEditorHandler>();
            p.tacticsHandler.control.ID = System.Guid.NewGuid();
            p.tacticsHandler.control.Parent = areaControl;
            p.tacticsHandler.Initialize(p);
            p.tacticsHandler.Visible = false;
            _handlers.Add(p.tacticsHandler);
        }
    }
    /// <summary>
    /// Editör koordinatlarını dünya koordinatlarına cevirir
    /// </summary>
    /// <param name="pos"></param>
    /// <returns></returns>
    public static Vector2 EditorToWorldPos(Vector2 pos)
    {
        // Editor y becomes world x and editor x becomes world y, both inverted and scaled by
        // 100/385 and 65/250. Editor (30, 15) gives (50, 32.5), and editor (280, 400) gives (-50,
        // -32.5).
        float x = _areaWorldPos.x - (pos.y - 15) * 100 / 385;
        float y = _areaWorldPos.y - (pos.x - 30) * 65 / 250;

        return new Vector2(x, y);
    }
    /// <summary>
    /// Dünya koordinatlarını editör koordinatlarına çevirir
    /// </summary>
    /// <param name="pos"></param>
    /// <returns></returns>
    public static Vector2 WorldToEditorPos(Vector2 pos)
    {
        //Merkezleri eşitle - kalan mesafeyi oranla
        float x = Geom.XDistance(_areaWorldPos, pos) * 385 / 100;
        float y = Geom.YDistance(_areaWorldPos, pos) * 250 / 65;
        // Axes swap back: the world x distance scaled by 385/100 becomes the editor y offset, and
        // the world y distance scaled by 250/65 becomes the editor x offset. The result is offset
        // from the area's top-left by 20 across and -10 down.
        return new Vector2(_areaGUIPos.x + y + 20, _areaGUIPos.y + x - 10);
    }

    public static void ShowPoints(bool value, TacticalPoint exempt = null)
    {
        foreach (TacticalPoint p in points)
        {
            // The exempt point keeps its current visibility; with no exempt point, all points
            // change.
            if (exempt != p)
                p.Visible = value;
        }
    }

    /// <summary>
    /// Verilen koordinata en yakın noktayı verir
    /// </summary>
    /// <param name="v"></param>
    /// <param name="exempt"></param>
    /// <returns></returns>
    public static TacticalPoint GetNearPoint(Vector2 v, TacticalPoint exempt = null)
    {
        int idx = 0;
        // When no point qualifies, idx stays 0 and points[0] is returned. The strict comparison
        // keeps the earliest point on ties.
        float minD = 99999;
        for (int i = 0; i < points.Count; i ++)
        {
            float t = Vector2.Distance(v, points[i].Coord);
            if (minD > t && exempt != points[i])
            {
                idx = i;
                minD = t;
            }
        }
        return points[idx];
    }

    /// <summary>
    /// Verilen koordinata oyuncu atamış en yakın noktayı ver
    /// </summary>
    /// <param name="v"></param>
    /// <param name="exempt"></param>
    /// <returns></returns>
    public static TacticalPoint GetNearActivePoint(Vector2 v, TacticalPoint exempt = null)
    {
        int idx = 0;
        float minD = 99999;
        for (int i = 0; i < points.Count; i++)
        {
            TacticalPoint p = points[i];
            // A point counts as active only when its handler is set and that handler refers back
            // to this point.
            if (exempt == p || p.handler == null || p.handler.point != p)
                continue;
            float t = Vector2.Distance(v, p.Coord);
            if (minD > t)
            {
                idx = i;
                minD = t;
            }
            
        }
        // When no active point is found, points[0] is returned.
        return points[idx];
    }
    /// <summary>
    /// Verilen Gerçek koordinata oyuncu atamış en yakın noktayı ver
    /// </summary>
    /// <param name="v"></param>
    /// <param name="exempt"></param>
    /// <returns></returns>
    public static TacticalPoint GetNearActivePointAsRealCoord(Vector2 v, TacticalPoint exempt = null)
    {
        int idx = 0;
        float minD = 99999;
        for (int i = 0; i < points.Count; i++)
        {
            TacticalPoint p = points[i];
            if (exempt == p || p.handler == null || p.handler.point != p)
                continue;
            // Distances are measured to each point's RealCoord converted to screen coordinates by
            // the stage, so v is in screen space.
            float t = Vector2.Distance(v, control.Stage.GetScreenCoord(p.RealCoord));
            if (minD > t)
            {
                idx = i;
                minD = t;
            }

        }
        return points[idx];
    }
    /// <summary>
    /// Verilen koordinata en yakın noktayı verir
    /// </summary>
    /// <param name="v"></param>
    /// <param name="exempt"></param>
    /// <returns></returns>
    public static TacticalPoint GetNearPointAsRealCoord(Vector2 v, TacticalPoint exempt = null)
    {
        int idx = 0;
        float minD = 99999;
        for (int i = 0; i < points.Count; i++)
        {
            // Unlike the active version, RealCoord is compared with v directly, with no screen
            // conversion.
            float t = Vector2.Distance(v, points[i].RealCoord);
            if (minD > t && exempt != points[i])
            {
                idx = i;
                minD = t;
            }
        }
        return points[idx];
    }
    
    public static TacticalPoint GetPoint(int id)
    {
        // Returns null when no point has this id.
        return points.Find((x) => x.id == id);
    }
    
    /// <summary>
    /// Verilenden bir parallel
    /// </summary>
    /// <param name="point"></param>
    /// <returns></returns>
    public static TacticalPoint GetParallelPoint(TacticalPoint point)
    {
        foreach (TacticalPoint item in points)
        {
            // Returns the first other point with the same main position whose Geom.XDistance is
            // under 5, or null when there is none.
            if (item != point && item.mainPosition == point.mainPosition && Geom.XDistance(item.Coord, point.Coord) < 5)
                return item;
        }        
        return null;
    }

    /// <summary>
    /// Verilen mevkideki aktif oyuncu sayısı
    /// </summary>
    /// <param name="pos"></param>
    /// <returns></returns>
    public static int GetPlayerCountAsPos(TacticPos pos, TacticsEditorHandler exempt = null)
    {
        int c = 0;
        foreach (TacticalPoint point in points)
        {
            // Counts occupied points of this position, skipping those held by the exempt handler.
            if (point.handler != exempt && point.handler != null && point.position == pos)
                c++;
        }
        return c;
    }
    

    public static Color GetPosColor(TacticPos position)
    {
        // Returns the first zone with this position, or black when none matches.
        foreach (TacticalZone z in zones)
        {
            if (z.position == position)
                return z.Color;
        }
        return Color.black;
    }

    public static Color GetPosColor(MainPos position)
    {
        // Takes the first zone in list order; MainPos.D returns the DC zone's color because DC
        // comes before DL and DR.
        foreach (TacticalZone z in zones)
        {
            if (z.mainPosition == position)
                return z.Color;
        }
        return Color.black;
    }
}
