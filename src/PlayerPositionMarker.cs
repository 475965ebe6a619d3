/*
 * A marker on the tactics editor for one goal or shot event. Awake finds the _icon, _name and
 * _minutes children. Initialize fills their text, picks the icon by type and converts the event's
 * world points to editor coordinates through TacticsEditor.WorldToEditorPos. The coord property
 * works with the control's center instead of its top-left corner, and IconHitTest checks a point
 * against the icon.
 */
using UnityEngine;
using Bitverse.Unity.Gui;

public class PlayerPositionMarker : MonoBehaviour
{        
    private BitControl _control;
    public BitControl control { get { return _control; } }

    private BitControl _icon;
    private BitControl _name;
    public BitControl playerName { get { return _name; } }

    private BitControl _minutes;
    public BitControl minutes { get { return _minutes; } }
    
    private PositionType _positionType;
    public PositionType positionType { get { return _positionType; } }

    public Texture iconGoal;
    public Texture iconShot;

    //Geçiş noktası
    public Vector2 passPoint;
    //Gol atmaya çalışçak nokta
    public Vector2 targetPoint;

    private void Awake()
    {
        _control = GetComponent<BitControl>();
        _icon = Gui.GetControl(_control, "_icon");        
        _name = Gui.GetControl(_control, "_name");
        _minutes = Gui.GetControl(_control, "_minutes");        
    }

    public void Initialize(string PlayerName, PositionInfo e, PositionType type)
    {
        _positionType = type;
        _name.Text = PlayerName;
        // The minute is followed by " '"; minute 23 shows as "23 '".
        _minutes.Text = e.minute + " '";
        _icon.Image = type == PositionType.goal ? iconGoal : iconShot;
        passPoint = TacticsEditor.WorldToEditorPos(e.passPoint);
        // The shot point is set through the coord setter, so the marker's center lands on it.
        coord = TacticsEditor.WorldToEditorPos(e.shotPoint);
        targetPoint = TacticsEditor.WorldToEditorPos(e.targetPoint);
    }

    public bool visible
    {
        get {
            return _control.Visible;
        }
        set {
            _control.Visible = value;
        }
    }

    public Vector2 coord
    {
        get
        {
            Vector2 v;
            v.x = _control.Position.x + _control.Position.width / 2;
            v.y = _control.Position.y + _control.Position.height / 2;
            return v;
        }
        set
        {
            // Turns a center into a top-left location; a 40 by 20 control centered at (100, 50) is
            // placed at (80, 40).
            float x = value.x - _control.Position.width / 2;
            float y = value.y - _control.Position.height / 2;
            _control.Location = new Point(x, y);                        
        }
    }

    public bool IconHitTest(Vector2 v)
    {
        // Makes v relative to the marker's top-left so it can be compared with the icon's
        // rectangle. Points exactly on the edge do not count as hits, because the comparisons are
        // strict.
        float dX = v.x - control.Position.x;
        float dY = v.y - control.Position.y;
        Rect pos = _icon.Position;
        return dX > pos.xMin && dY > pos.yMin && dX < pos.xMax && dY < pos.yMax;
    }
}
