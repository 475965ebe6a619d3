/*
 * Turns each input package (stick direction, action key and held buttons) into control of our ball
 * carrier or, while the rival holds the ball, into the choice of which of our players presses him.
 * NetworkUpdate stores the package, stops on pause, replay or an active lock, and then takes one
 * of three paths: press selection, a set-piece charge, or dribbling with sprint, movement and the
 * shot loop. ShotLoop measures how long an action key is held, drives ShotBar, and on release
 * calls DoShooting. DoShooting turns key, charge and direction into an air shot, a cross, a pass
 * or a goal shot, using the helpers below for receiver, target point, speed and angle.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIController2 : MonoBehaviour
{

    /// <summary>
    /// Set in Awake, so it points at the instance that woke most recently.
    /// </summary>
    public static UIController2 current;

    JKey _activeKey;
    Vector2 _direction;
    BasePlayer _activePlayer;
    BasePlayer _pressPlayer;

    bool _isSprintKeyPress;
    bool _isPressKeyPress;
    bool _isSelectKeyPress;
    bool _isDashKeyPress;
    /// <summary>
    /// Key currently being charged; JKey.none means no charge is in progress and the shot bar
    /// should be hidden.
    /// </summary>
    JKey _lastShotKey;
    /// <summary>
    /// Charge time in seconds, capped at _maxShotKeyPressTime and read by DoShooting and the speed
    /// and power formulas.
    /// </summary>
    float _shotKeyPressTime;
    /// <summary>
    /// Until Time.time passes this value, NetworkUpdate only stores input and does nothing else.
    /// </summary>
    float _lockEndTime;

    /// <summary>
    /// Full charge; the bar shows charge * 100 / 0.40, so 0.2 s reads as 50 percent.
    /// </summary>
    const float _maxShotKeyPressTime = 0.40f;


    BasePlayer _rival;
    /// <summary>
    /// Time of the last manual press switch; it starts at 0, so the first rival carrier always
    /// triggers a selection.
    /// </summary>
    float _selectPlayerTime;

    /// <summary>
    /// Set by DoSprint and read by DoMoving in the same update, so DoSprint must run first.
    /// </summary>
    bool _isRun;

    public BaseBall ball { get { return Game.ball; } }
    public BaseTeam team { get { return Game.rivalTeam; } }
    public BasePlayer activePlayer { get { return _activePlayer; } }
    public BasePlayer pressPlayer { get { return _pressPlayer; } }
    public JKey activeKey { get { return _activeKey; } }
    public Vector2 direction { get { return _direction; } }
    public bool isSprintKeyPress { get { return _isSprintKeyPress; } }
    public bool isPressKeyPress { get { return _isPressKeyPress; } }
    public bool isSelectKeyPress { get { return _isSelectKeyPress; } }
    public bool isDashKeyPress { get { return _isDashKeyPress; } }

    void Awake()
    {
        current = this;
    }

    public void NetworkUpdate(InputPackage package)
    {
        // Input is copied before the early returns, so the public getters show the latest package
        // even while paused or locked.
        _direction = package.direction;
        _activeKey = package.activeKey;
        _isSprintKeyPress = package.isSprintKeyPress;
        _isPressKeyPress = package.isPressKeyPress;
        _isSelectKeyPress = package.isSelectKeyPress;
        _isDashKeyPress = package.isDashKeyPress;

        if (Game.isPause || Game.system.recorder.isReplay) return;

        if (_lockEndTime > Time.time) return;


        if (team.isBallOwnerRival)
        {
            // The rival has the ball, so any charge is dropped and the bar hidden before press
            // handling.
            if (_lastShotKey != JKey.none) { _lastShotKey = JKey.none; ShotBar.current.Hide(); }
            PressLoop();
            return;
        }

        if (team.isBallOwnerOur && !team.isGameContinue)
        {
            if (
                team.gameState == GameState.Corner
                || team.gameState == GameState.Out
                || team.gameState == GameState.Penalty
                || team.gameState == GameState.Freekick
                || team.gameState == GameState.Offside
                )
            {
                // ShotLoop(false) shows and fills the bar for the set-piece taker, but releasing
                // the key only clears the charge; the kick is not fired from this path.
                _activePlayer = ball.owner;
                ShotLoop(false);
                return;
            }
        }


        // && binds tighter than ||, so this reads as (we own the ball and it is dribbled) or (the
        // goalkeeper holds it in his hands).
        if (team.isBallOwnerOur && ball.isDribbling || (ball.owner == team.goalkeeper && ball.isHandHold))
        {
            if (_activePlayer != ball.owner)
            {
                // A new carrier starts with zeroed sprint and dribbling timers.
                _activePlayer = ball.owner;
                _activePlayer.sprintTime = 0;
                _activePlayer.dribblingTime = 0;
            }

            // While play is stopped the carrier is tracked but neither moved nor allowed to
            // charge.
            if (!team.isGameContinue) return;

            if (_activePlayer.IsPhysicalAnimPlaying()) return;

            if (_activePlayer.isGkPlayer)
            {
                if (team.gkc.isJumping || team.gkc.CheckGetUp()) return;
            }

            DoSprint(_isSprintKeyPress);
            DoMoving(_direction);

            // No new charge starts while the carrier is still executing a shot.
            if (!_activePlayer.isBallShooting && !_activePlayer.isBallControlAndShooting && !_activePlayer.isHandShooting)
            {
                ShotLoop(true);
            }
        }
        else if (_activePlayer != null)
        {
            // Losing the ball zeroes the old carrier's timers before releasing him, and cancels
            // any charge.
            _activePlayer.sprintTime = 0;
            _activePlayer.dribblingTime = 0;
            _activePlayer = null;
            _lastShotKey = JKey.none;
            ShotBar.current.Hide();
        }
    }



    public void Lock(float time)
    {
        // Example: Lock(0.5) at Time.time 10 blocks control until 10.5; a later call replaces the
        // end time, even with a shorter one.
        _lockEndTime = Time.time + time;
    }

    void ShotLoop(bool shotActive)
    {
        // Pressing a different key restarts the charge from zero.
        if (_activeKey != JKey.none && _lastShotKey != _activeKey)
        {
            _shotKeyPressTime = 0;
            _lastShotKey = _activeKey;
            ShotBar.current.Show(_activePlayer);
        }

        if (_activeKey != JKey.none && _lastShotKey == _activeKey)
        {
            if (_activeKey == JKey.shot && team.rivalZone.shotArea.InArea(_activePlayer.position2d))
            {
                // Inside the rival shot area one update adds a full 0.40, so the shot is fully
                // charged at once.
                _shotKeyPressTime += _maxShotKeyPressTime;
            }
            else if (_activeKey == JKey.shot && _activePlayer.pd.wingLevel < 3 && _activePlayer.rivalGoalDistance < 40)
            {
                // Near-central shots within 40 units charge 2.5 times faster, reaching full power
                // in 0.16 s instead of 0.40 s.
                _shotKeyPressTime += Time.deltaTime * 2.5f;
            }
            else
            {
                _shotKeyPressTime += Time.deltaTime;
            }

            if (_shotKeyPressTime > _maxShotKeyPressTime)
            {
                // Clearing the key at full charge makes the release branch below fire in the same
                // call, so holding past full power shoots on its own.
                if (shotActive) _activeKey = JKey.none;
                _shotKeyPressTime = _maxShotKeyPressTime;
            }

            ShotBar.current.UpdateBar(_shotKeyPressTime * 100 / _maxShotKeyPressTime);
        }

        // Release: the key went back to none while a charge was pending.
        if (_activeKey == JKey.none && _lastShotKey != JKey.none)
        {
            if (shotActive) DoShooting(_lastShotKey);
            _lastShotKey = JKey.none;
            ShotBar.current.Hide();
        }
    }



    void PressLoop()
    {
        // When the carrier changes, a new presser is picked unless a manual switch happened within
        // the last 3 s; the select key switches at most every 0.35 s and skips the current
        // presser.
        BasePlayer rival = ball.owner;
        if (_rival != rival)
        {
            _rival = rival;
            if (_selectPlayerTime + 3 < Time.time) SelectPressPlayer(null);
        }
        else if (_isSelectKeyPress && _selectPlayerTime + 0.35f < Time.time)
        {
            _selectPlayerTime = Time.time;
            SelectPressPlayer(_pressPlayer);
        }
    }

    void SelectPressPlayer(BasePlayer exemptPlayer)
    {
        // The ranking point lies 4 units from the ball along team.vector.back.
        Vector2 arrangePoint = ball.position2d + (team.vector.back * 4);
        List<BasePlayer> players = team.ArrangePlayers(arrangePoint, null);

        foreach (BasePlayer player in players)
        {
            // The first listed player who is neither goalkeeper nor exempt is taken; if none
            // qualifies, _pressPlayer keeps its previous value.
            if (!player.isGkPlayer && player != exemptPlayer)
            {
                _pressPlayer = player;
                break;
            }
        }

        team.dm.press.rival = ball.owner;
        team.dm.press.activePlayer = _pressPlayer;
    }


    void DoSprint(bool active)
    {
        // Sprint is refused once 6 s of sprint time has built up, and time only adds up while the
        // carrier's speed is above 1.
        _isRun = active && _activePlayer.sprintTime < 6;

        if (_isRun && _activePlayer.speed > 1) _activePlayer.sprintTime += Time.deltaTime;
    }

    void DoMoving(Vector2 moveDirection)
    {
        // The carrier is steered toward a point 5 units along the stick, at 75 percent of pSpeed
        // unless running; a zero stick targets his own position.
        Vector2 gotoPoint = _activePlayer.position2d + moveDirection * 5;
        float dribbleSpeed = _isRun ? _activePlayer.pSpeed : _activePlayer.pSpeed * 0.75f;

        _activePlayer.UpdateTargets(gotoPoint, dribbleSpeed);
        _activePlayer.dribblingTime += Time.deltaTime;

        if (_activePlayer.isBallControlAndMoving && moveDirection != Vector2.zero) _activePlayer.ballControl.goDirection = moveDirection;
    }



    void DoShooting(JKey key)
    {
        ShotType type = ShotType.none;
        Vector2 direction = _direction;

        // With no stick input, a dead ball is aimed from lastEvent.usePoint at the penalty spot
        // after a corner or at the goal centre otherwise; in play the look direction is used.
        if (direction == Vector2.zero)
        {
            if (!team.isGameContinue)
            {
                if (team.system.lastEvent.state == GameState.Corner)
                {
                    direction = (team.rivalZone.penaltySpot - team.system.lastEvent.usePoint).normalized;
                }
                else
                    direction = (team.rivalZone.goalCentre - team.system.lastEvent.usePoint).normalized;
            }
            else
                direction = _activePlayer.lookDirection2d;
        }

        if (key == JKey.pass) type = ShotType.normalPass;
        else if (key == JKey.through) type = ShotType.throughPass;
        else if (key == JKey.shot) type = ShotType.goalShot;

        if (type == ShotType.goalShot)
        {
            // A shot becomes a lofted air shot on a corner, from wide (wingLevel above 2) or from
            // beyond 40 units.
            if (team.gameState == GameState.Corner || _activePlayer.pd.wingLevel > 2 || _activePlayer.rivalGoalDistance > 40)
            {
                Vector2 ballShootingDirection = direction;
                // An aim within 90 degrees of team.vector.back is replaced by team.vector.front.
                if (team.gameState != GameState.Corner && Geom.DirectionsAngle(team.vector.back, direction) < 90) ballShootingDirection = team.vector.front;
                if (team.gameState != GameState.Corner && _activePlayer.pd.wingLevel > 2 && _activePlayer.pd.areaLevel < 2) ballShootingDirection = (team.rivalZone.penaltySpot - _activePlayer.position2d).normalized;

                // Power is charge * 120 clamped to 10..50; a full 0.40 s gives 48 and 0.05 s is
                // raised to 10.
                float power = Mathf.Clamp(_shotKeyPressTime * 60 * 2, 10, 50);
                Vector2 target = _activePlayer.position2d + ballShootingDirection * power;
                _activePlayer.cmd.RandomAirShoting(target, 1, 5, false);
                return;
            }
        }

        // In play, a pass from areaLevel below 1 and wingLevel above 1 while facing within 100
        // degrees of front becomes a cross toward the penalty spot; a full charge gives 48,
        // clamped to 42.
        if (team.isGameContinue && type == ShotType.normalPass && _activePlayer.pd.areaLevel < 1 && _activePlayer.pd.wingLevel > 1 && Geom.DirectionsAngle(team.vector.front, _activePlayer.lookDirection2d) < 100)
        {
            Vector2 ballShootingDirection = (team.rivalZone.penaltySpot - _activePlayer.position2d).normalized;
            float power = Mathf.Clamp(_shotKeyPressTime * 60 * 2, 20, 42);
            Vector2 target = _activePlayer.position2d + ballShootingDirection * power;
            _activePlayer.cmd.RandomAirPassing(target, 1, 5, true);
        }
        else if (type == ShotType.normalPass || type == ShotType.throughPass)
        {
            BasePlayer targetPlayer = SelectPassPlayer(_activePlayer, direction, _shotKeyPressTime);
            Vector2 target = targetPlayer.position2d;

            // For a dead ball to a receiver more than 20 units away, the pass goes through
            // MakePass with the result of a rival scan on a 1-wide path.
            if (!team.isGameContinue && _activePlayer.Distance(targetPlayer) > 20)
            {
                Region pathArea = new Region(_activePlayer.position2d, target, 1);
                _activePlayer.cmd.MakePass(targetPlayer, target, type, team.ScanRivals(pathArea));
            }
            else
            {
                // A through pass leads the receiver along front: 3 units when his goal x-distance
                // exceeds 60 or is under 8, 6 units in between, and none at 4 or below.
                if (type == ShotType.throughPass && targetPlayer.rivalGoalXDistance > 4)
                {
                    float dist = 0;
                    if (targetPlayer.rivalGoalXDistance > 60)
                    {
                        dist = 3;
                    }
                    else if (targetPlayer.rivalGoalXDistance < 8)
                    {
                        dist = 3;
                    }
                    else
                    {
                        dist = 6;
                    }

                    target = targetPlayer.position2d + (team.vector.front * dist);
                }

                // The target may be shifted sideways if rivals block the straight path.
                target = GetBestPassPoint(_activePlayer.position2d, target);

                // From areaLevel 1 to 4 and wide, aiming within 30 degrees of front overrides the
                // pass into space 15 units ahead, with the receiver ranked around that point.
                if (_activePlayer.pd.areaLevel > 0 && _activePlayer.pd.areaLevel < 5 && _activePlayer.pd.wingLevel > 2 && Geom.DirectionsAngle(team.vector.front, direction) < 30)
                {
                    target = _activePlayer.position2d + (team.vector.front * 15);
                    targetPlayer = team.ArrangePlayers(target, _activePlayer)[0];
                }

                ShotInfo info = GetPassShotInfo(_shotKeyPressTime);

                _activePlayer.cmd.bc.targetPlayer = targetPlayer;
                _activePlayer.cmd.DoBallShot(target, info.speed, info.angle, type);
            }
        }
        else if (type == ShotType.goalShot)
        {
            Vector2 target = _activePlayer.cmd.CalcGoalShotPoint(false);
            ShotInfo info = GetGoalShotInfo(_shotKeyPressTime, _activePlayer.rivalGoalDistance, team.gameState == GameState.Freekick);

            // A dead-ball shot ignores the computed goal point and travels along the aim for the
            // goal distance.
            if (!team.isGameContinue)
                target = _activePlayer.position2d + (direction * _activePlayer.rivalGoalDistance);

            _activePlayer.cmd.DoBallShot(target, info.speed, info.angle, type);
        }
    }

    ShotInfo GetPassShotInfo(float keyPressTime)
    {
        ShotInfo info = new ShotInfo();

        // Speed is 10 + charge * 45: 0 s gives 10 at angle 0, 0.2 s gives 19 at angle 10, 0.40 s
        // gives 28 at angle 5.
        info.speed = 10 + (keyPressTime * 45);
        if (info.speed < 15) info.angle = 0;
        else if (info.speed < 20) info.angle = 10;
        else info.angle = 5;

        return info;
    }

    ShotInfo GetGoalShotInfo(float keyPressTime, float distance, bool isFreekick)
    {
        ShotInfo info = new ShotInfo();

        // Raw speed is 10 + charge * 160, so a full 0.40 s gives 74 before Geom.ApplyLimit with 15
        // and 30.
        info.speed = Geom.ApplyLimit(10 + (keyPressTime * 160), 15, 30);

        // The angle range widens with distance (under 15, under 25, beyond), and free kicks use a
        // higher range in each band.
        if (distance < 15)
        {
            info.angle = Geom.Randomize(0, 10);
            if (isFreekick) info.angle = Geom.Randomize(5, 15);
        }
        else if (distance < 25)
        {
            info.angle = Geom.Randomize(0, 15);
            if (isFreekick) info.angle = Geom.Randomize(8, 20);
        }
        else
        {
            info.angle = Geom.Randomize(0, 20);
            if (isFreekick) info.angle = Geom.Randomize(10, 25);
        }

        return info;
    }

    BasePlayer SelectPassPlayer(BasePlayer owner, Vector2 targetDirection, float keyPressTime)
    {
        // Search length is 5 + charge * 75: 5 units uncharged, 35 at full charge along the aim.
        float radarRange = 5 + (keyPressTime * 30 / _maxShotKeyPressTime);
        Radar radar = new Radar(owner.position2d, owner.position2d + (targetDirection * radarRange), 3, 9);
        List<BasePlayer> players = team.ArrangePlayers(radar.targetPoint, owner);

        foreach (BasePlayer player in players)
        {
            if (radar.InArea(player.position2d))
            {
                return player;
            }
        }

        // When nobody is inside the radar, the first player in the ranked list is chosen.
        return players[0];
    }

    Vector2 GetBestPassPoint(Vector2 passStart, Vector2 passTarget)
    {
        Region allPath = new Region(passStart, passTarget, 2);
        // A 2-wide path with no rivals keeps the original target.
        if (!team.ScanRivals(allPath)) return passTarget;

        // Two sidestep candidates come from rotating a point 4 units from the target by plus and
        // minus 90 degrees around the target.
        Vector2 startPoint = Geom.MovePoint(passTarget, passStart, 4);
        Vector2 p1 = Geom.RotatePoint(startPoint, passTarget, 90);
        Vector2 p2 = Geom.RotatePoint(startPoint, passTarget, -90);

        // If rivals are within 4 of the first candidate but not the second, the two are swapped so
        // the clearer side is tried first.
        if (team.ScanRivals(p1, 4) && team.ScanRivals(p2, 4) == false)
        {
            p1 = Geom.RotatePoint(startPoint, passTarget, -90);
            p2 = Geom.RotatePoint(startPoint, passTarget, 90);
        }

        Region path1 = new Region(passStart, p1, 2);
        // A candidate counts only if it lies in the game area and its path from the passer is
        // clear; otherwise the original target is kept.
        if (team.zone.gameArea.InArea(path1.stop) && !team.ScanRivals(path1)) return path1.stop;

        Region path2 = new Region(passStart, p2, 2);
        if (team.zone.gameArea.InArea(path2.stop) && !team.ScanRivals(path2)) return path2.stop;

        return passTarget;
    }

    public void StaticShooting(BasePlayer player, JKey key)
    {
        _activePlayer = player;
        // Clearing the charge key stops a later ShotLoop release from firing a second shot; the
        // current direction and _shotKeyPressTime are used as they stand.
        _lastShotKey = JKey.none;
        DoShooting(key);
    }

}
