/*
 * Reads player input each frame from either the keyboard or an on-screen joystick and touch pad,
 * caches it in fields, and turns it into actions for the user's team. Update picks one path per
 * frame. While the rival owns the ball it runs PressLoop to choose the pressing player. During our
 * set pieces, or while our player dribbles or the keeper holds the ball, it runs ShotLoop, which
 * charges a shot bar while a key is held and calls DoShooting when the key is released. DoShooting
 * and DoShootingAt turn the key, direction and hold time into pass or shot commands on the
 * player's cmd, and fields such as _activePlayer, _lastShotKey and _shotKeyPressTime carry that
 * state between frames.
 */
using UnityEngine;

/// <summary>
/// PRISAVO-Futbol İstemci Taraflı (UI) Kontrol Sistemi Denetçisi
/// </summary>
public class UIController : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so the most recently awakened instance is the one reached through this
    /// static.
    /// </summary>
    public static UIController current;

    public BaseBall ball { get { return Game.ball; } }
    public BaseTeam team { get { return Game.myTeam; } }

    /// <summary>
    /// The player the user currently drives: Update sets it while our team dribbles or holds the
    /// ball and clears it when possession ends, and StaticShooting and StaticShootingAt override
    /// it.
    /// </summary>
    BasePlayer _activePlayer;
    public BasePlayer activePlayer
    {
        get { return _activePlayer; }
    }

    BasePlayer _pressPlayer;
    public BasePlayer pressPlayer { get { return _pressPlayer; } }

    JKey _activeKey;
    public JKey activeKey { get { return _activeKey; } }

    Vector2 _direction;
    public Vector2 direction { get { return _direction; } }

    bool _isSprintKeyPress;
    public bool isSprintKeyPress { get { return _isSprintKeyPress; } }
    bool _isPressKeyPress;
    public bool isPressKeyPress { get { return _isPressKeyPress; } }
    bool _isSelectKeyPress;
    public bool isSelectKeyPress { get { return _isSelectKeyPress; } }
    bool _isDashKeyPress;
    public bool isDashKeyPress { get { return _isDashKeyPress; } }

    /// <summary>
    /// Key whose hold ShotLoop is charging, where JKey.none means no charge is running;
    /// _shotKeyPressTime is the charge, kept at or below _maxShotKeyPressTime.
    /// </summary>
    JKey _lastShotKey;
    float _shotKeyPressTime;

    /// <summary>
    /// The last non-none key and the Time.time at which Update saw it; ShotLoop clears the key on
    /// every call.
    /// </summary>
    public JKey lastActiveKey;
    public float lastActiveKeyTime;

    void Awake() { current = this; }

    /// <summary>
    /// Besides storing the presser, this writes the current ball owner as the press rival into the
    /// team's press data, so it is only meaningful while the ball has an owner.
    /// </summary>
    public void SetPressPlayer(BasePlayer player)
    {
        _pressPlayer = player;
        team.dm.press.rival = ball.owner;
        team.dm.press.activePlayer = _pressPlayer;
    }

    /// <summary>
    /// Time.time until which Update skips its action logic; set by Lock.
    /// </summary>
    float _lockEndTime;
    const float _maxShotKeyPressTime = 0.4f;
    void Update()
    {
        // When paused or replaying, no input is read and the cached values keep the previous
        // frame's state.
        if (Game.isPause || Game.system.recorder.isReplay)
            return;

        if (Settings.isUserControl && Game.isPC)
        {
            _direction = KeyboardController.current.GetDirection();
            _activeKey = KeyboardController.current.GetKey();
            _isSprintKeyPress = KeyboardController.current.IsSprintKeyPress();
            _isPressKeyPress = KeyboardController.current.IsPressKeyPress();
            _isSelectKeyPress = KeyboardController.current.IsSelectKeyPress();
            // The dash flag comes from the keyboard's tackle key.
            _isDashKeyPress = KeyboardController.current.IsTackleKeyPress();
        }
        else if (Settings.isUserControl)
        {
            // Shows button set 1 while our team owns the ball and set 0 otherwise.
            TouchPadController.current.ShowButtons(ball.owner.team == team ? 1 : 0);
            _direction = Joystick.current.GetDirection();
            var key = TouchPadController.current.GetKey();
            // The touch pad yields one key per frame: the four mode keys only set their flags, and
            // only other keys become _activeKey, so holding sprint leaves _activeKey at none.
            _activeKey = JKey.none;
            _isSprintKeyPress = key == JKey.sprint;
            _isPressKeyPress = key == JKey.press;
            _isSelectKeyPress = key == JKey.select;
            _isDashKeyPress = key == JKey.dash;
            if (!_isSprintKeyPress && !_isPressKeyPress && !_isSelectKeyPress && !_isDashKeyPress)
                _activeKey = key;
        }

        if (_activeKey != JKey.none)
        {
            lastActiveKey = _activeKey;
            lastActiveKeyTime = Time.time;
        }

        // In client mode the frame ends once input is cached, and nothing below acts on it.
        if (Game.IsClientMode())
            return;
        
        // With automatic control during a stoppage, releasing the left mouse button starts a
        // run-and-shot by our ball owner toward the clicked world point, if that owner is waiting
        // for a user key.
        if (Settings.isAutomaticControl && !Game.system.isGameContinue && ball.owner.team == team && ball.owner.cmd.waitingUserKey)
        {
            if (Input.GetMouseButtonUp(0))
            {
                var target = Gui.ScreenToWorld2(Cam.game);
                ball.owner.cmd.StartRunAndShot(target);
            }
        }

        // The lock is checked only after input gathering and the click handling above, so cached
        // input keeps updating while locked.
        if (_lockEndTime > Time.time) return;

        // When the rival has the ball, any running shot charge is dropped and the bar hidden
        // before the pressing logic runs.
        if (Settings.isUserControl && team.isBallOwnerRival)
        {
            if (_lastShotKey != JKey.none) { _lastShotKey = JKey.none; ShotBar.current.Hide(); }
            PressLoop();
            return;
        }

        // During our corner, throw-in, penalty, free kick or offside restart, the owner becomes
        // active and ShotLoop(false) charges without auto-firing, so a release shoots only if the
        // owner's cmd is waiting for a user key.
        if (team.isBallOwnerOur && !team.isGameContinue)
        {
            if (team.gameState == GameState.Corner || team.gameState == GameState.Out
                || team.gameState == GameState.Penalty || team.gameState == GameState.Freekick || team.gameState == GameState.Offside)
            {
                _activePlayer = ball.owner;

                ShotLoop(false);
                return;
            }
        }

        // The condition evaluates as (our ball and dribbling) or (our keeper holding the ball).
        if (team.isBallOwnerOur && ball.isDribbling || (ball.owner == team.goalkeeper && ball.isHandHold))
        {
            // Switching to a new owner resets its sprint and dribbling times, giving each newly
            // controlled player a fresh 6-second sprint budget in DoSprint.
            if (_activePlayer != ball.owner)
            {
                _activePlayer = ball.owner;
                _activePlayer.sprintTime = 0;
                _activePlayer.dribblingTime = 0;
            }

            if (!team.isGameContinue)
                return;
            if (_activePlayer.IsPhysicalAnimPlaying())
                return;
            if (_activePlayer.isGkPlayer)
            {
                if (team.gkc.isJumping || team.gkc.CheckGetUp())
                    return;
            }

            if (Settings.isUserControl)
            {
                if (team.IsUserIdle()) return; // no input for a while: the computer plays the ball
                DoSprint(_isSprintKeyPress);
                DoMoving(_direction);

                // ShotLoop runs only while no kick is in progress, so a new charge cannot start
                // mid-shot.
                if (!_activePlayer.isBallShooting && !_activePlayer.isBallControlAndShooting && !_activePlayer.isHandShooting)
                    ShotLoop(true);
            }
            else
            {
                // Without user control, a left-click release passes or shoots toward the clicked
                // point.
                if (Input.GetMouseButtonUp(0))
                {
                    var target = Gui.ScreenToWorld2(Cam.game);
                    DoShootingAt(target);
                }
            }
        }
        else if (_activePlayer != null)
        {
            // When possession ends, the counters are reset, the player is released and any charge
            // is cancelled with the bar hidden.
            _activePlayer.sprintTime = 0;
            _activePlayer.dribblingTime = 0;
            _activePlayer = null;
            _lastShotKey = JKey.none;
            ShotBar.current.Hide();
        }
    }

    /// <summary>
    /// Oyun içinde ağ üzerinden diğerlerine iletilmek üzere değerler.
    /// </summary>
    public InputPackage GetNetworkData()
    {
        // A snapshot of this frame's cached input; on touch devices activeKey is none whenever a
        // mode key was the pressed key.
        return new InputPackage
        {
            activeKey = _activeKey,
            direction = _direction,
            isSprintKeyPress = _isSprintKeyPress,
            isPressKeyPress = _isPressKeyPress,
            isSelectKeyPress = _isSelectKeyPress,
            isDashKeyPress = _isDashKeyPress
        };
    }

    /// <summary>
    /// UI kontrollerini bir süre kilitler
    /// </summary>
    public void Lock(float time)
    {
        // Each call replaces the end time rather than extending it, and zero or negative values
        // leave the controls unlocked.
        _lockEndTime = Time.time + time;
    }

    #region ShotLoop
    void ShotLoop(bool shotActive)
    {
        lastActiveKey = JKey.none;

        // A new key, or a switch to a different key mid-hold, restarts the charge from zero and
        // shows the bar for the active player.
        if (_activeKey != JKey.none && _lastShotKey != _activeKey)
        {
            _shotKeyPressTime = 0;
			_lastShotKey = _activeKey;

            ShotBar.current.Show(_activePlayer);
        }

        if (_activeKey != JKey.none && _lastShotKey == _activeKey)
        {
            // A shot from inside the rival shot area fills at once: the first frame gives 0.4,
            // which is not above the cap, and the second frame gives 0.8, which is clamped and can
            // fire.
            if (_activeKey == JKey.shot && team.rivalZone.shotArea.InArea(_activePlayer.position2d))
            {
                _shotKeyPressTime += _maxShotKeyPressTime;
            }
            else if (_activeKey == JKey.shot && _activePlayer.pd.wingLevel < 3 && _activePlayer.rivalGoalDistance < 40)
            {
                // Close-range shots (within 40 units, wingLevel below 3) charge 2.5 times faster
                // and reach full power after 0.16 s.
                _shotKeyPressTime += Time.deltaTime * 2.5f;
            }
            else
            {
                // Otherwise the charge follows real time and is full after 0.4 s.
                _shotKeyPressTime += Time.deltaTime;
            }

            // Over the cap in open play the key is forced to none, so the release block below
            // fires in this same call; at set pieces the charge stays full until the user lets go.
            if (_shotKeyPressTime > _maxShotKeyPressTime)
            {
                if (shotActive)
                {
                    _activeKey = JKey.none;
                }

                _shotKeyPressTime = _maxShotKeyPressTime;
            }

            // The bar is given a percentage, for example 0.2 s held gives 0.2*100/0.4 = 50.
            ShotBar.current.UpdateBar((_shotKeyPressTime * 100.0f) / _maxShotKeyPressTime);
        }

        // On release the stored key is fired, then all charge state and the bar are cleared.
        if (_activeKey == JKey.none && _lastShotKey != JKey.none)
        {
            if (shotActive || _activePlayer.cmd.waitingUserKey)
                DoShooting(_lastShotKey);

            _lastShotKey = JKey.none;
            lastActiveKey = JKey.none;
            ShotBar.current.Hide();
        }
    }
    #endregion

    #region PressLoop
    BasePlayer _rival;
    float _selectPlayerTime;

    /// <summary>
    /// When the ball owner changes, the presser is picked automatically unless the user selected
    /// one in the last 3 s; holding select cycles presser at most once every 0.35 s and skips the
    /// current one.
    /// </summary>
    void PressLoop()
    {
        var rival = ball.owner;

        if (_rival != rival)
        {
            _rival = rival;

            // _selectPlayerTime starts at 0, so any owner change after 3 s of game time triggers
            // automatic selection until the user first selects.
            if (_selectPlayerTime + 3 < Time.time)
                SelectPressPlayer(null);
        }
        else if (_isSelectKeyPress)
        {
            if (_selectPlayerTime + 0.35f < Time.time)
            {
                _selectPlayerTime = Time.time;
                SelectPressPlayer(_pressPlayer);
            }
        }
    }

    void SelectPressPlayer(BasePlayer exemptPlayer)
    {
        // Teammates are ordered by ArrangePlayers from a point 4 units behind the ball along the
        // team's back vector, and the first one that is neither the keeper nor exempt presses; if
        // none qualifies, the presser is unchanged.
        var startPoint = ball.position2d + team.vector.back * 4;
        var players = team.ArrangePlayers(startPoint, null);

        foreach (var p in players)
        {
            if (p.isGkPlayer)
                continue;

            if (p == exemptPlayer)
                continue;

            SetPressPlayer(p);
            break;
        }
    }
    #endregion

    #region DoSprint
    bool _isRun;

    void DoSprint(bool active)
    {
        // Sprinting is allowed until 6 s have accumulated, and time only counts while the player's
        // speed is above 1.
        _isRun = active && _activePlayer.sprintTime < 6.0f;

        if (_isRun && _activePlayer.speed > 1)
            _activePlayer.sprintTime += Time.deltaTime;
    }
    #endregion

    #region DoMoving
    void DoMoving(Vector2 moveDirection)
    {
        // The target is 5 units along the input, so zero input targets the player's own spot;
        // without sprint the speed is 75% of pSpeed.
        var movePoint = _activePlayer.position2d + moveDirection * 5;
        var moveSpeed = _isRun ? _activePlayer.pSpeed : _activePlayer.pSpeed * .75f;

        _activePlayer.UpdateTargets(movePoint, moveSpeed);
        _activePlayer.dribblingTime += Time.deltaTime;

        // The dribble direction updates only on nonzero input, so releasing the stick keeps the
        // last direction.
        if (_activePlayer.isBallControlAndMoving && moveDirection != Vector2.zero)
        {
            _activePlayer.ballControl.goDirection = moveDirection;
        }
    }
    #endregion

    #region DoShooting
    void DoShooting(JKey key)
    {
        ShotType type = ShotType.none;

        // With no stick input, a stoppage aims from the event point toward the penalty spot for
        // corners or the goal centre otherwise, and open play uses the player's facing.
        var direction = _direction;
        if (direction == Vector2.zero)
        {
            if (!team.isGameContinue)
            {
                if (team.system.lastEvent.state == GameState.Corner)
                    direction = (team.rivalZone.penaltySpot - team.system.lastEvent.usePoint).normalized;
                else
                    direction = (team.rivalZone.goalCentre - team.system.lastEvent.usePoint).normalized;
            }
            else
            {
                direction = _activePlayer.lookDirection2d;
            }
        }

        // Keys other than pass, through and shot leave type as none, and none of the branches
        // below fires.
        if (key == JKey.pass)
            type = ShotType.normalPass;
        else if (key == JKey.through)
            type = ShotType.throughPass;
        else if (key == JKey.shot)
            type = ShotType.goalShot;

        // Corners, wide players (wingLevel above 2) and shots from beyond 40 units become random
        // air shots instead of aimed goal shots.
        if (type == ShotType.goalShot)
        {
            if (team.gameState == GameState.Corner || _activePlayer.pd.wingLevel > 2 || _activePlayer.rivalGoalDistance > 40)
            {
                var dir = direction;
                // Outside corners, an aim within 90 degrees of the team's back vector is replaced
                // by straight forward.
                if (team.gameState != GameState.Corner && Geom.DirectionsAngle(team.vector.back, direction) < 90)
                    dir = team.vector.front;

                if (team.gameState != GameState.Corner && _activePlayer.pd.wingLevel > 2 && _activePlayer.pd.areaLevel < 2)
                    dir = (team.rivalZone.penaltySpot - _activePlayer.position2d).normalized;
                
                // Power is 130 times the hold time, limited to 10 to 55; for example 0.2 s gives
                // 26 and a full 0.4 s gives 52.
                var power = Mathf.Clamp(_shotKeyPressTime * 65 * 2, 10, 55);
                var t = _activePlayer.position2d + dir * power;

                _activePlayer.cmd.RandomAirShoting(t, 1, 5, false);
                return;
            }
        }

        // In open play, a normal pass from a wide, low area while facing within 100 degrees of
        // forward becomes a cross to the penalty spot; a 0.4 s hold gives 48, which is limited to
        // 42, and 0.1 s gives 12, which is raised to 20.
        if (team.isGameContinue && type == ShotType.normalPass
            && _activePlayer.pd.areaLevel < 1 && _activePlayer.pd.wingLevel > 1
            && Geom.DirectionsAngle(team.vector.front, _activePlayer.lookDirection2d) < 100)
        {
            var dir = (team.rivalZone.penaltySpot - _activePlayer.position2d).normalized;
            var power = Mathf.Clamp(_shotKeyPressTime * 60 * 2, 20, 42);
            var t = _activePlayer.position2d + dir * power;

            _activePlayer.cmd.RandomAirPassing(t, 1, 5, true);
        }
        else if (type == ShotType.normalPass || type == ShotType.throughPass)
        {
            var targetPlayer = SelectPassPlayer(_activePlayer, direction, _shotKeyPressTime);
            BasePlayer passTargetPlayer = targetPlayer;
            Vector2 passTarget = targetPlayer.position2d;

            // At set pieces with a receiver more than 20 units away, MakePass receives whether
            // rivals sit in a 2-wide corridor; at corners, a hold over 0.3 s switches to the
            // teammate nearest the penalty spot.
            if (!team.isGameContinue && _activePlayer.Distance(targetPlayer) > 20)
            {
                if (team.gameState == GameState.Corner && _shotKeyPressTime > 0.3f)
                {
                    passTargetPlayer = team.ArrangePlayers(team.rivalZone.penaltySpot, _activePlayer)[0];
                    passTarget = passTargetPlayer.position2d;
                }

                var region = new Region(_activePlayer.position2d, passTarget, 2);
                _activePlayer.cmd.MakePass(passTargetPlayer, passTarget, type, team.ScanRivals(region));
            }
            else
            {
                // Through passes lead the receiver forward by 3 units when more than 60 or less
                // than 8 from the goal in x, and by 6 units otherwise; receivers within 4 get no
                // lead.
                if (type == ShotType.throughPass && targetPlayer.rivalGoalXDistance > 4)
                {
                    float v = 0;

                    if (targetPlayer.rivalGoalXDistance > 60)
                        v = 3;
                    else if (targetPlayer.rivalGoalXDistance < 8)
                        v = 3;
                    else
                        v = 6;

                    passTarget = targetPlayer.position2d + team.vector.front * v;
                }

                passTarget = GetBestPassPoint(_activePlayer.position2d, passTarget);

                // A wide player in areaLevel 1 to 4 aiming within 30 degrees of forward plays the
                // ball 15 units ahead to the teammate nearest that spot.
                if (_activePlayer.pd.areaLevel > 0 && _activePlayer.pd.areaLevel < 5
                    && _activePlayer.pd.wingLevel > 2 && Geom.DirectionsAngle(team.vector.front, direction) < 30)
                {
                    passTarget = _activePlayer.position2d + team.vector.front * 15;
                    passTargetPlayer = team.ArrangePlayers(passTarget, _activePlayer)[0];
                }

                ShotInfo si = GetPassShotInfo(_shotKeyPressTime);
                // Targets closer than 15 units cap the pass speed at 16.
                if (_activePlayer.Distance(passTarget) < 15 && si.speed > 16)
                    si.speed = 16;

                _activePlayer.cmd.bc.targetPlayer = passTargetPlayer;
                _activePlayer.cmd.DoBallShot(passTarget, si.speed, si.angle, type);
            }
        }
        else if (type == ShotType.goalShot)
        {
            Vector2 target = _activePlayer.cmd.CalcGoalShotPoint(false);
            ShotInfo si = GetGoalShotInfo(_shotKeyPressTime, _activePlayer.rivalGoalDistance, team.gameState == GameState.Freekick);

            // At a stoppage the shot aims along the chosen direction at a range equal to the goal
            // distance, replacing the cmd-computed point.
            if (!team.isGameContinue)
                target = _activePlayer.position2d + direction * _activePlayer.rivalGoalDistance;

            _activePlayer.cmd.DoBallShot(target, si.speed, si.angle, type);
        }
    }

    /// <summary>
    /// Speed is 10 + 45*t, and the angle steps with speed: 0 s gives 10 and angle 0, 0.2 s gives 19
    /// and angle 10, 0.4 s gives 28 and angle 6.
    /// </summary>
    ShotInfo GetPassShotInfo(float keyPressTime)
    {
        ShotInfo si = new ShotInfo();

        // speed
        si.speed = 10 + keyPressTime * 45;

        if (si.speed < 15)
            si.angle = 0;
        else if (si.speed < 20)
            si.angle = 10;
        else
            si.angle = 6;

        return si;
    }

    /// <summary>
    /// Speed 10 + 160*t goes through Geom.ApplyLimit with 15 and 30, and a shot from under 10 units
    /// is capped at 19; the random angle range widens with distance, and free kicks use higher
    /// ranges.
    /// </summary>
    ShotInfo GetGoalShotInfo(float keyPressTime, float distance, bool isFreekick)
    {
        ShotInfo si = new ShotInfo();

        // speed
        si.speed = Geom.ApplyLimit(10 + keyPressTime * 160, 15, 30);

        if (distance < 10 && si.speed > 19)
            si.speed = 19;

        if (distance < 15)
        {
            si.angle = Geom.Randomize(0, 10);

            if (isFreekick)
                si.angle = Geom.Randomize(5, 15);
        }
        else if (distance < 25)
        {
            si.angle = Geom.Randomize(0, 15);

            if (isFreekick)
                si.angle = Geom.Randomize(8, 20);
        }
        else
        {
            si.angle = Geom.Randomize(0, 20);

            if (isFreekick)
                si.angle = Geom.Randomize(10, 25);
        }

        return si;
    }

    BasePlayer SelectPassPlayer(BasePlayer owner, Vector2 targetDirection, float keyPressTime)
    {
        // Reach is 5 + 30*t/0.4, so a 0.2 s hold gives 20; the teammate nearest the radar target
        // who is inside the radar is chosen, falling back to the nearest overall.
        float power = 5 + (keyPressTime * 30 / _maxShotKeyPressTime);
        var radar = new Radar(owner.position2d, owner.position2d + targetDirection * power, 3, 9);
        var players = team.ArrangePlayers(radar.targetPoint, owner);

        foreach (var p in players)
        {
            if (radar.InArea(p.position2d))
                return p;
        }

        return players[0];
    }

    Vector2 GetBestPassPoint(Vector2 passStart, Vector2 passTarget)
    {
        var region = new Region(passStart, passTarget, 2);

        // A clear 2-wide corridor keeps the original target.
        if (!team.ScanRivals(region))
            return passTarget;

        // A point near the target is turned 90 degrees each way around the target; if only the
        // right side has a rival within 4, the sides are swapped so the free side is tried first.
        Vector2 midPoint = Geom.MovePoint(passTarget, passStart, 4);
        Vector2 rightPoint = Geom.RotatePoint(midPoint, passTarget, 90);
        Vector2 leftPoint = Geom.RotatePoint(midPoint, passTarget, -90);

        if (team.ScanRivals(rightPoint, 4) && !team.ScanRivals(leftPoint, 4))
        {
            rightPoint = Geom.RotatePoint(midPoint, passTarget, -90);
            leftPoint = Geom.RotatePoint(midPoint, passTarget, 90);
        }

        // A candidate is used only if it lies in the game area and its corridor from the start is
        // clear; otherwise the original target stands.
        var region2 = new Region(passStart, rightPoint, 2);
        if (team.zone.gameArea.InArea(region2.stop) && !team.ScanRivals(region2))
            return region2.stop;

        var region3 = new Region(passStart, leftPoint, 2);
        if (team.zone.gameArea.InArea(region3.stop) && !team.ScanRivals(region3))
            return region3.stop;
        return passTarget;
    }
    #endregion

    #region Statik İşlemler
    /// <summary>
    /// Dışarıdan statik bir atışı özelliğini kullanarak yönete bilir
    /// </summary>
    public void StaticShooting(BasePlayer player, JKey key)
    {
        // The charge key is cleared, but DoShooting still uses the current _shotKeyPressTime and
        // _direction.
        _activePlayer = player;
        _lastShotKey = JKey.none;
        lastActiveKey = JKey.none;

        DoShooting(key);
    }

    public void UpdateMobileUIVisibility()
    {
        SetMobileUIVisibility(Game.isMobile && Settings.isUserControl);
    }
    
    public void SetMobileUIVisibility(bool visibility)
    {        
        if (visibility)
        {
            Joystick.current.Show();
            TouchPadController.current.Show();
        }
        else
        {
            Joystick.current.Hide();
            TouchPadController.current.Hide();
        }
    }
    #endregion

    #region AutoShooting
    TargetPointer _lastPointer;
    
    public void StaticShootingAt(BasePlayer player, Vector2 target)
    {
        _activePlayer = player;
        DoShootingAt(target);
    }

    /// <summary>
    /// A click within 5 units of the rival goal centre is a goal shot, one more than 3 units from
    /// the nearest teammate is a through pass, and anything else is a normal pass; the pass is long
    /// beyond 28 units or when rivals block the corridor from the ball.
    /// </summary>
    void DoShootingAt(Vector2 target)
    {
        bool longPass = false;
        ShotType type = ShotType.normalPass;
        float d = _activePlayer.Distance(target);
        BasePlayer tp = team.ArrangePlayers(target, _activePlayer)[0];

        if (Vector2.Distance(target, team.rivalZone.goalCentre) < 5)
            type = ShotType.goalShot;
        else if (Vector2.Distance(target, tp.position2d) > 3)
            type = ShotType.throughPass;

        Region r;
        r.width = 2;
        r.start = ball.position2d;
        r.stop = target;
        longPass = d > 28 || team.ScanRivals(r);

        if (type == ShotType.normalPass || type == ShotType.throughPass)
            _activePlayer.cmd.MakePass(tp, target, type, longPass);
        else if (type == ShotType.goalShot)
            _activePlayer.cmd.MakeGoalShot(target, team.gameState == GameState.Freekick, team.gameState == GameState.Penalty);

        // Any exception from destroying the earlier marker is swallowed, so the new pointer is
        // still created when there is no earlier one.
        try
        {
            Destroy(_lastPointer.gameObject);
		}
		catch { }
		_lastPointer = TargetPointer.Create(Geom.V2ToV3(target), 2);
    }
    #endregion
}
