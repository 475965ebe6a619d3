using UnityEngine;

// The team's areas and spots; all given in the team's own frame (own goal at x=-55) and turned by its direction
public class TeamZones
{
    // an area of the scene seen from the team's side
    public class Area
    {
        TeamZones _zones;
        RealTimeZone _zone;

        public Area(TeamZones zones, RealTimeZone zone)
        {
            _zones = zones;
            _zone = zone;
        }

        public bool InArea(Vector2 p)
        {
            return _zone.InArea(_zones.ToLocal(p));
        }
    }

    BaseTeam _team;
    Vector2 _post1, _post2;
    Vector2 _penalty, _corner1, _corner2, _out1, _out2;

    public Area gameArea, penaltyArea, shotArea;

    public TeamZones(BaseTeam team)
    {
        _team = team;
    }

    float sign { get { return _team.sign; } }

    public Vector2 ToLocal(Vector2 p) { return p * sign; }
    public Vector2 ToWorld(Vector2 p) { return p * sign; }

    public void SetupAreas(RealTimeZone game, RealTimeZone goal, RealTimeZone penalty, RealTimeZone penaltyArc,
                           RealTimeZone shot, RealTimeZone target, RealTimeZone outZone)
    {
        gameArea = new Area(this, game);
        penaltyArea = new Area(this, penalty);
        shotArea = new Area(this, shot);
    }

    public void SetupGoal(Vector2 post1, Vector2 post2)
    {
        _post1 = post1;
        _post2 = post2;
    }

    public void SetupSpots(Vector2 centre, Vector2 penalty, Vector2 corner1, Vector2 corner2, Vector2 out1, Vector2 out2)
    {
        _penalty = penalty;
        _corner1 = corner1;
        _corner2 = corner2;
        _out1 = out1;
        _out2 = out2;
    }

    public Vector2 goalCentre { get { return ToWorld((_post1 + _post2) / 2f); } }
    public Vector2 penaltySpot { get { return ToWorld(_penalty); } }

    // the corner spot at this team's goal line on the side of p
    public Vector2 CornerSpot(Vector2 p)
    {
        Vector2 a = ToWorld(_corner1), b = ToWorld(_corner2);
        return Vector2.Distance(a, p) < Vector2.Distance(b, p) ? a : b;
    }

    // the goal-kick spot on the side of p
    public Vector2 OutSpot(Vector2 p)
    {
        Vector2 a = ToWorld(_out1), b = ToWorld(_out2);
        return Vector2.Distance(a, p) < Vector2.Distance(b, p) ? a : b;
    }
}
