using UnityEngine;
using System.Collections.Generic;

// Formation positioning: each player's target place from his tactical point, the ball, the team's direction and who has the ball
public class PositionManager
{
    static readonly int[] wingLevels = { 2, 3, 0, 1, 1, 2, 3 };

    BaseTeam _team;
    List<RealTimeZone> _areas = new List<RealTimeZone>();
    List<RealTimeZone> _wings = new List<RealTimeZone>();
    public PlayerPositionData attackPD;

    public PositionManager(BaseTeam team)
    {
        _team = team;
        attackPD = new PlayerPositionData(null);
    }

    // "level 0" (at the rival goal line) .. "level 7" (at the own goal line), in the team's own frame
    public void AddArea(RealTimeZone zone) { _areas.Add(zone); }

    // left in, left out, middle, middle left, middle right, right in, right out
    public void AddWing(RealTimeZone zone) { _wings.Add(zone); }

    public void Loop()
    {
        foreach (BasePlayer p in _team.friends) SetLevels(p.pd, p.position2d);
        if (_team.system.isGameContinue) ComputeTargets(_team.ball.position2d, _team.isBallOwnerOur);
    }

    void SetLevels(PlayerPositionData pd, Vector2 p)
    {
        Vector2 l = _team.zone.ToLocal(p);
        pd.areaLevel = l.x > 0f ? 0 : 7;
        for (int i = 0; i < _areas.Count; i++)
            if (_areas[i].InArea(l)) { pd.areaLevel = i; break; }
        pd.wingLevel = 3;
        for (int i = 0; i < _wings.Count; i++)
            if (_wings[i].InArea(l)) { pd.wingLevel = wingLevels[i]; break; }
    }

    // the rivals' second-last player (own frame x): the offside line (-99 with fewer than two rivals)
    public float OffsideLine()
    {
        float line = -99f, last = -99f;
        foreach (BasePlayer r in _team.rivals)
        {
            float x = _team.zone.ToLocal(r.position2d).x;
            if (x > last) { line = last; last = x; }
            else if (x > line) line = x;
        }
        return line;
    }

    // every player's place with the ball at ballPoint
    public void ComputeTargets(Vector2 ballPoint, bool attack)
    {
        Vector2 b = _team.zone.ToLocal(ballPoint);
        float line = attack ? Mathf.Max(OffsideLine(), 0f) - 0.2f : 99f;
        foreach (BasePlayer p in _team.friends)
        {
            if (p.isGkPlayer)
            {
                p.pd.target = _team.zone.ToWorld(new Vector2(-52.5f, Mathf.Clamp(b.y * 0.1f, -3f, 3f)));
                continue;
            }
            Vector2 c = p.tactic.coord;
            float x = attack ? c.x * 0.5f + b.x * 0.5f + 8f + _team.mentality : c.x * 0.45f + b.x * 0.45f - 4f + _team.mentality;
            if (!attack) x = Mathf.Min(x, b.x + 10f);
            x = Mathf.Clamp(Mathf.Min(x, line), -47f, 47f);
            float y = Mathf.Clamp(c.y * 1.15f + b.y * 0.25f, -30f, 30f);
            Vector2 t = _team.zone.ToWorld(new Vector2(x, y));
            // with the ball: stand in the space between the rivals
            if (attack)
                foreach (BasePlayer r in _team.rivals)
                {
                    Vector2 d = t - r.position2d;
                    if (d.magnitude < 4f) t.y = Mathf.Clamp(r.position2d.y + (d.y >= 0f ? 4f : -4f), -30f, 30f);
                }
            p.pd.target = t;
        }
    }
}
