/*
 * Drives one player through Loop each frame. A pending kick fires onBallShot at its contact time
 * and onAfterBallShot 0.3 s later, and the control and jump windows close with their callbacks.
 * Then either a physical animation slides the body, or Move steers towards the target and Animate
 * picks a clip from the speed. A ball held at the feet or in the hands is pinned to ballPoint
 * last. Every timer is compared with Time.time.
 */
using System;
using UnityEngine;

// Base of BasePlayer: movement towards a target, animation and holding/kicking the ball
public class PlayerController : BaseObject
{
    protected TransformRecorder _rec;
    /// <summary>
    /// The last clip and time given to ReplayAnim.
    /// </summary>
    protected Anim _repLastAnim;
    protected float _repLastAnimTime;

    public BallControl ballControl;
    public BallControlEvent onBallShot;
    public BallControlEvent onAfterBallShot;
    public BallControlEvent onBallControl;
    public BallControlEvent onAfterBallControl;
    public BallControlEvent onAfterJump;

    /// <summary>
    /// pSpeed caps the speed; pAcceleration and pDeceleration are the per-second rates Move uses.
    /// </summary>
    public float pSpeed;
    public float pAcceleration;
    public float pDeceleration;
    /// <summary>
    /// Current speed: set by Move and zeroed by Place and PlayPhysical.
    /// </summary>
    public float speed;
    public float sprintTime;
    /// <summary>
    /// Reset to 0 by TakeBall.
    /// </summary>
    public float dribblingTime;
    /// <summary>
    /// Distance left to the target, as of the last Move.
    /// </summary>
    public float goDistance;

    public Anim lastAnim;
    public float lastAnimSpeed;
    public Anim idleAnim = Anim.poz_dik_1;
    public Transform objHead;
    public Transform head;
    public Transform objBall;
    public Animation mAnimation;

    // no touch of the ball before this time (after a kick, a lost tackle, a beaten dive)
    public float noTouchUntil;

    Vector2 _target;
    /// <summary>
    /// Wanted cruise speed, already capped at pSpeed.
    /// </summary>
    float _targetSpeed;
    /// <summary>
    /// When true, a slow player faces _lookPoint instead of the way he walks.
    /// </summary>
    bool _hasLook;
    Vector2 _lookPoint;
    /// <summary>
    /// Until this Time.time a physical animation blocks Move and Animate.
    /// </summary>
    float _physicalEnd;
    /// <summary>
    /// Per-second slide applied to the body until _slideEnd.
    /// </summary>
    Vector2 _slide;
    float _slideEnd;
    /// <summary>
    /// A pending kick of this type fires at _actionTime. A nonzero _afterTime is when
    /// onAfterBallShot is due.
    /// </summary>
    BallControlType _action;
    float _actionTime;
    float _afterTime;
    /// <summary>
    /// End of the 0.25 s control window that TakeBall opens.
    /// </summary>
    float _controlEnd;
    /// <summary>
    /// Zero means no jump is pending.
    /// </summary>
    float _jumpEnd;

    public BaseBall ball { get; set; }  // a property: a public Component field would get a blank child ball

    public bool isBallDribbling { get { return ballControl != null && ballControl.isDribbling; } }
    public bool isBallHandHold { get { return ballControl != null && ballControl.isHandHold; } }
    public bool isBallShooting { get { return _action == BallControlType.shot; } }
    public bool isBallControlAndShooting { get { return _action == BallControlType.controlAndShot; } }
    public bool isHandShooting { get { return _action == BallControlType.handShot; } }
    /// <summary>
    /// True for 0.25 s after TakeBall.
    /// </summary>
    public bool isBallControlAndMoving { get { return _controlEnd > Time.time; } }
    public Vector2 target { get { return _target; } }

    public float Distance(BasePlayer p)
    {
        return Distance(p.position2d);
    }

    #region Movement
    public void UpdateTargets(Vector2 point, float maxSpeed)
    {
        _target = point;
        // Callers may pass a larger limit; pSpeed still caps it.
        _targetSpeed = Mathf.Min(maxSpeed, pSpeed);
    }

    public void SetGoDirection(Vector2 dir)
    {
        // Drops any look point; a zero dir keeps the current facing.
        _hasLook = false;
        if (dir != Vector2.zero) lookDirection2d = dir;
    }

    // face this point while standing or moving slowly
    public void LookAtPoint(Vector2 p)
    {
        _hasLook = true;
        _lookPoint = p;
    }

    public void Place(Vector2 p)
    {
        position2d = p;
        // The target moves with the player, so Move does not walk him back.
        _target = p;
        speed = 0f;
    }

    public void Stand()
    {
        _target = position2d;
        // Move then slows the player at the deceleration rate instead of stopping him at once.
        _targetSpeed = 0f;
    }

    void Move(float dt)
    {
        Vector2 d = _target - position2d;
        float dist = d.magnitude;
        goDistance = dist;
        // want is the speed from which pDeceleration stops exactly at the target (v =
        // sqrt(2·a·d)). E.g. pDeceleration 8 at dist 4 gives 8, so with _targetSpeed 7 want is 7,
        // and at dist 1 it is 4. Within 0.1 want is 0.
        float want = dist < 0.1f ? 0f : Mathf.Min(_targetSpeed, Mathf.Sqrt(2f * pDeceleration * dist));
        // Speed steps towards want by at most acceleration·dt going up or deceleration·dt going
        // down. E.g. speed 2, want 7, pAcceleration 10 and dt 0.02 give 2.2.
        if (want > speed) speed = Mathf.Min(want, speed + pAcceleration * dt);
        else speed = Mathf.Max(want, speed - pDeceleration * dt);
        // Keeps speed within 0..pSpeed even if it was set higher elsewhere.
        speed = Mathf.Clamp(speed, 0f, pSpeed);

        if (speed > 0f && dist > 0.001f)
        {
            Vector2 dir = d / dist;
            // The step is cut at the target so the player does not overshoot it.
            position2d += dir * Mathf.Min(speed * dt, dist);
            // Above speed 3 the player faces his travel even when he has a look point.
            if (!_hasLook || speed > 3f) lookDirection2d = dir;
        }
        // Within 0.3 of the look point the facing is left as it is, so a tiny offset does not
        // swing it around.
        if (_hasLook && speed <= 3f && Vector2.Distance(_lookPoint, position2d) > 0.3f)
            lookDirection2d = (_lookPoint - position2d).normalized;
    }
    #endregion

    #region Animation
    public void LoadModelAnimations(string group)
    {
        if (mAnimation == null) return;
        // Loads only this group's clips. Clips already on the component are skipped, so repeated
        // calls add nothing, and missing resources are skipped silently.
        foreach (Anim a in Enum.GetValues(typeof(Anim)))
        {
            string name = a.ToString();
            if (a == Anim.none || AnimGroup(name) != group || mAnimation[name] != null) continue;
            // E.g. group "walk" and clip kosu load "anims/walk/kosu".
            AnimationClip clip = Resources.Load<AnimationClip>("anims/" + group + "/" + name);
            if (clip == null) continue;
            mAnimation.AddClip(clip, name);
            // Walking, running, dribbling, poses and stepping loop; other clips keep their own
            // wrap mode.
            if (name.Contains("yurume") || name.Contains("kosu") || name.Contains("top_sur") || name.Contains("poz_") || name.Contains("adimla"))
                mAnimation[name].wrapMode = WrapMode.Loop;
        }
    }

    static string AnimGroup(string name)
    {
        // The tests run in order and the first match wins. E.g. k_top_at_el_yer is "gk" though it
        // contains "top_", and top_sur falls through to "dribble".
        if (name.StartsWith("k_") || name.StartsWith("d2_k_")) return "gk";
        if (name.Contains("sut") || name.Contains("pas_") || name.Contains("vole") || name.Contains("kafa") || name.Contains("tanc_kullan")) return "shot";
        if (name.Contains("top_")) return "dribble";
        if (name.Contains("yurume") || name.Contains("kosu") || name.Contains("adimla")) return "walk";
        return "idle";
    }

    public float GetAnimTime(Anim anim)
    {
        AnimationState s = mAnimation != null ? mAnimation[anim.ToString()] : null;
        // No component or no such clip gives 0.
        return s != null ? s.time : 0f;
    }

    public void PlayAnim(Anim anim, float animSpeed)
    {
        // Recorded before the null checks, so these reflect the request even without a model.
        lastAnim = anim;
        lastAnimSpeed = animSpeed;
        if (mAnimation == null) return;
        string name = anim.ToString();
        AnimationState s = mAnimation[name];
        if (s == null) return;
        // Crossfades only when the clip is not already playing, so calling this every frame does
        // not restart it; the speed is still updated on each call.
        if (!mAnimation.IsPlaying(name)) mAnimation.CrossFade(name);
        s.speed = animSpeed;
    }

    public void ReplayAnim(Anim anim, float time)
    {
        _repLastAnim = anim;
        _repLastAnimTime = time;
        if (mAnimation == null) return;
        AnimationState s = mAnimation[anim.ToString()];
        if (s == null) return;
        // Plays and sets the time directly without a crossfade, so replay frames jump to the
        // recorded pose.
        if (!mAnimation.IsPlaying(s.name)) mAnimation.Play(s.name);
        s.time = time;
    }

    public void SetAnimSpeed(Anim anim, float animSpeed)
    {
        lastAnimSpeed = animSpeed;
        AnimationState s = mAnimation != null ? mAnimation[anim.ToString()] : null;
        if (s != null) s.speed = animSpeed;
    }

    public void StopAnim()
    {
        if (mAnimation != null) mAnimation.Stop();
    }

    public bool IsPlaying()
    {
        return mAnimation != null && mAnimation.isPlaying;
    }

    public bool IsPhysicalAnimPlaying()
    {
        return _physicalEnd > Time.time;
    }

    // a fall, a dive or getting up: no running meanwhile; slide moves the body for slideTime
    public void PlayPhysical(Anim anim, float duration, Vector2 slide, float slideTime)
    {
        // Speed is zeroed and the target set to the spot, so after the animation the player starts
        // from rest. slideTime may be shorter than duration.
        PlayAnim(anim, 1f);
        _physicalEnd = Time.time + duration;
        _slide = slide;
        _slideEnd = Time.time + slideTime;
        speed = 0f;
        Stand();
    }

    public void StartJump(Anim anim, Vector2 slide, float slideTime, float duration)
    {
        PlayPhysical(anim, duration, slide, slideTime);
        // Loop fires onAfterJump once when this time passes.
        _jumpEnd = Time.time + duration;
    }

    void Animate()
    {
        Anim a;
        // When dribbling: below 0.3 idle, below 4 slow, below 6.5 normal, otherwise fast. Without
        // the ball: below 0.3 idle, below 2.5 walk, otherwise run. In 2D every moving player
        // without the ball uses the walk clip.
        if (isBallDribbling)
            a = speed < 0.3f ? idleAnim : speed < 4f ? Anim.top_sur_yavas : speed < 6.5f ? Anim.top_sur : Anim.top_sur_hizli;
        else
            a = speed < 0.3f ? idleAnim : speed < 2.5f ? Anim.yurume : Anim.kosu;
        if (Game.is2D)
            a = speed < 0.3f ? Anim.d2_poz_dik_1 : !isBallDribbling ? Anim.d2_yurume : speed < 6.5f ? Anim.d2_top_sur : Anim.d2_top_sur_hizli;
        // The clip speed follows speed / 5 with a floor of 0.6. E.g. speed 7.5 plays at 1.5, speed
        // 1 at 0.6, and standing at 1.
        PlayAnim(a, speed < 0.3f ? 1f : Mathf.Max(0.6f, speed / 5f));
    }
    #endregion

    #region Ball
    public Vector2 ballPoint
    {
        // A point 0.55 ahead of the body along its facing.
        get { return position2d + lookDirection2d * 0.55f; }
    }

    // start a kick (or a throw from the hands); the ball leaves at the contact time through onBallShot
    public void StartShot(Vector2 target, float windup)
    {
        Vector2 d = target - position2d;
        // Turns to face the target; a zero offset keeps the facing.
        if (d != Vector2.zero) lookDirection2d = d.normalized;
        _hasLook = false;
        // A ball held in the hands becomes a throw instead of a kick.
        _action = isBallHandHold ? BallControlType.handShot : BallControlType.shot;
        // windup is the number of seconds until contact, when Loop fires onBallShot.
        _actionTime = Time.time + windup;
        Anim a = isBallHandHold ? Anim.k_top_at_el_yer : Anim.sut_sag_ayak;
        if (Game.is2D) a = isBallHandHold ? Anim.d2_k_top_at_el : Anim.d2_sut_sag_ayak;
        PlayAnim(a, 1f);
        // The player stops while kicking.
        Stand();
    }

    public void CancelAction()
    {
        // Clears the pending kick and its after-callback, so neither fires.
        _action = BallControlType.none;
        _afterTime = 0f;
    }

    // the player gets the ball at his feet (or in his hands)
    public void TakeBall(bool hands)
    {
        // Hands and feet are exclusive: a held ball is not dribbled.
        ballControl.isDribbling = !hands;
        ballControl.isHandHold = hands;
        ballControl.controlTime = Time.time;
        ballControl.type = hands ? BallControlType.jumpAndControl : BallControlType.control;
        ball.SetOwner((BasePlayer)this);
        ball.Stop();
        // Kinematic with zero velocity, so physics does not move the ball while HoldBall places
        // it.
        ball.mRigidbody.isKinematic = true;
        ball.mRigidbody.velocity = Vector3.zero;
        // After 0.25 s Loop clears the control type and raises onAfterBallControl.
        _controlEnd = Time.time + 0.25f;
        dribblingTime = 0f;
        // Places the ball right away so it sits at the feet or hands this frame.
        HoldBall();
        if (onBallControl != null) onBallControl(ballControl.type, lastAnim);
    }

    // the ball leaves the player without a kick (tackle, end of play)
    public void DropBall(Vector2 push)
    {
        // Read before the flags clear, so the push applies only when the player really had the
        // ball; a pending kick is cancelled either way.
        bool had = isBallDribbling || isBallHandHold;
        ballControl.isDribbling = false;
        ballControl.isHandHold = false;
        CancelAction();
        if (!had) return;
        ball.mRigidbody.isKinematic = false;
        // push x and y become world x and z, with no vertical speed.
        ball.mRigidbody.velocity = new Vector3(push.x, 0f, push.y);
    }

    void HoldBall()
    {
        Vector2 p = ballPoint;
        float h = isBallHandHold ? 1.1f : ball.minHeight;
        // Outside GameState.Continue a ball at the feet is not moved, but one in the hands still
        // is.
        if (Game.system.state != GameState.Continue && isBallDribbling) return;
        ball.position = new Vector3(p.x, h, p.y);
        if (objBall != null) objBall.position = ball.position;
    }
    #endregion

    public virtual void Loop()
    {
        float dt = Time.deltaTime;
        // _action is cleared before the callback runs, so each kick fires once.
        if (_action != BallControlType.none && Time.time >= _actionTime)
        {
            BallControlType a = _action;
            _action = BallControlType.none;
            if (onBallShot != null) onBallShot(a, lastAnim);
            // onAfterBallShot follows 0.3 s later and is always passed shot, even after a throw.
            _afterTime = Time.time + 0.3f;
        }
        else if (_afterTime > 0f && Time.time >= _afterTime)
        {
            _afterTime = 0f;
            if (onAfterBallShot != null) onAfterBallShot(BallControlType.shot, lastAnim);
        }
        // E.g. TakeBall at 10.0 sets _controlEnd to 10.25. The first Loop at or after 10.25 clears
        // the type and passes control to onAfterBallControl, even for a catch in the hands.
        if (ballControl.type != BallControlType.none && _controlEnd <= Time.time)
        {
            ballControl.type = BallControlType.none;
            if (onAfterBallControl != null) onAfterBallControl(BallControlType.control, lastAnim);
        }
        if (_jumpEnd > 0f && Time.time >= _jumpEnd)
        {
            // Reset before the callback so it fires once.
            _jumpEnd = 0f;
            if (onAfterJump != null) onAfterJump(BallControlType.jumpAndControl, lastAnim);
        }

        if (IsPhysicalAnimPlaying())
        {
            // During a physical animation there is no Move or Animate. The body slides only until
            // _slideEnd; e.g. slide (2, 0) for 0.5 s moves about 1 unit.
            if (_slideEnd > Time.time) position2d += _slide * dt;
        }
        else
        {
            Move(dt);
            // While a kick is pending, Animate does not replace the kick clip.
            if (_action == BallControlType.none) Animate();
        }
        // Runs last so the ball follows this frame's movement.
        if (isBallDribbling || isBallHandHold) HoldBall();
    }
}
