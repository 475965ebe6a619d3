using UnityEngine;

// Looks for the team-mate to pass to: ahead, free of rivals, with an open lane
public class PassingCommands
{
    BasePlayer _own;

    public PassingCommands(BasePlayer player)
    {
        _own = player;
    }

    // pressed: any safe pass will do; else only one that gains ground
    public BasePlayer FindTarget(bool pressed, float maxDistance)
    {
        BaseTeam team = _own.team;
        Vector2 o = _own.position2d;
        float ox = team.zone.ToLocal(o).x;
        BasePlayer best = null;
        float bs = pressed ? -2f : 6f;
        foreach (BasePlayer m in team.friends)
        {
            if (m == _own || m.isGkPlayer) continue;
            float d = Vector2.Distance(o, m.position2d);
            if (d < 6f || d > maxDistance) continue;
            float free = 99f;
            foreach (BasePlayer r in team.rivals) free = Mathf.Min(free, r.Distance(m));
            if (free < 2f) continue;
            bool lane = !team.ScanRivals(new Region(o, m.position2d, 1.5f));
            if (!lane && d < 25f) continue;
            float s = (team.zone.ToLocal(m.position2d).x - ox) * 0.8f + Mathf.Min(free, 8f) - Mathf.Abs(d - 18f) * 0.15f + (lane ? 3f : -3f);
            if (s > bs)
            {
                bs = s;
                best = m;
            }
        }
        return best;
    }
}
