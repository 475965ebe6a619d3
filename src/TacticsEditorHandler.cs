/*
 * Drives one player marker on the tactics board. Awake finds the child controls of the attached
 * BitGroup, Initialize fills them from a Player, and FocusPoint pins the marker to a
 * TacticalPoint, either snapping there or animating. While visible, pressing and releasing the
 * "select" child passes the handler itself to OnHandlerSelect and OnHandlerUnSelect. FocusPoint
 * writes the marker into its point's handler field, and label placement reads the handlers of
 * TacticsEditor.points so that the name labels of visible markers do not overlap.
 */
using System;
using UnityEngine;
using Bitverse.Unity.Gui;

public class TacticsEditorHandler : MonoBehaviour
{
    private BitGroup _control;
    private BitPicture _photo;
    private BitPicture _icon;
    private BitControl _number;
    private BitControl _name;
    private BitControl _color;
    private BitControl _state;

    private Player _player;
    private TacticalPoint _point;
    private Boolean _isLocked;

    public BitControl control { get { return _control; } }
    public BitControl icon { get { return _icon; } }
    public BitControl photo { get { return _photo; } }
    public BitControl label { get { return _name; } }
    public Player player { get { return _player; } }
    public TacticalPoint point { get { return _point; } }
    public Boolean isLocked { get { return _isLocked; } }

    public Texture iconYCard;
    public Texture iconRCard;
    public Texture iconDis;

    public OnHandlerSelect OnHandlerSelect;
    public OnHandlerSelect OnHandlerUnSelect;

    // Use this for initialization
    void Awake()
    {
        // The lookups depend on the child control names, and every later member uses these fields,
        // so Initialize and FocusPoint must not be called before Awake.
        _control = GetComponent<BitGroup>();
        _photo = _control.GetControlInChildren<BitPicture>("photo");
        _icon = _control.GetControlInChildren<BitPicture>("icon");
        _color = _control.GetControlInChildren<BitControl>("color");
        _number = _control.GetControlInChildren<BitLabel>("number");
        _name = _control.GetControlInChildren<BitControl>("name");
        _state = _control.GetControlInChildren<BitControl>("state");
        _control.ID = Guid.NewGuid();

        BitControl select = _control.GetControlInChildren<BitControl>("select");
        select.ID = Guid.NewGuid();
        // Selection follows press and release on the "select" child, not on the whole group.
        select.MouseDown += Handler_Down;
        select.MouseUp += Handler_Up;
    }

    /// <summary>
    /// Player must be non-null. The icon and the number start hidden, so only the photo and the
    /// upper-cased surname show.
    /// </summary>
    public void Initialize(Player Player)
    {
        _player = Player;
        _photo.Image = player.data.per.photo;
        _name.FindControl("text").Text = player.data.per.surname.ToUpper();
        _number.Text = player.data.per.number.ToString();
        _icon.Visible = false;
        _number.Visible = false;
	}

    public void Destroy()
    {
        // FocusPoint(null) hides the marker first, which drops it out of the other markers'
        // label-overlap checks before the GameObject is destroyed.
        FocusPoint(null);
        _player = null;
        Destroy(gameObject);
    }

    void Handler_Down(object sender, MouseEventArgs e)
    {
        // Nothing is raised while the marker is hidden, so a marker without a point cannot be
        // selected.
        if (Visible)
            if (OnHandlerSelect != null)
                OnHandlerSelect(this);
    }

    void Handler_Up(object sender, MouseEventArgs e)
    {
        if (Visible)
            if (OnHandlerUnSelect != null)
                OnHandlerUnSelect(this);
    }

    public void FocusPoint(TacticalPoint Point, bool moveEffect = false)
    {
        // With no previous point there is nothing to animate from, so the first placement always
        // snaps.
        if (_point == null) moveEffect = false;

        _point = Point;
        
        if (_point != null)
        {
            Visible = true;
            // Registering on the point is what lets CheckLabelOverlaps, running for other
            // handlers, find this one.
            _point.handler = this;

            if (!moveEffect)
            {
                Coord = _point.Coord;
                UpdateLabelPosition();
            }
            else
            {
                // The point's centre is turned into the control's top-left corner, the same maths
                // as the Coord setter. For example, a 40x30 control aimed at (100, 200) ends with
                // its corner at (80, 185).
                Vector2 point = _point.Coord;
                point.x -= control.Size.Width * 0.5f;
                point.y -= control.Size.Height * 0.5f;
                PlayMoveAnim(point);
            }
        }
        else
            Visible = false;

        // This runs in both branches, so a newly placed marker takes its point's colour unless it
        // is locked.
        UpdateColor();
    }

    public void PlayScaleAnim()
    {
        JQ.Scale(_control, 0.1f, 1.5f, 1.7f, (a) => { JQ.Scale(_control, 1f, 1.2f, null); });
    }

    public void PlayMoveAnim(Vector2 target)
    {
        // The lambda given here re-runs UpdateLabelPosition, because the snapping branch of
        // FocusPoint calls it directly and this branch does not.
        JQ.Move(_control, _control.Location.Position, target, 125f, (a) => { UpdateLabelPosition(); }, true);
    }

    public void UpdateLabelPosition()
    {
        try
        {
            // The label is tried at x 15, then 0, then 30, keeping the first position that clears
            // the other labels. If all three overlap it stays at 30. Any exception leaves the
            // label wherever the last assignment put it.
            _name.Location = new Bitverse.Unity.Gui.Point(15f, _name.Location.Y);

            if (CheckLabelOverlaps(_name.AbsolutePosition))
            {
                _name.Location = new Bitverse.Unity.Gui.Point(0f, _name.Location.Y);

                if (CheckLabelOverlaps(_name.AbsolutePosition))
                {
                    _name.Location = new Bitverse.Unity.Gui.Point(30f, _name.Location.Y);
                }
            }
        }
        catch { }
    }

    private bool CheckLabelOverlaps(Rect rect)
    {
        foreach (TacticalPoint point in TacticsEditor.points)
        {
            // Only other visible markers count, so hidden markers and this marker's own label
            // never block a position.
            if (point.handler != null && point.handler != this && point.handler.Visible)
            {
                if (point.handler.label.AbsolutePosition.Overlaps(rect))
                {
                    return true;
                }
            }
        }
        return false;
    }

    private void UpdateColor()
    {
        // Grey takes priority over the point's colour. If the marker is unlocked and has no point,
        // its current colour is left unchanged.
        if (_isLocked) 
            Color = new Color(0.5f, 0.5f, 0.5f, 1f);
        else if (_point != null) 
            Color = _point.Color;
    }

    public void Locked()
    {
        _isLocked = true;
        UpdateColor();
    }

    public void UnLocked()
    {
        _isLocked = false;
        UpdateColor();
    }

    public Boolean Visible
    {
        get
        {
            return _control.Visible;
        }
        set
        {
            _control.Visible = value;
        }
    }

    public Vector2 Coord
    {
        get
        {
            Vector2 temp;

            // This is the control's centre in its parent's coordinates. The setter is the inverse
            // and puts the top-left corner half a size away from the centre.
            temp.x = _control.Position.x + _control.Position.width / 2;
            temp.y = _control.Position.y + _control.Position.height / 2;

            return temp;
        }
        set
        {
            float x = value.x - _control.Position.width / 2;
            float y = value.y - _control.Position.height / 2;
            _control.Location = new Bitverse.Unity.Gui.Point(x, y);
        }
    }

    public Vector2 AbsCoord
    {
        get
        {
            Vector2 temp;

            temp.x = _control.AbsolutePosition.x + _control.Position.width / 2;
            temp.y = _control.AbsolutePosition.y + _control.Position.height / 2;

            return temp;
        }
        set
        {
            Rect rect = _control.AbsolutePosition;
            rect.x = value.x - _control.Position.width / 2;
            rect.y = value.y - _control.Position.height / 2;
            _control.AbsolutePosition = rect;
        }
    }

    public Texture stateIcon
    {
        get
        {
            return _state.Image;
        }
        set
        {
            _state.Image = value;
        }
    }

	public Color Color
    {
        get
        {
            return _color.Color;
        }
        set
        {
            // The body swatch and the icon share one colour, but the getter reads only the body
            // swatch.
            _color.SetColor(value);
            _icon.SetColor(value);
        }
    }

    public String Name
    {
        get
        {
            return _name.Text;
        }
        set
        {
            _name.Text = value;
        }
    }

    public String Number
    {
        get
        {
            return _number.Text;
        }
        set
        {
            _number.Text = value;
        }
    }

    public void SetColors(Color body, Color number, Color name)
    {
        _color.SetColor(body);
        _icon.SetColor(body);
        // The name control gets both SetColor and its Color property, while the number gets only
        // its Color property.
        _name.SetColor(name);
        
        _number.Color = number;
        _name.Color = name;
    }

    public Boolean IconHitTest(Vector2 v)
    {
        // v must be in the same space as control.Position. It is made local and tested against the
        // icon rect with strict bounds, so points on the edge miss. For example, with the control
        // at (50, 50) and an icon rect of 10..30 on both axes, (70, 70) hits and (60, 60) misses.
        float x = v.x - control.Position.x;
        float y = v.y - control.Position.y;

        Rect pos = _icon.Position;

        return (x > pos.xMin && y > pos.yMin && x < pos.xMax && y < pos.yMax);
    }

    public void ShowBar(Boolean value)
    {
        Gui.GetControl(_control, "bar").Visible = value;
    }

    public void ShowName(Boolean value)
    {
        _name.Visible = value;
    }

    public void UpdateBar(float value)
    {
        // The bar is 38 wide at full stamina and always 4 high. A value of 40 against a stamina of
        // 80 gives a width of 19, and a value above stamina makes the bar wider than 38.
        Gui.GetControl(_control, "value").Size = new Bitverse.Unity.Gui.Size((38f * value / player.data.phys.stamina), 4f);
    }
}
