/*
 * Decides what one player does each team loop. Off the ball, the tactic duty picks pressing,
 * covering, chasing the ball or holding position, and the goalkeeper hands over to the goalkeeper
 * controller. With the ball, AttackLoop chooses between a shot, a pass, a cross and a dribble.
 * Every kick goes through DoBallShot, which stores target, speed, angle and type in bc and calls
 * own.StartShot; OnBallShot later reads those fields back and launches the ball, so bc must stay
 * unchanged between the two calls. TouchBall handles a loose ball reaching him, and TakeRestart
 * and StartRunAndShot handle set pieces.
 */
using UnityEngine;

// A player's actions: the AI's decisions by duty and the commands that user input calls
public class PlayerCommands : BasePlayerCommands
{
    /// <summary>
    /// Cleared whenever a kick starts or a restart click is handled.
    /// </summary>
    public bool waitingUserKey;
    /// <summary>
    /// Earliest time of the next tackle; Tackle moves it 0.9 s ahead before the roll, so failed
    /// tries wait too.
    /// </summary>
    float _tackleTime;
    /// <summary>
    /// Heading of the last dribble decision, kept so the run goes on between analysis ticks.
    /// </summary>
    Vector2 _dribbleDir;

    public PlayerCommands(BasePlayer player) : base(player)
    {
    }

    /// <summary>
    /// Kick types that get a fallback receiver in DoBallShot; goalShot and randomShot are not among
    /// them.
    /// </summary>
    static bool IsPass(ShotType t)
    {
        return t == ShotType.normalPass || t == ShotType.throughPass || t == ShotType.wallPass || t == ShotType.targetPass || t == ShotType.shotPass;
    }

    #region AI loop
    // every team loop while the ball is in play
    public void Loop(float dt)
    {
        // No decisions while a physical animation plays.
        if (own.IsPhysicalAnimPlaying()) return;
        // The AI drives the ball owner only when the user is idle; otherwise nothing here runs for
        // him.
        if (ball.owner == own && !ball.isUnowned)
        {
            if (team.IsUserIdle()) AttackLoop(dt);
            return;
        }
        switch (tactic.duty)
        {
            case Dutys.makePress: PressLoop(); break;
            case Dutys.makePress2: Cover(); break;
            case Dutys.goBall:
            case Dutys.goPass: GoBall(); break;
            default:
                if (own.isGkPlayer) team.gkc.Loop();
                else Positioning();
                break;
        }
    }

    void Positioning()
    {
        float d = own.Distance(pd.target);
        // Speed follows the distance left: 10 m away runs at 0.9 of pSpeed, 5 m at 0.65 and 2 m at
        // 0.4.
        own.UpdateTargets(pd.target, own.pSpeed * (d > 8f ? 0.9f : d > 3f ? 0.65f : 0.4f));
        own.LookAtPoint(ball.position2d);
    }

    // the point where the player meets the rolling ball
    public Vector2 Intercept(out float time)
    {
        // Steps through 0.1 s slices up to 3 s and takes the first predicted ball point he can
        // reach, reach being 85% of pSpeed times the time plus 0.6 m; with pSpeed 7 at 1 s that is
        // 6.55 m.
        for (time = 0.1f; time < 3f; time += 0.1f)
        {
            Vector2 b = system.BallPointAt(time);
            if (own.Distance(b) <= own.pSpeed * time * 0.85f + 0.6f) return b;
        }
        // No meeting point within the window: he heads for the ball's 3-second position.
        return system.BallPointAt(3f);
    }

    void GoBall()
    {
        float t;
        own.UpdateTargets(Intercept(out t), own.pSpeed);
        own.LookAtPoint(ball.position2d);
    }

    // the presser runs at the ball owner and tackles; the user's presser moves by the arrows,
    // runs at the owner with the press key and tackles with the tackle key
    void PressLoop()
    {
        BasePlayer r = ball.owner;
        // He is the user's presser only as the press's active player while the user is not idle.
        bool user = own == dm.press.activePlayer && !team.IsUserIdle();
        Vector2 dir = team.UserDirection();
        // Arrows move the user's presser 5 m in their direction unless the press key is held;
        // otherwise he runs to a point 0.7 m goal-side of the owner.
        if (user && dir != Vector2.zero && !team.UserKey(true))
            own.UpdateTargets(own.position2d + dir * 5f, own.pSpeed);
        else
            own.UpdateTargets(r.position2d + (zone.goalCentre - r.position2d).normalized * 0.7f, own.pSpeed);
        own.LookAtPoint(r.position2d);
        // The user tackles with the key inside 2 m; the AI tackles on its own inside 1.3 m.
        bool tackle = user ? team.UserKey(false) && own.Distance(r) < 2f : own.Distance(r) < 1.3f;
        if (tackle && Time.time > _tackleTime && !r.isBallHandHold && !r.IsPhysicalAnimPlaying())
        {
            if (user) own.PlayAnim(Game.is2D ? Anim.d2_kayma : Anim.kayma, 1f);
            Tackle(r);
        }
    }

    void Tackle(BasePlayer r)
    {
        _tackleTime = Time.time + 0.9f;
        // Example: ballSteal 12 against dribbling 8 gives 0.2 + 0.12 = 0.32, inside the 0.1 to
        // 0.45 clamp, then scaled by team.skill.
        float p = Mathf.Clamp(0.2f + (data.tech.ballSteal - r.data.tech.dribbling) * 0.03f, 0.1f, 0.45f) * team.skill;
        if (Random.value < p)
        {
            // The beaten owner cannot touch the ball for 0.8 s.
            r.noTouchUntil = Time.time + 0.8f;
            own.stats.tackles++;
            // 60% of won tackles take the ball outright; the rest knock it loose.
            if (Random.value < 0.6f)
            {
                r.DropBall(Vector2.zero);
                own.TakeBall(false);
                return;
            }
            // the ball is poked away
            r.DropBall(RandomDir() * Random.Range(4f, 9f));
            // Keeps the tackler off the loose ball for 0.3 s.
            own.noTouchUntil = Time.time + 0.3f;
            system.OnTouch(own);
        }
        else if (!system.CheckFoulEvent(own, r, false))
        {
            own.noTouchUntil = Time.time + 0.5f;
        }
    }

    // the second defender stands between the ball and the goal
    void Cover()
    {
        // Stands 7 m from the ball towards his own goal, at 80% speed.
        own.UpdateTargets(ball.position2d + (zone.goalCentre - ball.position2d).normalized * 7f, own.pSpeed * 0.8f);
        own.LookAtPoint(ball.position2d);
    }
    #endregion

    #region With the ball
    void AttackLoop(float dt)
    {
        // No decision during a touch or a kick already under way.
        if (own.isBallControlAndMoving || own.isBallShooting || own.isHandShooting) return;
        if (own.isBallHandHold)
        {
            own.Stand();
            // The goalkeeper holds the ball for 1.5 s after controlTime before distributing.
            if (Time.time > bc.controlTime + 1.5f) Distribute();
            return;
        }
        own.dribblingTime += dt;
        // Between analysis ticks, paced by team.tempo, he keeps running along _dribbleDir.
        if (!own.analysis.IsTime(team.tempo))
        {
            own.UpdateTargets(Inside(own.position2d + _dribbleDir * 5f), own.pSpeed * 0.9f);
            return;
        }

        float gd = own.rivalGoalDistance;
        Vector2 local = rivalZone.ToLocal(own.position2d);
        BasePlayer near = NearestRival();
        float nd = near != null ? own.Distance(near) : 99f;

        // Pressed means a rival within 2 m, or within 3.5 m in front of him.
        bool pressed = nd < 2f || RivalAhead(3.5f);
        if (gd < 35f && Mathf.Abs(local.y) < 20f)
        {
            // Shot chance by goal distance, only inside 35 m and within 20 m of the goal's axis:
            // at 14 m it is 0.6, or 0.8 when pressed.
            float chance = gd < 11f ? 0.9f : gd < 16f ? 0.6f : gd < 24f ? 0.4f : 0.2f;
            if (pressed) chance += 0.2f;
            if (Random.value < chance)
            {
                MakeGoalShot(CalcGoalShotPoint(false), false, false);
                return;
            }
        }
        // Within 40 m of goal, half the pressed cases ignore the pressure, leaving the cross and
        // the dribble open.
        if (pressed && gd < 40f && Random.value < 0.5f) pressed = false;
        // && binds tighter than ||: he passes when pressed, or after 1.5 s of dribbling with a 30%
        // chance per tick.
        if (pressed || own.dribblingTime > 1.5f && Random.value < 0.3f)
        {
            BasePlayer t = passingCmd.FindTarget(pressed, 40f);
            if (t != null)
            {
                PassTo(t);
                return;
            }
        }
        // With areaLevel below 1 and wingLevel above 1 he crosses to near the penalty spot.
        if (own.pd.areaLevel < 1 && own.pd.wingLevel > 1)
        {
            RandomAirPassing(rivalZone.penaltySpot + RandomDir() * Random.Range(0f, 4f), 1, 3, true);
            return;
        }
        Dribble(near, nd);
    }

    void Dribble(BasePlayer near, float nd)
    {
        // Straight at goal inside 35 m, else along the team's forward vector.
        Vector2 dir = own.rivalGoalDistance < 35f ? (rivalZone.goalCentre - own.position2d).normalized : vector.front;
        // A rival within 5 m and ahead (dot above 0.3) makes him veer away: with dir (1,0) and the
        // rival along (0.6,0.8), side flips to (0,-1) and dir becomes (1,-1.2) normalised, about
        // (0.64,-0.77).
        if (near != null && nd < 5f)
        {
            Vector2 toR = (near.position2d - own.position2d).normalized;
            if (Vector2.Dot(toR, dir) > 0.3f)
            {
                Vector2 side = new Vector2(-dir.y, dir.x);
                if (Vector2.Dot(side, toR) > 0f) side = -side;
                dir = (dir + side * 1.2f).normalized;
            }
        }
        Vector2 t = Inside(own.position2d + dir * 5f);
        // Stores the heading after clamping, for the ticks in between.
        _dribbleDir = (t - own.position2d).normalized;
        own.UpdateTargets(t, own.pSpeed * 0.9f);
    }

    static Vector2 Inside(Vector2 p)
    {
        // Clamps a target to x within ±52 and y within ±30.
        return new Vector2(Mathf.Clamp(p.x, -52f, 52f), Mathf.Clamp(p.y, -30f, 30f));
    }

    // a rival in front of him, on his way to the goal
    bool RivalAhead(float range)
    {
        Vector2 dir = own.rivalGoalDistance < 35f ? (rivalZone.goalCentre - own.position2d).normalized : vector.front;
        foreach (BasePlayer r in rivals)
        {
            Vector2 d = r.position2d - own.position2d;
            // Counts a rival inside the range and within about 53° of the heading (dot above 0.6).
            if (d.magnitude < range && Vector2.Dot(d.normalized, dir) > 0.6f) return true;
        }
        return false;
    }

    BasePlayer NearestRival()
    {
        BasePlayer best = null;
        // Rivals 99 m or more away are never picked; with none it returns null.
        float bd = 99f;
        foreach (BasePlayer r in rivals)
        {
            float d = own.Distance(r);
            if (d < bd) { bd = d; best = r; }
        }
        return best;
    }

    // to his feet, ahead of him when he runs, or into the space behind the defence
    void PassTo(BasePlayer t)
    {
        Vector2 point = t.position2d;
        ShotType type = ShotType.normalPass;
        Vector2 space = Inside(t.position2d + vector.front * 10f);
        // Into the space 10 m ahead of the receiver when he is over 5 m further up, the space has
        // no rival within 4 m and it lies in the rival gameArea.
        if (zone.ToLocal(t.position2d).x > zone.ToLocal(own.position2d).x + 5f && !team.ScanRivals(space, 4f) && rivalZone.gameArea.InArea(space))
        {
            point = space;
            type = ShotType.throughPass;
        }
        else if (t.speed > 2f)
        {
            // A running receiver is led along his run by 0.8 of his speed, at most 4 m; at speed 3
            // that is 2.4 m.
            point += (t.target - t.position2d).normalized * Mathf.Min(t.speed * 0.8f, 4f);
            type = ShotType.throughPass;
        }
        // A through pass under 25 m with a rival in a 1.5 m lane goes back to his feet.
        if (type == ShotType.throughPass && own.Distance(point) < 25f && team.ScanRivals(new Region(own.position2d, point, 1.5f)))
        {
            point = t.position2d;
            type = ShotType.normalPass;
        }
        // Lofted when over 28 m or when a 1.2 m lane holds a rival.
        bool longPass = own.Distance(point) > 28f || team.ScanRivals(new Region(own.position2d, point, 1.2f));
        MakePass(t, point, type, longPass);
    }

    // the goalkeeper with the ball in his hands
    void Distribute()
    {
        BasePlayer t = passingCmd.FindTarget(false, 35f);
        // 60% of found targets get a short pass; otherwise a long kick 45 m forward with up to 15
        // m sideways.
        if (t != null && Random.value < 0.6f) PassTo(t);
        else RandomAirPassing(own.position2d + vector.front * 45f + vector.left * Random.Range(-15f, 15f), 2, 6, true);
    }

    // a restart taken by the computer
    public void TakeRestart(GameState s)
    {
        BasePlayer t;
        switch (s)
        {
            case GameState.Penalty:
                MakeGoalShot(CalcGoalShotPoint(false), false, true);
                break;
            case GameState.Corner:
                // The corner goes to the first player ArrangePlayers returns for the taker's spot.
                t = team.ArrangePlayers(own.position2d, own)[0];
                if (team.tactics.useShortCorner && Random.value < 0.4f) MakePass(t, t.position2d, ShotType.normalPass, false);
                else RandomAirPassing(rivalZone.penaltySpot + RandomDir() * Random.Range(0f, 5f), 1, 3, true);
                break;
            case GameState.Out:
                t = passingCmd.FindTarget(false, 30f);
                // A long kick when no target is found, when tactics.useLongGoalShot is set, or on
                // a coin flip.
                if (t == null || team.tactics.useLongGoalShot || Random.value < 0.5f)
                    RandomAirPassing(own.position2d + vector.front * 40f + vector.left * Random.Range(-15f, 15f), 2, 6, true);
                else PassTo(t);
                break;
            case GameState.Freekick:
            case GameState.Offside:
                // A free kick within 30 m is a direct shot; offsides and farther free kicks are
                // passed.
                if (s == GameState.Freekick && own.rivalGoalDistance < 30f)
                {
                    MakeGoalShot(CalcGoalShotPoint(false), true, false);
                    break;
                }
                t = passingCmd.FindTarget(true, 40f);
                if (t != null) PassTo(t);
                else RandomAirPassing(own.position2d + vector.front * 35f, 2, 6, true);
                break;
            default:
                t = passingCmd.FindTarget(true, 25f);
                // Other restarts always pass short, falling back on the first arranged player.
                if (t == null) t = team.ArrangePlayers(own.position2d, own)[0];
                MakePass(t, t.position2d, ShotType.normalPass, false);
                break;
        }
    }
    #endregion

    #region Kicks
    // the ball speed at which a ground pass arrives at d metres with vEnd left (rolling friction of the ball)
    static float PassSpeed(float d, float vEnd)
    {
        float s = vEnd;
        while (s < 30f && (s - vEnd) / 0.3f - 4.444f * Mathf.Log((0.4f + 0.3f * s) / (0.4f + 0.3f * vEnd)) < d) s += 0.25f;
        return s;
    }

    void Lofted(Vector2 target, ShotType type)
    {
        float d = own.Distance(target);
        float angle = d > 30f ? 32f : 26f;
        // Projectile range v²·sin2θ/g solved for 85% of d; at 40 m and 32° that gives about 19.3,
        // capped at 30.
        float speed = Mathf.Min(Mathf.Sqrt(9.81f * d * 0.85f / Mathf.Sin(2f * angle * Mathf.Deg2Rad)), 30f);
        DoBallShot(target, speed, angle, type);
    }

    static Vector2 RandomDir()
    {
        // A random angle over the full circle.
        float a = Random.Range(0f, 6.2832f);
        return new Vector2(Mathf.Cos(a), Mathf.Sin(a));
    }

    public void MakePass(BasePlayer player, Vector2 target, ShotType type, bool longPass)
    {
        bc.targetPlayer = player;
        float d = own.Distance(target);
        // With pass 10 the spread is 5 - 1.8 = 3.2, never below 0.5, divided by team.skill; the
        // aim is rotated about the kicker by a random amount within it.
        float err = Mathf.Max(0.5f, 5f - data.tech.pass * 0.18f) / team.skill;
        Vector2 aim = own.position2d + Geom.RotatePoint(target - own.position2d, Vector2.zero, Random.Range(-err, err));
        if (longPass) Lofted(aim, type);
        else DoBallShot(aim, Mathf.Clamp(PassSpeed(d, type == ShotType.throughPass ? 5f : 7f), 8f, 26f), 0f, type);
    }

    public void RandomAirPassing(Vector2 target, int minError, int maxError, bool toPlayer)
    {
        Vector2 t = target + RandomDir() * Random.Range((float)minError, maxError);
        if (toPlayer)
        {
            bc.targetPlayer = team.ArrangePlayers(t, own)[0];
            // The receiver is the first arranged player for the scattered point, and the landing
            // point moves halfway to him.
            t = Vector2.Lerp(t, bc.targetPlayer.position2d, 0.5f);
        }
        Lofted(t, ShotType.targetPass);
    }

    public void RandomAirShoting(Vector2 target, int minError, int maxError, bool toPlayer)
    {
        bc.targetPlayer = null;
        Lofted(target + RandomDir() * Random.Range((float)minError, maxError), ShotType.randomShot);
    }

    // a point in the rival goal, on the side away from the goalkeeper
    public Vector2 CalcGoalShotPoint(bool exact)
    {
        BasePlayer gk = rivalTeam.goalkeeper;
        // Aims at the side opposite the keeper's local y, or a coin flip with no keeper; exact
        // puts it 2.6 off centre, else 1.5 to 3.2.
        float side = gk != null ? (rivalZone.ToLocal(gk.position2d).y > 0f ? -1f : 1f) : (Random.value < 0.5f ? -1f : 1f);
        float y = exact ? side * 2.6f : side * Random.Range(1.5f, 3.2f);
        return rivalZone.ToWorld(new Vector2(-GameSystem.goalLine, y));
    }

    public void MakeGoalShot(Vector2 target, bool freekick, bool penalty)
    {
        float d = own.Distance(target);
        // Open play from 20 m: 17 + 7 = 24, inside the 18 to 28 clamp.
        float speed = penalty ? Random.Range(19f, 24f) : freekick ? Random.Range(21f, 26f) : Mathf.Clamp(17f + d * 0.35f, 18f, 28f);
        float angle = penalty ? Random.Range(1f, 5f) : freekick ? Random.Range(9f, 15f) : Random.Range(1f, 7f) + (d > 20f ? 3f : 0f);
        // From 20 m with shot 15: 0.6 + 1.8 - 0.6 = 1.8, times 1.3 is 2.34, divided by team.skill;
        // it shifts the target sideways across the shot line.
        float err = Mathf.Max(0.4f, 0.6f + d * 0.09f - data.tech.shot * 0.04f) * 1.3f / team.skill;
        Vector2 dir = (target - own.position2d).normalized;
        target += new Vector2(-dir.y, dir.x) * Random.Range(-err, err);
        bc.targetPlayer = null;
        DoBallShot(target, speed, angle, ShotType.goalShot);
    }

    // user's automatic control: a click on the pitch at a restart
    public void StartRunAndShot(Vector2 target)
    {
        waitingUserKey = false;
        // A penalty, or a click within 8 m of the goal centre, is a shot.
        if (gameState == GameState.Penalty || Vector2.Distance(target, rivalZone.goalCentre) < 8f)
        {
            MakeGoalShot(target, gameState == GameState.Freekick, gameState == GameState.Penalty);
            return;
        }
        BasePlayer tp = team.ArrangePlayers(target, own)[0];
        // A through pass when the chosen receiver is over 3 m from the point; lofted beyond 25 m.
        MakePass(tp, target, tp.Distance(target) > 3f ? ShotType.throughPass : ShotType.normalPass, own.Distance(target) > 25f);
    }

    public void DoBallShot(Vector2 target, float speed, float angle, ShotType type)
    {
        // Only the owner dribbling or holding the ball, and not already kicking, may start a kick;
        // other calls do nothing.
        if (ball.owner != own || !(own.isBallDribbling || own.isBallHandHold) || own.isBallShooting || own.isHandShooting) return;
        // With play stopped, only a player with a set-piece duty within 0.9 m of his ballPoint may
        // kick.
        if (!system.isGameContinue && !(own.tactic.sysDuty != SysDutys.none && Vector2.Distance(ball.position2d, own.ballPoint) < 0.9f)) return;
        bc.shotTarget = target;
        bc.shotSpeed = speed;
        bc.shotAngle = angle;
        bc.shotType = type;
        // A pass without a receiver takes the first arranged player for the target.
        if (IsPass(type) && bc.targetPlayer == null) bc.targetPlayer = team.ArrangePlayers(target, own)[0];
        waitingUserKey = false;
        own.StartShot(target, system.isGameContinue ? 0.12f : 0.3f);
    }
    #endregion

    #region Ball events
    // the foot (or hand) meets the ball
    public void OnBallShot(BallControlType control, Anim anim)
    {
        // Same owner check again: the ball may have changed hands since DoBallShot.
        if (ball.owner != own || !(own.isBallDribbling || own.isBallHandHold)) return;
        bc.isDribbling = false;
        bc.isHandHold = false;
        BallShotInfo si = shotInf;
        si.shotType = bc.shotType;
        bool pass = ball.isPassShot;
        si.lastShotType = bc.shotType;
        si.shotOwner = own;
        si.passOwner = pass ? own : null;
        // The kicker cannot touch the ball for 0.4 s after it leaves him.
        own.noTouchUntil = Time.time + 0.4f;
        if (bc.shotType == ShotType.goalShot)
        {
            own.stats.shots++;
        }
        else if (pass) own.stats.passes++;
        system.OnKick(own);
        // A receiver is recorded only for passes; bc's is cleared before the ball is launched from
        // the stored speed, angle and target.
        si.targetPlayer = pass ? bc.targetPlayer : null;
        bc.targetPlayer = null;
        ball.Shot(bc.shotSpeed, bc.shotAngle, bc.shotTarget);
    }

    public void OnAfterBallShot(BallControlType control, Anim anim)
    {
        // Restarts the 1.5 s dribbling clock used by AttackLoop.
        own.dribblingTime = 0f;
    }

    public void OnBallControl(BallControlType control, Anim anim)
    {
        own.sprintTime = 0f;
        // Decisions wait 0.3 s after a touch; OnAfterBallControl resets the analysis.
        own.analysis.Delay(0.3f);
        system.OnTouch(own);
    }

    public void OnAfterBallControl(BallControlType control, Anim anim)
    {
        own.analysis.Reset();
    }

    public void OnAfterJump(BallControlType control, Anim anim)
    {
        own.PlayAnim(own.idleAnim, 1f);
    }

    // the loose ball reaches the player (GameSystem found him nearest)
    public void TouchBall()
    {
        float v = ball.speed;
        // A goalkeeper inside his own penalty area saves instead of controlling.
        if (own.isGkPlayer && zone.penaltyArea.InArea(ball.position2d))
        {
            team.gkc.Save();
            return;
        }
        // Deflection chance grows from 0 at 15 to 1 at 30: at speed 21 it is 0.4.
        if (v > 15f && Random.value < (v - 15f) / 15f)
        {
            // the ball bounces off him
            system.OnTouch(own);
            if (!system.isGameContinue) return;
            Vector3 vel = ball.mRigidbody.velocity;
            // The incoming direction reversed, turned up to 70° either way, at 30% of the speed
            // with 1.5 upward.
            Vector2 d = Geom.RotatePoint(-new Vector2(vel.x, vel.z).normalized, Vector2.zero, Random.Range(-70f, 70f)) * v * 0.3f;
            ball.mRigidbody.velocity = new Vector3(d.x, 1.5f, d.y);
            shotInf.shotType = ShotType.randomShot;
            own.noTouchUntil = Time.time + 0.5f;
            return;
        }
        // Otherwise he controls the ball.
        own.TakeBall(false);
    }
    #endregion
}
