/*
 * Each frame, Loop advances the half's clock only during Continue and turns it into match minutes.
 * It ends the half or the match when the half's play time runs out, and while play continues it
 * runs the referee check and gives a loose ball to the nearest player who can reach it. Every
 * stoppage goes through Restart, which records the event, clears offside and assist tracking,
 * takes the ball from all players, places it, has both teams prepare and then changes state.
 * OnKick and OnTouch, called on ball contact, share the offside list taken at a kick, the last
 * kicker and whether that kick was a pass. The network pair copies state, clock and scores to and
 * from a StatePackage.
 */
using UnityEngine;
using System.Collections.Generic;

// The referee, the clock and the state machine of a match
public class GameSystem
{
    /// <summary>
    /// Goals run along x: past ±55 the ball is over a goal line.
    /// </summary>
    public const float goalLine = 55f;
    const float barHeight = 2.44f;
    /// <summary>
    /// Throw-ins are placed on y = ±32.2, on the side where the ball left.
    /// </summary>
    const float touchLine = 32.2f;

    RecorderManager _recorder;

    public GameFrameEvent OnFrame;
    public GameStateEvent OnStateChange;
    public EventTrigger OnAddNewEvent;

    public BaseBall ball;
    public BaseTeam team1;
    public BaseTeam team2;
    public GameState state;
    public EventInfo lastEvent;
    public int period;
    public int minute;
    public RealTimeZone gameArea;
    /// <summary>
    /// The two zones outside gameArea that CheckBall tests first; a ball in either one restarts as
    /// Tanc.
    /// </summary>
    RealTimeZone _tanc1, _tanc2;

    /// <summary>
    /// Seconds of play in the current period; it grows only during Continue, so stoppages freeze
    /// the clock.
    /// </summary>
    float _periodTime;
    float _stateTime;
    float _netTime;
    /// <summary>
    /// Team-mates of the last kicker who were in an offside position at the kick; cleared by any
    /// touch or restart.
    /// </summary>
    List<BasePlayer> _offside = new List<BasePlayer>();
    Vector2 _offsideLine;
    int _offsideFrame;
    float _offsideTime;
    BasePlayer _lastKicker;
    bool _lastKickPass;
    BasePlayer _assist;
    Vector2 _passPoint;
    bool _penaltyShot;

    public GameSystem(GameController controller)
    {
        _recorder = new RecorderManager();
        lastEvent = new EventInfo();
    }

    public RecorderManager recorder { get { return _recorder; } }
    public bool isGameContinue { get { return state == GameState.Continue; } }
    public float stateTime { get { return _stateTime; } }

    // seconds of play in a half
    public float halfLength { get { return Settings.current.gameTime * 30f; } }

    public IEnumerable<BasePlayer> players
    {
        get
        {
            foreach (BasePlayer p in team1.friends) yield return p;
            foreach (BasePlayer p in team2.friends) yield return p;
        }
    }

    public void SetupAreas(RealTimeZone game, RealTimeZone tanc1, RealTimeZone tanc2)
    {
        gameArea = game;
        _tanc1 = tanc1;
        _tanc2 = tanc2;
    }

    #region Clock
    float footballSeconds
    {
        // Each period's play is scaled to 2700 football seconds (45 minutes) on top of the earlier
        // periods. Halfway through period 2 gives 2700 + 1350 = 4050 s, shown as "67:30".
        get { return (period < 2 ? 0f : period == 2 ? 2700f : 5400f) + _periodTime / halfLength * 2700f; }
    }

    public string GetTime()
    {
        int s = (int)footballSeconds;
        return (s / 60) + ":" + (s % 60).ToString("00");
    }

    public void Loop()
    {
        // Period 0 means no period has been defined yet, so nothing runs.
        if (period == 0) return;
        if (state == GameState.HalfTime || state == GameState.FullTime || state == GameState.ExtraTime) return;
        if (state == GameState.Continue) _periodTime += Time.deltaTime;
        // Minutes start at 1 (0–59 s is minute 1) and are capped at 45 and 90, so time past the
        // end of a half still shows 45 or 90.
        minute = Mathf.Min((int)(footballSeconds / 60f) + 1, period == 1 ? 45 : period == 2 ? 90 : int.MaxValue);
        // A half ends only in periods 1 and 2, and not during Goal or Penalty, so those finish
        // first; later periods never end here.
        if (period < 3 && _periodTime >= halfLength && state != GameState.Goal && state != GameState.Penalty)
        {
            if (period == 1) MakeHalfTime();
            else MakeFullTime();
            return;
        }
        if (state == GameState.Continue)
        {
            CheckBall();
            // State is checked again because CheckBall may have just started a restart.
            if (state == GameState.Continue && ball.isUnowned) TryControl();
        }
        else if (state == GameState.Goal && Time.time > _netTime)
        {
            // the ball rests in the net
            ball.mRigidbody.velocity *= 0.5f;
        }
        if (OnFrame != null) OnFrame();
    }
    #endregion

    #region States
    /// <summary>
    /// Stamps the time the state began, which stateTime exposes, and notifies listeners.
    /// </summary>
    public void SetState(GameState s)
    {
        state = s;
        _stateTime = Time.time;
        if (OnStateChange != null) OnStateChange(s);
    }

    /// <summary>
    /// Clears every player's waiting flag and duty before play resumes.
    /// </summary>
    public void GameContinue()
    {
        foreach (BasePlayer p in players)
        {
            p.cmd.waitingUserKey = false;
            p.tactic.sysDuty = SysDutys.none;
        }
        SetState(GameState.Continue);
    }

    /// <summary>
    /// Team 1 plays left in period 1 and right in period 2, always opposite team 2. Team 1 kicks
    /// off period 1 and team 2 period 2, and from period 2 on any open MacSonu is closed.
    /// </summary>
    public void DefinePeriod(int p)
    {
        period = p;
        _periodTime = 0f;
        GD d1 = p == 2 ? GD.right : GD.left;
        team1.SetDirection(d1);
        team2.SetDirection(d1 == GD.left ? GD.right : GD.left);
        if (p > 1 && MacSonu.current != null) MacSonu.current.Close();

        BaseTeam kicker = p == 2 ? team2 : team1;
        EventInfo e = NewEvent(GameState.Centre);
        e.userTeam = kicker;
        lastEvent = e;
        SetState(GameState.Centre);
        kicker.dm.MakeCentre(true, true);
        kicker.rivalTeam.dm.MakeCentre(false, true);
    }

    /// <summary>
    /// Sets state directly instead of through SetState, so no state event fires here. MakeHalfTime
    /// and MakeFullTime fire it afterwards, after OnAddNewEvent.
    /// </summary>
    public void DoPeriodEnd(GameState s)
    {
        EventInfo e = NewEvent(s);
        e.userTeam = team1;
        lastEvent = e;
        state = s;
        _stateTime = Time.time;
        ball.Stop();
        foreach (BasePlayer p in players)
        {
            p.DropBall(Vector2.zero);
            p.Stand();
        }
        if (OnAddNewEvent != null) OnAddNewEvent(e);
    }

    public void MakeHalfTime()
    {
        DoPeriodEnd(GameState.HalfTime);
        if (OnStateChange != null) OnStateChange(GameState.HalfTime);
    }

    public void MakeFullTime()
    {
        DoPeriodEnd(GameState.FullTime);
        if (OnStateChange != null) OnStateChange(GameState.FullTime);
    }

    /// <summary>
    /// Records the state being left (olddState), the current minute, real time, game time and the
    /// recorder's frame.
    /// </summary>
    EventInfo NewEvent(GameState s)
    {
        EventInfo e = new EventInfo();
        e.state = s;
        e.olddState = state;
        e.minute = minute;
        e.realTime = Time.realtimeSinceStartup;
        e.eventTime = Time.time;
        e.eventFrame = _recorder.frame;
        return e;
    }
    #endregion

    #region Referee
    void CheckBall()
    {
        // CheckBall does nothing while the ball is in gameArea. In a Tanc zone, play restarts with
        // the rival of the last toucher, with x clamped to ±53.
        Vector2 b = ball.position2d;
        if (gameArea.InArea(b)) return;
        BasePlayer last = ball.shotInf.lastTouch;
        if (_tanc1.InArea(b) || _tanc2.InArea(b))
        {
            EventInfo e = NewEvent(GameState.Tanc);
            e.usePoint = new Vector2(Mathf.Clamp(b.x, -53f, 53f), Mathf.Sign(b.y) * touchLine);
            e.userTeam = last.rivalTeam;
            e.actionOwner = last;
            Restart(e);
            return;
        }
        // over a goal line: the team defending that goal
        BaseTeam def = team1.zone.goalCentre.x * b.x > 0 ? team1 : team2;
        // A goal needs |y| < 3.8, the ball below the 2.44 bar and |x| past the goal line.
        if (Mathf.Abs(b.y) < 3.8f && ball.height < barHeight && Mathf.Abs(b.x) > goalLine)
        {
            Goal(def);
            return;
        }
        // Last touched by the defenders means a corner for their rivals; otherwise the defenders
        // restart with an Out.
        EventInfo o = NewEvent(last.team == def ? GameState.Corner : GameState.Out);
        o.usePoint = o.state == GameState.Corner ? def.zone.CornerSpot(b) : def.zone.OutSpot(b);
        o.userTeam = o.state == GameState.Corner ? def.rivalTeam : def;
        o.actionOwner = last;
        Restart(o);
    }

    /// <summary>
    /// The scoring team's score always rises. The scorer gets a goal, and the assist is credited,
    /// only when the last toucher is on the scoring team, so an own goal credits nobody.
    /// </summary>
    void Goal(BaseTeam conceding)
    {
        BaseTeam scoring = conceding.rivalTeam;
        BasePlayer scorer = ball.shotInf.lastTouch;
        scoring.stats.score++;
        EventInfo e = NewEvent(GameState.Goal);
        e.userTeam = conceding;
        e.actionOwner = scorer;
        e.goalDistance = Vector2.Distance(ball.shotInf.shotStart, conceding.zone.goalCentre);
        if (scorer.team == scoring)
        {
            PositionInfo pi = new PositionInfo();
            // "P" marks a goal from a penalty kick; positions are stored in the scoring team's
            // local zone coordinates.
            pi.info = _penaltyShot ? "P" : string.Empty;
            pi.minute = minute;
            pi.shotPoint = scoring.zone.ToLocal(ball.shotInf.shotStart);
            pi.targetPoint = scoring.zone.ToLocal(ball.position2d);
            // Without an assist the pass point is the shot's start point.
            pi.passPoint = scoring.zone.ToLocal(_assist != null ? _passPoint : ball.shotInf.shotStart);
            scorer.stats.goal++;
            scorer.stats.goals.Add(pi);
            // The assist counts only for a team-mate of the scorer who is not the scorer himself.
            if (_assist != null && _assist.team == scoring && _assist != scorer)
            {
                _assist.stats.assist++;
                e.affected = _assist;
            }
        }
        // The ball is slowed at once, and 0.3 s later Loop starts halving its speed every frame.
        ball.mRigidbody.velocity *= 0.2f;
        _netTime = Time.time + 0.3f;
        foreach (BasePlayer p in players) p.Stand();
        lastEvent = e;
        if (OnAddNewEvent != null) OnAddNewEvent(e);
        // Listeners get the goal event before the state change.
        SetState(GameState.Goal);
    }

    public bool CheckFoulEvent(BasePlayer fouler, BasePlayer fouled, bool force)
    {
        if (state != GameState.Continue) return false;
        // Unless forced, a foul is called with chance 0.015 + aggressive × 0.001: aggressive 10
        // gives 2.5%.
        if (!force && Random.value > 0.015f + fouler.data.mental.aggressive * 0.001f) return false;

        CardState card = CardState.none;
        float r = Random.value;
        // r < 0.03 is a red (3%) and r < 0.2 a yellow (17%); a second yellow becomes yellowToRed.
        // A goalkeeper keeps only a plain yellow, and any other card for him becomes none.
        if (r < 0.03f) card = CardState.red;
        else if (r < 0.2f) card = fouler.stats.card == CardState.yellow ? CardState.yellowToRed : CardState.yellow;
        if (fouler.isGkPlayer && card != CardState.yellow) card = CardState.none;
        // Stored only when a card is given, so an earlier yellow is not wiped by a foul without a
        // card.
        if (card != CardState.none) fouler.stats.card = card;

        Vector2 at = fouled.position2d;
        // A penalty when the fouled player stands in the fouler's penalty area; otherwise a free
        // kick where the foul happened, kept inside the pitch.
        bool penalty = fouler.zone.penaltyArea.InArea(at);
        EventInfo e = NewEvent(penalty ? GameState.Penalty : GameState.Freekick);
        e.usePoint = penalty ? fouler.zone.penaltySpot : Inside(at);
        e.userTeam = fouled.team;
        e.actionOwner = fouler;
        e.affected = fouled;
        e.cardState = card;
        fouled.PlayPhysical(Game.is2D ? Anim.d2_dusme : Anim.dusme, 1.2f, Vector2.zero, 0f);
        // Both red cards remove the fouler from his team before the restart.
        if (card == CardState.red || card == CardState.yellowToRed) fouler.team.ExcludePlayer(fouler);
        Restart(e);
        return true;
    }

    void Offside(BasePlayer p)
    {
        EventInfo e = NewEvent(GameState.Offside);
        // The event carries the line, frame and time of the kick, not of the touch.
        e.usePoint = Inside(p.position2d);
        e.userTeam = p.rivalTeam;
        e.affected = p;
        e.actionOwner = _lastKicker;
        e.linePoint = _offsideLine;
        e.eventFrame = _offsideFrame;
        e.eventTime = _offsideTime;
        Restart(e);
    }

    static Vector2 Inside(Vector2 p)
    {
        // Clamps to x within ±53 and y within ±31 so restarts stay inside the pitch.
        return new Vector2(Mathf.Clamp(p.x, -53f, 53f), Mathf.Clamp(p.y, -31f, 31f));
    }

    // a stoppage: the ball goes to the restart point, the teams take their places
    void Restart(EventInfo e)
    {
        // Order matters: tracking is cleared and the ball freed before it is placed, both teams
        // prepare, listeners hear the event, and only then does the state change.
        lastEvent = e;
        _assist = null;
        _offside.Clear();
        foreach (BasePlayer p in players)
        {
            p.DropBall(Vector2.zero);
            p.cmd.waitingUserKey = false;
            p.tactic.sysDuty = SysDutys.none;
        }
        PlaceBall(e.usePoint);
        e.userTeam.dm.PrepareRestart(e, true);
        e.userTeam.rivalTeam.dm.PrepareRestart(e, false);
        if (OnAddNewEvent != null) OnAddNewEvent(e);
        SetState(e.state);
    }

    public void PlaceBall(Vector2 p)
    {
        ball.Stop();
        ball.mRigidbody.velocity = Vector3.zero;
        // The ball is made kinematic at its minimum height, so physics leaves it still until it is
        // kicked.
        ball.mRigidbody.isKinematic = true;
        ball.position = new Vector3(p.x, ball.minHeight, p.y);
        ball.shotInf.shotType = ShotType.none;
        ball.shotInf.targetPlayer = null;
    }
    #endregion

    #region Ball contact
    // the nearest player who can reach the loose ball takes it
    void TryControl()
    {
        // Players with noTouchUntil still in the future are skipped. A keeper in his own penalty
        // area reaches 1.3 m, or 2.2 m while jumping, up to 2.7 m high; anyone else reaches 0.85 m
        // up to 1.9 m. A player in a physical animation is skipped unless he is a jumping keeper.
        // Starting from 99, the nearest player in reach wins.
        Vector2 b = ball.position2d;
        float h = ball.height;
        BasePlayer best = null;
        float bd = 99f;
        foreach (BasePlayer p in players)
        {
            if (p.noTouchUntil > Time.time) continue;
            bool gk = p.isGkPlayer && p.zone.penaltyArea.InArea(b);
            if (p.IsPhysicalAnimPlaying() && !(gk && p.team.gkc.isJumping)) continue;
            float reach = gk ? (p.team.gkc.isJumping ? 2.2f : 1.3f) : 0.85f;
            float d = p.Distance(b);
            if (d < reach && h < (gk ? 2.7f : 1.9f) && d < bd)
            {
                best = p;
                bd = d;
            }
        }
        if (best != null) best.cmd.TouchBall();
    }

    // where the loose ball will be after t seconds (rolling friction as the ball's body has it)
    public Vector2 BallPointAt(float t)
    {
        // Speed follows dv/dt = −0.3·v − 0.4, which gives the stop time and distance below. At 10
        // m/s the ball stops after ln(11.333 / 1.333) / 0.3 ≈ 7.1 s, having rolled about 23.8 m. A
        // ball slower than 0.1 m/s, or one that is owned, stays where it is.
        Vector3 v = ball.mRigidbody.velocity;
        Vector2 v2 = new Vector2(v.x, v.z);
        float s = v2.magnitude;
        if (s < 0.1f || !ball.isUnowned) return ball.position2d;
        float stop = Mathf.Log((s + 1.333f) / 1.333f) / 0.3f;
        if (t > stop) t = stop;
        float x = (s + 1.333f) * (1f - Mathf.Exp(-0.3f * t)) / 0.3f - 1.333f * t;
        return ball.position2d + v2 / s * x;
    }

    // a kick: offside positions of the kicker's team-mates are taken now
    public void OnKick(BasePlayer p)
    {
        // No offside is taken on Tanc, Out or Corner kicks. Otherwise a team-mate is caught when,
        // in the kicker's zone coordinates, his x is above 0, more than 0.3 past the offside line
        // and past the ball.
        _offside.Clear();
        _penaltyShot = state == GameState.Penalty;
        bool noOffside = state == GameState.Tanc || state == GameState.Out || state == GameState.Corner;
        if (!noOffside)
        {
            float line = p.pm.OffsideLine();
            float bx = p.zone.ToLocal(ball.position2d).x;
            foreach (BasePlayer m in p.team.friends)
            {
                float x = p.zone.ToLocal(m.position2d).x;
                if (m != p && x > 0f && x > line + 0.3f && x > bx) _offside.Add(m);
            }
            // The line is stored in world coordinates with its frame and time, for the Offside
            // event.
            _offsideLine = p.zone.ToWorld(new Vector2(line, 0f));
            _offsideFrame = _recorder.frame;
            _offsideTime = Time.time;
        }
        _lastKicker = p;
        _lastKickPass = ball.isPassShot;
        // A pass kick stores the kicker's position as the pass point for the next goal record.
        if (_lastKickPass) _passPoint = p.position2d;
        ball.shotInf.lastTouch = p;
        // A kick taken during a set piece restarts play.
        if (state != GameState.Continue) GameContinue();
    }

    // a player touches the ball (takes it, blocks it, saves it)
    public void OnTouch(BasePlayer p)
    {
        // Offside is called only during Continue and only for a player listed at the last kick.
        if (state == GameState.Continue && _offside.Contains(p))
        {
            Offside(p);
            return;
        }
        _offside.Clear();
        // A pass received by a team-mate makes the passer the assist candidate; a touch by an
        // opponent clears him. Clearing the pass flag afterwards means only the first touch after
        // a pass counts.
        if (_lastKicker != null && _lastKickPass && _lastKicker.team == p.team && _lastKicker != p) _assist = _lastKicker;
        else if (_assist != null && _assist.team != p.team) _assist = null;
        _lastKickPass = false;
        _penaltyShot = false;
        ball.shotInf.lastTouch = p;
        ball.shotInf.targetPlayer = null;
    }
    #endregion

    #region Network
    /// <summary>
    /// A snapshot of state, period, minute, period clock, both scores and the replay flag.
    /// </summary>
    public StatePackage GetNetworkData()
    {
        StatePackage p = new StatePackage();
        p.state = state;
        p.period = period;
        p.minute = minute;
        p.time = _periodTime;
        p.score1 = team1.stats.score;
        p.score2 = team2.stats.score;
        p.isReplay = _recorder.isReplay;
        return p;
    }

    /// <summary>
    /// Writes the values straight into the fields, bypassing SetState, so no OnStateChange fires
    /// and stateTime is left as it was.
    /// </summary>
    public void NetworkUpdate(StatePackage p)
    {
        state = p.state;
        period = p.period;
        minute = p.minute;
        _periodTime = p.time;
        team1.stats.score = p.score1;
        team2.stats.score = p.score2;
    }
    #endregion
}
