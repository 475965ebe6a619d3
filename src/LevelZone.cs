using UnityEngine;
using Bitverse.Unity.Gui;

// a band of the tactics board that gives a point its level
public class LevelZone
{
    public int level;
    BitSprite _sprite;

    public LevelZone(int Id, int Level, BitSprite sprite)
    {
        level = Level;
        _sprite = sprite;
    }

    public bool InZone(Vector2 v)
    {
        return _sprite.Position.Contains(v);
    }
}
