/*
 * Shows a player's short name, score and a star bar at a tactical point, and can animate itself
 * onto that point. Initialize sets the position and the target. StartMoving jumps to the parent's
 * center, and Update then moves the marker each frame until it is within 10 units of the target.
 * The coord property refers to the control's center raised by half the height of the marker child.
 */
using UnityEngine;
using Bitverse.Unity.Gui;

public class PlayerScoreMarker : MonoBehaviour
{
    private BitControl _control;
    public BitControl control { get { return _control; } }

    private BitControl _marker;
    private BitControl _name;
    private BitControl _score;
    private BitControl _star;

    private bool _isMoving;
    private float _speed;
    private Vector2 _targetCoord;
    private Vector2 _startCoord;

    private void Awake()
    {
        _control = GetComponent<BitControl>();
        _marker = Gui.GetControl(_control, "marker");
        _name = Gui.GetControl(_control, "name");
        _score = Gui.GetControl(_control, "score");
        _star = Gui.GetControl(_control, "star");
    }

    public void Initialize(BasePlayer p, TacticalPoint Point, bool UsePositionColor)
    {
        coord = Point.Coord;
        _targetCoord = Point.Coord;
        _name.Text = p.data.per.shortName;
        _score.Text = p.stats.scoreAsText;
        // The star width is 25 per 10 score points; score 8 gives 20. Any width under 15, such as
        // the 10 from score 4, is raised to 15.
        _star.Size = new Size(25 * p.stats.score / 10, 25);
        if (_star.Size.Width < 15)
            _star.Size = new Size(15, 25);

        if (UsePositionColor)
            _marker.Color = Point.Color;
    }

    public void StartMoving(float speed)
    {
        _isMoving = true;
        _speed = speed;
        // Movement always starts at the parent's center and heads to the target stored by
        // Initialize, so Initialize must come first.
        _startCoord = _control.Parent.Position.center;
        coord = this._startCoord;
    }

    private void Update()
    {
        if (_isMoving)
        {
            // The step is direction times speed times frame time, so the speed is in units per
            // second.
            Vector2 dir = Geom.Normalize(_targetCoord - coord);
            coord += dir * Time.deltaTime * _speed;
            // The marker stops within 10 units of the target and then snaps onto it.
            _isMoving = Vector2.Distance(_targetCoord, coord) > 10;
            if (_isMoving == false)
                coord = _targetCoord;
        }
    }

    public bool visible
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

    public Vector2 coord
    {
        get
        {
            Vector2 v;
            v.x = _control.Position.x + _control.Position.width / 2;
            // With a 60-high control, a 20-high marker and a top of 100, coord y is 100 + 30 - 10
            // = 120. The setter reverses this exactly.
            v.y = _control.Position.y + _control.Position.height / 2 - _marker.Position.height / 2;
            return v;
        }
        set
        {
            float x = value.x - _control.Position.width / 2;
            float y = value.y - _control.Position.height / 2 + _marker.Position.height / 2;
            _control.Location = new Point(x, y);
        }
    }

    //Verilen nokta ikon içeriyor mu?
    public bool IconHitTest(Vector2 v)
    {
        // Uses the same relative test as the icon check, against the marker child's rectangle.
        float dX = v.x - control.Position.x;
        float dY = v.y - control.Position.y;
        Rect pos = _marker.Position;
        return dX > pos.xMin && dY > pos.yMin && dX < pos.xMax && dY < pos.yMax;
    }
}
