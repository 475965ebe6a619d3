/*
 * Assigns each player of one team a duty every frame and runs the team's set pieces. In play, Loop
 * resets everyone to positioning. It then picks a presser and a cover when a rival holds the ball,
 * or the pass receiver or the quickest interceptor for a loose ball. For restarts, MakeCentre or
 * PrepareRestart choose the taker and set targets. RestartLoop then walks everyone to their
 * targets, brings the taker behind the ball and fires the kick after a delay or on user input;
 * _taker, _ready, _readyTime and _kickDir carry that state across frames.
 */
using UnityEngine;
using System.Collections.Generic;

// Duties: who presses the ball owner, who goes to a loose ball, who takes a restart and where the others stand for it
public class DutyManager
{
    BaseTeam _team;
    /// <summary>
    /// Public so BaseTeam.ExcludePlayer can clear activePlayer.
    /// </summary>
    public PressData press = new PressData();
    BasePlayer _taker;
    bool _ready;
    float _readyTime;
    Vector2 _kickDir;

    public DutyManager(BaseTeam team)
    {
        _team = team;
    }

    BaseBall ball { get { return _team.ball; } }

    #region In play
    public void Loop()
    {
        BasePlayer owner = ball.owner;
        // Everyone is reset to positioning on each call, so a duty lasts only for the frame that
        // sets it.
        foreach (BasePlayer p in _team.friends) p.tactic.duty = Dutys.positioning;
        if (!ball.isUnowned)
        {
            // If we own the ball, or a rival has isBallHandHold, nobody presses.
            if (owner.team == _team || owner.isBallHandHold)
            {
                press.activePlayer = null;
                return;
            }
            press.rival = owner;
            BasePlayer first = null, second = null;
            // Takes the nearest and second-nearest non-keepers to the owner.
            foreach (BasePlayer p in _team.ArrangePlayers(owner.position2d, null))
            {
                if (p.isGkPlayer) continue;
                if (first == null) first = p;
                else { second = p; break; }
            }
            // If there are only keepers, nobody presses.
            if (first == null) return;
            // the user's choice stays; the computer keeps its presser unless another is clearly nearer
            BasePlayer cur = press.activePlayer;
            // The current presser stays if he is still on the team and not a keeper, and either
            // the user controls the side or he is within 3 of the nearest. Example: with the
            // nearest at 5, a current presser at 7.5 keeps the job; at 8.5 it passes to the
            // nearest.
            bool keep = cur != null && _team.friends.Contains(cur) && !cur.isGkPlayer &&
                        (_team.IsUserControlled() || cur.Distance(owner) < first.Distance(owner) + 3f);
            press.activePlayer = keep ? cur : first;
            press.activePlayer.tactic.duty = Dutys.makePress;
            // The cover is the nearest non-keeper other than the presser: the second if the
            // presser is first, else the first.
            BasePlayer cover = press.activePlayer == first ? second : first;
            if (cover != null) cover.tactic.duty = Dutys.makePress2;
            return;
        }
        // loose ball: the pass receiver, else whoever reaches it first
        BasePlayer tp = ball.shotInf.targetPlayer;
        // The receiver keeps this duty only while the ball is a pass shot and he is still in
        // friends.
        if (tp != null && tp.team == _team && _team.friends.Contains(tp) && ball.isPassShot)
        {
            tp.tactic.duty = Dutys.goPass;
            return;
        }
        BasePlayer best = null;
        float bt = 99f;
        foreach (BasePlayer p in _team.friends)
        {
            // Players in a physical animation are not considered.
            if (p.IsPhysicalAnimPlaying()) continue;
            float t;
            Vector2 at = p.cmd.Intercept(out t);
            // A keeper counts only if his meeting point lies in his own penalty area. The lowest
            // time wins, and a time of 99 or more never does.
            if (p.isGkPlayer && !_team.zone.penaltyArea.InArea(at)) continue;
            if (t < bt) { bt = t; best = p; }
        }
        if (best != null) best.tactic.duty = Dutys.goBall;
    }
    #endregion

    #region Restarts
    // kick-off places: everyone in his own half, the rival side outside the centre circle
    public void MakeCentre(bool useCentre, bool instant)
    {
        // Each call resets the taker, the ready flag and the press.
        Game.system.PlaceBall(Vector2.zero);
        _taker = null;
        _ready = false;
        press.activePlayer = null;
        _kickDir = _team.vector.front;
        float bd = 99f;
        foreach (BasePlayer p in _team.friends)
        {
            p.DropBall(Vector2.zero);
            p.cmd.waitingUserKey = false;
            p.tactic.sysDuty = SysDutys.none;
            p.tactic.duty = Dutys.positioning;
            Vector2 c = p.tactic.coord;
            // Targets are in the team frame. The keeper goes to -52.5 on the middle; others go to
            // half their formation x minus 2, held between -45 and -1.5, with 85% of their y.
            // Example: coord (-10, 20) gives (-7, 17).
            Vector2 l = p.isGkPlayer ? new Vector2(-52.5f, 0f) : new Vector2(Mathf.Clamp(c.x * 0.5f - 2f, -45f, -1.5f), c.y * 0.85f);
            // Outfield targets nearer than 10 to the centre are pushed out to radius 10. Example:
            // (-3, 4) at distance 5 becomes (-6, 8).
            if (!p.isGkPlayer && l.magnitude < 10f) l = l.normalized * 10f;
            p.pd.target = _team.zone.ToWorld(l);
            // With useCentre, the taker is the outfield player whose pushed-out target lies
            // nearest the centre.
            if (useCentre && !p.isGkPlayer && l.magnitude < bd)
            {
                bd = l.magnitude;
                _taker = p;
            }
        }
        if (_taker != null)
        {
            // The taker stands 0.6 behind the spot in the team frame and owns the ball from the
            // start.
            _taker.pd.target = _team.zone.ToWorld(new Vector2(-0.6f, 0f));
            _taker.tactic.sysDuty = SysDutys.useCentre;
            ball.SetOwner(_taker);
            ball.shotInf.lastTouch = _taker;
        }
        foreach (BasePlayer p in _team.friends)
        {
            // Without instant, targets are only set and players walk to them in RestartLoop. With
            // instant, they are placed there and face forward at once.
            if (!instant) continue;
            p.Place(p.pd.target);
            p.SetGoDirection(_team.vector.front);
        }
    }

    public void PrepareRestart(EventInfo e, bool mine)
    {
        GameState s = e.state;
        Vector2 u = e.usePoint;
        _taker = null;
        _ready = false;
        press.activePlayer = null;
        // PositionManager sets the targets first; the corner, wall and distance rules below
        // override some of them.
        _team.pm.ComputeTargets(u, mine);
        // Set pieces are laid out in the defending side's frame: the rival's zone when we kick,
        // our own when we defend.
        TeamZones defZone = mine ? _team.rivalZone : _team.zone;

        if (mine)
        {
            _taker = PickTaker(s, u);
            // States not named here, such as Offside, take the free-kick duty.
            _taker.tactic.sysDuty = s == GameState.Tanc ? SysDutys.useTanc : s == GameState.Out ? SysDutys.useOut :
                s == GameState.Corner ? SysDutys.useCorner : s == GameState.Penalty ? SysDutys.usePenalty : SysDutys.useFreekick;
            ball.SetOwner(_taker);
            if (s == GameState.Corner) e.actionOwner = _taker;
            // Tanc: half of front plus one unit in y against the sign of u.y (u.y=32.5 gives -1),
            // normalized. Corner: toward the rival penalty spot. Out: straight forward. Otherwise:
            // toward the rival goal centre.
            _kickDir = s == GameState.Tanc ? (_team.vector.front * 0.5f + new Vector2(0f, -Mathf.Sign(u.y))).normalized :
                s == GameState.Corner ? (_team.rivalZone.penaltySpot - u).normalized :
                s == GameState.Out ? _team.vector.front : (_team.rivalZone.goalCentre - u).normalized;
            if (s == GameState.Corner)
            {
                // forwards and midfielders into the box
                int n = 0;
                foreach (BasePlayer p in _team.ArrangePlayers(_team.rivalZone.goalCentre, _taker))
                {
                    // Keepers are skipped, and defenders can fill only the first two slots. At
                    // most four players go, nearest to the rival goal first.
                    if (p.isGkPlayer || p.isMainPos(MainPos.D) && n > 1) continue;
                    // Slots in the defending frame: n=0 (-50, 3), n=1 (-46, 0), n=2 (-48, -4), n=3
                    // (-48, 7).
                    p.pd.target = defZone.ToWorld(new Vector2(n == 0 ? -50f : n == 1 ? -46f : -48f, n == 0 ? 3f : n == 1 ? 0f : n == 2 ? -4f : 7f));
                    if (++n == 4) break;
                }
            }
        }
        else if (s == GameState.Corner)
        {
            int n = 0;
            foreach (BasePlayer p in _team.ArrangePlayers(_team.zone.goalCentre, null))
            {
                if (p.isGkPlayer) continue;
                // Up to five outfield players nearest their own goal: two at x=-52 on y=±3, then
                // three at x=-47 on y=4, -4 and 0.
                p.pd.target = defZone.ToWorld(new Vector2(n < 2 ? -52f : -47f, n == 0 ? 3f : n == 1 ? -3f : n == 2 ? 4f : n == 3 ? -4f : 0f));
                if (++n == 5) break;
            }
        }
        else if (s == GameState.Freekick && Vector2.Distance(u, _team.zone.goalCentre) < 32f)
        {
            // the wall
            Vector2 toGoal = (_team.zone.goalCentre - u).normalized;
            int n = 0;
            foreach (BasePlayer p in _team.ArrangePlayers(u, null))
            {
                if (p.isGkPlayer) continue;
                // The three nearest non-keepers stand 9.15 toward goal, spread -0.8, 0 and +0.8
                // along the perpendicular. Example: toGoal (-1,0) gives u+(-9.15,0.8), u+(-9.15,0)
                // and u+(-9.15,-0.8).
                p.pd.target = u + toGoal * 9.15f + new Vector2(-toGoal.y, toGoal.x) * (n - 1) * 0.8f;
                p.tactic.sysDuty = SysDutys.makeBaraj;
                if (++n == 3) break;
            }
        }

        // Defenders inside this distance from the ball are pushed out to it: 3 for Tanc, 9.15
        // otherwise.
        float keep = s == GameState.Tanc ? 3f : 9.15f;
        int i = 0;
        foreach (BasePlayer p in _team.friends)
        {
            if (p == _taker) continue;
            // i counts only outfield players, so their y runs -14, -10.8, -7.6 and so on. The
            // kicking side's keeper keeps his target.
            if (s == GameState.Penalty)
            {
                // the others wait outside the box; the keeper on his line
                bool defGk = !mine && p.isGkPlayer;
                if (defGk) p.pd.target = defZone.ToWorld(new Vector2(-54.6f, 0f));
                else if (!p.isGkPlayer) p.pd.target = defZone.ToWorld(new Vector2(mine ? -34f : -36f, -14f + (i++) * 3.2f));
                continue;
            }
            // The kicking side and the wall keep their targets.
            if (mine || p.tactic.sysDuty == SysDutys.makeBaraj) continue;
            Vector2 d = p.pd.target - u;
            // A target moves straight away from the ball along its own line: 4 away with keep 9.15
            // becomes 9.15 away. A target on the ball point itself is pushed toward the team's
            // goal.
            if (d.magnitude < keep) p.pd.target = u + (d.magnitude > 0.1f ? d.normalized : (_team.zone.goalCentre - u).normalized) * keep;
        }
    }

    BasePlayer PickTaker(GameState s, Vector2 u)
    {
        List<BasePlayer> near = _team.ArrangePlayers(u, null);
        // Out goes to the keeper whenever there is one, and so do free kicks and offsides inside
        // our own penalty area.
        if (s == GameState.Out && _team.goalkeeper != null) return _team.goalkeeper;
        if ((s == GameState.Freekick || s == GameState.Offside) && _team.zone.penaltyArea.InArea(u) && _team.goalkeeper != null)
            return _team.goalkeeper;
        if (s == GameState.Penalty)
        {
            // The set penalty taker is used if he is still in friends. Otherwise it is the
            // outfield player with the highest penalty rating; on a tie the earlier one in friends
            // wins.
            BasePlayer pt = _team.tactics.penaltyUser != null ? _team.tactics.penaltyUser.obj : null;
            if (pt != null && _team.friends.Contains(pt)) return pt;
            BasePlayer best = null;
            foreach (BasePlayer p in _team.friends)
                if (!p.isGkPlayer && (best == null || p.data.tech.penalty > best.data.tech.penalty)) best = p;
            return best;
        }
        if (s == GameState.Freekick && _team.tactics.freekickUser != null)
        {
            BasePlayer ft = _team.tactics.freekickUser.obj;
            // The set free-kick taker is used only when his distance to the rival goal is between
            // 0 and 35; otherwise the nearest outfield player takes it.
            if (ft != null && _team.friends.Contains(ft) && ft.rivalGoalDistance < 35f && ft.rivalGoalDistance > 0f) return ft;
        }
        foreach (BasePlayer p in near)
            if (!p.isGkPlayer) return p;
        // If only keepers remain, the nearest one takes it.
        return near[0];
    }

    // every team loop while a restart waits: places, the taker to the ball, then the kick
    public void RestartLoop()
    {
        foreach (BasePlayer p in _team.friends)
        {
            // The taker and players in a physical animation are skipped. The others walk at 80% of
            // their speed when more than 5 away and 50% when closer, and they watch the ball.
            if (p == _taker || p.IsPhysicalAnimPlaying()) continue;
            float d = p.Distance(p.pd.target);
            p.UpdateTargets(p.pd.target, p.pSpeed * (d > 5f ? 0.8f : 0.5f));
            p.LookAtPoint(ball.position2d);
        }
        if (_taker == null) return;
        Vector2 u = ball.position2d;
        if (!_ready)
        {
            // First stage: the taker walks to 0.5 behind the ball along the kick direction. Within
            // 0.3 he stops, faces the kick and takes the ball, and _readyTime starts.
            Vector2 behind = u - _kickDir * 0.5f;
            _taker.UpdateTargets(behind, _taker.pSpeed);
            if (_taker.Distance(behind) < 0.3f)
            {
                _ready = true;
                _readyTime = Time.time;
                _taker.Stand();
                _taker.SetGoDirection(_kickDir);
                _taker.ballControl.isDribbling = true;
                ball.SetOwner(_taker);
            }
            return;
        }
        GameSystem sys = _team.system;
        GameState s = sys.state;
        // Waits while the kick is already under way or the taker is no longer dribbling.
        if (_taker.isBallShooting || !_taker.isBallDribbling) return;

        // the user's team: the user kicks by releasing a key (UIController), or a click in automatic control
        bool userStates = s == GameState.Corner || s == GameState.Out || s == GameState.Penalty || s == GameState.Freekick || s == GameState.Offside;
        // Read as (user-controlled and a user state) or (automatic control and my team). Such a
        // taker waits for the user, and the code kicks for him only once the side is idle and 3 s
        // have passed since ready.
        if (_team.IsUserControlled() && userStates || Settings.isAutomaticControl && _team == Game.myTeam)
        {
            _taker.cmd.waitingUserKey = true;
            if (!_team.IsUserIdle() || Time.time < _readyTime + 3f) return;
        }
        // Delay after the state began: 1.5 for Tanc and Centre, 2.5 for Out, 5 for Offside, 4 for
        // Penalty, 3 otherwise, and at least 0.5 after ready. Example for a computer side: a
        // Corner starting at 10 s, with the taker ready at 12 s, kicks from 13 s.
        float delay = s == GameState.Tanc || s == GameState.Centre ? 1.5f : s == GameState.Out ? 2.5f : s == GameState.Offside ? 5f : s == GameState.Penalty ? 4f : 3f;
        if (Time.time < sys.stateTime + delay || Time.time < _readyTime + 0.5f) return;
        _taker.cmd.TakeRestart(s);
    }
    #endregion
}
