using UnityEngine;
using Bitverse.Unity.Gui;

// the area of the tactics board that gives a point its position
public class TacticalZone
{
    public MainPos mainPosition;
    public TacticPos position;
    BitSprite _sprite;

    public TacticalZone(int Id, MainPos MainPosition, TacticPos Position, BitSprite sprite)
    {
        mainPosition = MainPosition;
        position = Position;
        _sprite = sprite;
    }

    public Color Color
    {
        get { return _sprite.Color; }
    }

    public bool InZone(Vector2 v)
    {
        return _sprite.Position.Contains(v);
    }
}
