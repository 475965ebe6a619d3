using UnityEngine;
using Bitverse.Unity.Gui;

// a place a player may take on the tactics board (a "circle" of TacticsEditor)
public class TacticalPoint
{
    public int id;
    public int level;
    public MainPos mainPosition;
    public TacticPos position;
    public BitControl control;
    public TacticsEditorHandler handler;

    public TacticalPoint(BitControl Control)
    {
        control = Control;
    }

    public bool Visible
    {
        get { return control.Visible; }
        set { control.Visible = value; }
    }

    public Color Color
    {
        get { return control.Color; }
        set { control.SetColor(value); }
    }

    // centre on the board
    public Vector2 Coord
    {
        get { return control.Position.center; }
    }

    // centre on the screen
    public Vector2 RealCoord
    {
        get { return control.AbsolutePosition.center; }
    }

    // the player's place in the team's own frame (own goal at x -55, attacking +x)
    public void ApplyToTacticsData(PlayerTactics tactics)
    {
        tactics.mainPosition = mainPosition;
        tactics.position = position;
        tactics.coord = TacticsEditor.EditorToWorldPos(Coord);
        tactics.sysDuty = SysDutys.none;
        tactics.duty = Dutys.positioning;
    }
}
