using UnityEngine;

// A player's place in the formation (coord in the team's own frame: own goal at x=-55) and duties
public class PlayerTactics
{
    public MainPos mainPosition;
    public TacticPos position;
    public Vector2 coord;
    public SysDutys sysDuty;
    public Dutys duty;
}
