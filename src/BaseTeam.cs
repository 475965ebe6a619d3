/*
 * Holds one side of a match: its players, references to the ball and the rival team, and the zone,
 * position, duty and keeper managers built in the constructor. DefineBall must precede AddPlayer,
 * because each added player copies the team's ball. DefineRivalTeam must precede any read of
 * rivals or rivalZone. While play continues, Loop runs the duty manager and each player's command
 * loop; during a stoppage it runs the restart loop instead, and MotorLoop calls each player's own
 * Loop. The input helpers decide whether a human drives this side and read its keys.
 */
using UnityEngine;
using System.Collections.Generic;

// A side in the match: its players, zones, directions, duties and AI
public class BaseTeam
{
    public int id;
    public DataTeam data;
    public TeamStats stats = new TeamStats();
    public GameSystem system;
    public BaseBall ball;
    public BaseTeam rivalTeam;
    public List<BasePlayer> friends = new List<BasePlayer>();
    /// <summary>
    /// playedPlayers keeps everyone ever added, while ExcludePlayer removes a player only from
    /// friends.
    /// </summary>
    public List<BasePlayer> playedPlayers = new List<BasePlayer>();
    public BasePlayer goalkeeper;
    public GoalkeeperController gkc;
    public DataTactics tactics;
    public TeamZones zone;
    public TeamVectors vector = new TeamVectors();
    public PositionManager pm;
    public DutyManager dm;
    public bool useAnalysisLoop;

    // +1: own goal at x=-55 (GD.left), -1: own goal at x=+55
    public float sign = 1f;
    // metres the formation moves up; decision pace (smaller is faster); the computer's level
    public float mentality;
    public float tempo = 1f;
    public float skill = 1f;
    float _lastInput;

    public BaseTeam(DataTeam team, GameSystem sys, int teamId)
    {
        data = team;
        system = sys;
        id = teamId;
        zone = new TeamZones(this);
        pm = new PositionManager(this);
        dm = new DutyManager(this);
        gkc = new GoalkeeperController(this);
        // Uses the user's tactics for the user's team and the rival's otherwise; if the chosen
        // tactics are null, it falls back to default tactics.
        tactics = (User.team != null && team.id == User.team.id ? User.tactics : Rival.tactics) ?? new DataTactics();
        mentality = tactics.mentality;
        // A tempo of 0 gives 1, and each step takes off 0.06: tempo 5 gives 0.7.
        tempo = 1f - tactics.tempo * 0.06f;
    }

    public TeamZones rivalZone { get { return rivalTeam.zone; } }
    public List<BasePlayer> rivals { get { return rivalTeam.friends; } }
    public bool isBallOwnerOur { get { return ball.owner != null && ball.owner.team == this; } }
    public bool isBallOwnerRival { get { return ball.owner != null && ball.owner.team == rivalTeam; } }
    public bool isGameContinue { get { return system.isGameContinue; } }
    public GameState gameState { get { return system.state; } }

    public void DefineRivalTeam(BaseTeam team) { rivalTeam = team; }
    public void DefineBall(BaseBall b) { ball = b; }

    public void AddPlayer(BasePlayer player)
    {
        player.DefineTeam(this);
        player.ball = ball;
        friends.Add(player);
        playedPlayers.Add(player);
        system.recorder.AddRecorder(player.rec);
        // The player is also registered with the match recorder; if several are keepers, the last
        // one added becomes goalkeeper.
        if (player.isGkPlayer) goalkeeper = player;
    }

    // a player sent off: out of play, beside the pitch
    public void ExcludePlayer(BasePlayer player)
    {
        // Drops the ball first, so a sent-off owner does not keep it, then places him at y=-36,
        // beyond the touch line at -32.5, with his x unchanged.
        player.DropBall(Vector2.zero);
        friends.Remove(player);
        player.Place(new Vector2(player.position2d.x, -36f));
        if (dm.press.activePlayer == player) dm.press.activePlayer = null;
    }

    // the keeper is the one on the keeper's point
    public void BuildPlayerGroups()
    {
        // The last keeper in the list wins; if there is none, goalkeeper keeps its old value.
        foreach (BasePlayer p in friends)
            if (p.isGkPlayer) goalkeeper = p;
    }

    // each player's helper: the team-mate nearest to his place in the formation
    public void DefineHelperPlayers()
    {
        foreach (BasePlayer p in friends)
        {
            // Goalkeepers are never chosen, and a mate 99 or more from the formation point never
            // wins; a player with no candidate keeps his earlier helperPlayer.
            float bd = 99f;
            foreach (BasePlayer m in friends)
            {
                float d = Vector2.Distance(p.tactic.coord, m.tactic.coord);
                if (m != p && !m.isGkPlayer && d < bd)
                {
                    bd = d;
                    p.helperPlayer = m;
                }
            }
        }
    }

    public void SetDirection(GD dir)
    {
        // Any value other than GD.right counts as left, with sign +1.
        sign = dir == GD.right ? -1f : 1f;
        vector.Setup(sign);
    }

    #region User input
    // the user drives this side (the keyboard for the user's team, the network input for the rival on a server)
    public bool IsUserControlled()
    {
        // && binds tighter than ||: user control must be on, and the side is either my team or, in
        // server mode, the rival team.
        return Settings.isUserControl && (this == Game.myTeam || Game.IsServerMode() && this == Game.rivalTeam);
    }

    public Vector2 UserDirection()
    {
        if (!IsUserControlled()) return Vector2.zero;
        // My team reads UIController; the rival on a server reads UIController2.
        return this == Game.myTeam ? UIController.current.direction : UIController2.current.direction;
    }

    // the press key (press) or the tackle key held
    public bool UserKey(bool press)
    {
        if (!IsUserControlled()) return false;
        if (this == Game.myTeam) return press ? UIController.current.isPressKeyPress : UIController.current.isDashKeyPress;
        return press ? UIController2.current.isPressKeyPress : UIController2.current.isDashKeyPress;
    }

    // no key or direction for 2 s: the computer plays for the user's ball owner
    public bool IsUserIdle()
    {
        if (!IsUserControlled()) return true;
        // On the second controller only direction and the active key count; its sprint, press and
        // dash keys do not keep the side active.
        bool input = this == Game.myTeam
            ? UIController.current.direction != Vector2.zero || UIController.current.activeKey != JKey.none || UIController.current.isSprintKeyPress
              || UIController.current.isPressKeyPress || UIController.current.isDashKeyPress
            : UIController2.current.direction != Vector2.zero || UIController2.current.activeKey != JKey.none;
        if (input) _lastInput = Time.time;
        // A side that is not user-controlled always counts as idle. Otherwise input at t=10 keeps
        // it active until t=12.
        return Time.time > _lastInput + 2f;
    }
    #endregion

    #region Loops
    public void Loop(float dt)
    {
        // States not listed here run neither loop.
        GameState s = system.state;
        if (s == GameState.Continue)
        {
            dm.Loop();
            // Iterates a copy so friends may change meanwhile; once play stops, the remaining
            // players skip their command loops.
            foreach (BasePlayer p in friends.ToArray())
                if (system.isGameContinue) p.cmd.Loop(dt);
        }
        else if (s == GameState.Centre || s == GameState.Tanc || s == GameState.Out || s == GameState.Corner ||
                 s == GameState.Freekick || s == GameState.Penalty || s == GameState.Offside)
            dm.RestartLoop();
    }

    public void MotorLoop()
    {
        foreach (BasePlayer p in friends) p.Loop();
    }

    public void StopPlayerAnim()
    {
        foreach (BasePlayer p in friends) p.StopAnim();
    }
    #endregion

    #region Geometry
    // team-mates by distance to a point
    public List<BasePlayer> ArrangePlayers(Vector2 point, BasePlayer exempt)
    {
        List<BasePlayer> list = new List<BasePlayer>(friends);
        // The exempt player is removed only if someone else remains, so a team with players never
        // gets an empty list.
        if (exempt != null && list.Count > 1) list.Remove(exempt);
        // Nearest first; List.Sort is not stable, so equal distances may come in any order.
        list.Sort((a, b) => a.Distance(point).CompareTo(b.Distance(point)));
        return list;
    }

    // a rival in the strip
    public bool ScanRivals(Region r)
    {
        foreach (BasePlayer p in rivals)
            if (SegmentDistance(p.position2d, r.start, r.stop) < r.width) return true;
        return false;
    }

    public bool ScanRivals(Vector2 point, float radius)
    {
        foreach (BasePlayer p in rivals)
            if (p.Distance(point) < radius) return true;
        return false;
    }

    static float SegmentDistance(Vector2 p, Vector2 a, Vector2 b)
    {
        Vector2 ab = b - a;
        // Projects p onto the segment and clamps to its ends; a segment of near-zero length uses
        // a. Example: a=(0,0), b=(10,0), p=(4,3) gives t=0.4, point (4,0), distance 3.
        float t = ab.sqrMagnitude < 1e-6f ? 0f : Mathf.Clamp01(Vector2.Dot(p - a, ab) / ab.sqrMagnitude);
        return Vector2.Distance(p, a + ab * t);
    }
    #endregion
}
