/*
 * Runs the match ball's physics, visuals and synchronisation. Shot turns a speed, an angle in
 * degrees and a target into a launch velocity, stores the details in the shared BallShotInfo, and
 * predicts a fall point through CalcFallParams; OnCollisionEnter recomputes that prediction after
 * every hit. On a host or offline game, LateUpdate stops slow ground balls, moves between physics
 * and dribbling, fades the glow, and makes the detached skin, shadow and glow follow the body.
 * Clients instead apply BallPackage snapshots in NetworkUpdate, and replays drive the ball through
 * the TransformRecorder callbacks. SetOwner must be called before LateUpdate, because the
 * dribbling properties read the owner on every frame.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;
using Stats;

public class BaseBall : BaseObject
{
    private MoveState _moveState;
    private BasePlayer _owner;
    /// <summary>
    /// Shot and collision data, shared with the player command classes through shotInf.
    /// </summary>
    private BallShotInfo _shotInf;
    private TransformRecorder _rec;

    public AudioClip[] shots;
    public AudioClip pole;
    public AudioClip panel;
    public Transform skin;
    public Transform shadow;
    public Rigidbody mRigidbody;
    public SphereCollider mCollider;
    public SphereCollider mCollider2;
    public ParticleSystem glowObj;
    /// <summary>
    /// Gravity used in CalcFallParams to predict flight time and peak height.
    /// </summary>
    public float hFactor = 9.8f;
    /// <summary>
    /// Resting height of the ball. Below it a slow ball counts as grounded, and Shot and
    /// ResetHeight raise the ball to it.
    /// </summary>
    public float minHeight = 0.22f;
    public float colliderRadius = 0.2f;
    private Vector2 _lasthadowPosition;
    /// <summary>
    /// Speed from the last network package, set only by NetworkUpdate.
    /// </summary>
    public float speedNetwork;

    public BasePlayer owner
    {
        get { return _owner; }
    }

    public MoveState moveState
    {
        get { return _moveState; }
    }

    public BallShotInfo shotInf
    {
        get { return _shotInf; }
    }

    public TransformRecorder rec
    {
        get { return _rec; }
    }

    void Awake()
    {
        _shotInf = new BallShotInfo();
        _rec = new TransformRecorder();
        _rec.OnPlayKey = OnPlayKey;
        _rec.OnCreateKey = OnCreateKey;
        _rec.OnStartReplay = OnStartReplay;
        _rec.OnStopReplay = OnStopReplay;

        // Detaches these objects so they stop following the rigidbody's transform. LateUpdate,
        // NetworkUpdate and OnPlayKey place them by hand, and Destroy has to remove them one by
        // one.
        skin.parent = null;
        shadow.parent = null;
        glowObj.transform.parent = null;
        glowObj.Stop();
    }

    void Start()
    {
        // A client does not simulate the ball: it stays kinematic without its main collider, and
        // its position comes from NetworkUpdate.
        if (Game.IsClientMode())
        {
            mRigidbody.isKinematic = true;
            mCollider.enabled = false;
        }
    }

    public void OnStartReplay()
    {
        _rec.oldPosition = transform.position;
        _rec.oldRotation = transform.eulerAngles;
        _rec.oldKinematic = mRigidbody.isKinematic;
        _rec.oldVelocity = mRigidbody.velocity;
        // Saves the live state so OnStopReplay can restore it, and freezes physics so the replay
        // keys alone move the ball.
        mRigidbody.isKinematic = true;
        // LateUpdate returns early during a replay, so its speed-based alpha fade never runs then;
        // full white is set here instead.
        glowObj.startColor = Color.white;
    }

    public void OnStopReplay()
    {
        glowObj.Stop();
        transform.position = _rec.oldPosition;
        transform.eulerAngles = _rec.oldRotation;
        mRigidbody.isKinematic = _rec.oldKinematic;
        // Velocity is restored only when the body is dynamic again.
        if (!mRigidbody.isKinematic)
        {
            mRigidbody.velocity = _rec.oldVelocity;
        }
    }

    TransformKeyFrame OnCreateKey()
    {
        Vector3 position = transform.position;
        // While dribbling, the recorded position is the owner's ball anchor rather than this
        // transform.
        if (isDribbling) position = _owner.objBall.position;
        return new TransformKeyFrame(position, skin.eulerAngles, glowObj.transform.eulerAngles, glowObj.isPlaying);
    }

    void OnPlayKey(TransformKeyFrame key)
    {
        skin.position = key.position;
        skin.eulerAngles = key.rotation;
        transform.position = key.position;
        // Calls Play or Stop only when the key's showEffect differs from the current glow state.
        if (key.showEffect && !glowObj.isPlaying)
        {
            glowObj.Play();
        }
        else if (!key.showEffect && glowObj.isPlaying)
        {
            glowObj.Stop();
        }
        if (key.showEffect)
        {
            glowObj.transform.position = key.position;
            glowObj.transform.eulerAngles = key.rotation2;
        }
        MoveShadow();
    }

    public BallPackage GetNetworkData()
    {
        BallPackage package = new BallPackage();
        // A replay always reports 10. NetworkUpdate shows the glow only above 10, so clients never
        // glow during a replay, but Rotate still spins the ball.
        if (_rec.isReplay)
        {
            package.speed = 10f;
        }
        else if (isDribbling)
        {
            package.speed = _owner.speed;
        }
        else
        {
            package.speed = speed;
        }
        package.position = position;
        package.glowEffect = glowObj.isPlaying;
        return package;
    }

    public void NetworkUpdate(BallPackage package)
    {
        Vector3 pos = package.position;
        // The direction is taken from the previous position to the snapshot. Zero movement gives a
        // zero vector, which is kept out of shotDirection and the glow facing.
        Vector3 dir = (package.position - position).normalized;
        if (dir != Vector3.zero)
        {
            shotInf.shotDirection = Geom.V3ToV2(dir);
        }
        if (package.glowEffect && package.speed > 10f)
        {
            if (!glowObj.isPlaying)
            {
                glowObj.Play();
            }
            glowObj.transform.position = pos;
            if (dir != Vector3.zero)
            {
                // The glow faces opposite to the motion so that it trails behind the ball.
                glowObj.transform.forward = -dir;
            }
        }
        else
        {
            glowObj.Stop();
        }
        // Stays kinematic so the physics engine does not fight the snapshot positions.
        mRigidbody.isKinematic = true;
        speedNetwork = package.speed;
        position = pos;
        skin.position = pos;
        Rotate(package.speed);
        MoveShadow();
    }

    void LateUpdate()
    {
        // Replays and network clients are moved by OnPlayKey and NetworkUpdate instead.
        if (Game.system.recorder.isReplay) return;
        if (Game.mode == GameMode.multiPlayer && Game.network == NetworkMode.client) return;
        float v = speed;
        Vector3 pos = position;
        float h = pos.y;
        if (!Game.isPause)
        {
            // Only a moving, dynamic ball that is below minHeight and slower than 0.5 is stopped.
            if (_moveState != MoveState.stop && !mRigidbody.isKinematic && h < minHeight && v < 0.5f)
            {
                Stop();
            }
            UpdateDribbleState();
        }
        if (glowObj.isPlaying)
        {
            // The glow ends below speed 10, when a player dribbles or holds the ball, or when a
            // goal is scored.
            if (v < 10f || !isUnowned || Game.system.state == GameState.Goal)
            {
                glowObj.Stop();
            }
            else
            {
                Color color = Color.white;
                // The opacity grows with speed: at 15 it is 0.75, and at 20 or more it is 1 or
                // higher.
                color.a = v / 20f;
                glowObj.startColor = color;
                glowObj.transform.position = pos;
                glowObj.transform.forward = -direction;
            }
        }
        skin.position = pos;
        // A dribbled ball may be kinematic, so the owner's speed drives its spin.
        Rotate(isDribbling ? _owner.speed : v);
        MoveShadow();
    }

    void Rotate(float vel)
    {
        // Spins at 150 × vel degrees per second, for example 300°/s at vel 2. Speeds up to 0.25
        // give no spin.
        if (vel > 0.25f)
        {
            float da = Time.deltaTime * 150f * vel;
            skin.Rotate(Vector3.right, da);
        }
    }

    void MoveShadow()
    {
        Vector3 pos = position;
        float h = pos.y;
        if (Game.is3D)
        {
            // In 3D the shadow sits directly below the ball, just above the ground.
            Vector3 shadowPos = pos;
            shadowPos.y = 0.025f;
            shadow.position = shadowPos;
        }
        else if (Game.is2D)
        {
            Vector3 shadowPos = pos;
            // In 2D height is shown by offsetting the shadow backward by h/1.5 (3 units at h =
            // 4.5) and scaling the skin by 1.4 + 0.08h, which reaches the 2.4 cap at h = 12.5.
            shadowPos -= Vector3.forward * (h / 1.5f);
            shadowPos.y = 0.01f;
            shadow.position = shadowPos;
            float scale = 1.4f + (h * 0.6f / 7.5f);
            if (scale > 2.4f) scale = 2.4f;
            skin.localScale = new Vector3(scale, scale, scale);
        }
    }

    private void UpdateDribbleState()
    {
        // A kinematic ball above the ground that nobody dribbles or holds becomes dynamic again so
        // it falls.
        if (mRigidbody.isKinematic && height > minHeight && isUnowned)
        {
            mRigidbody.isKinematic = false;
        }
        else if (Game.system.state == GameState.Continue && _owner.ballControl.isDribbling)
        {
            // During play, a dribbled ball that leaves the dribble region ends the dribble and
            // returns to physics.
            if (!InDribbleRegion(_owner))
            {
                mRigidbody.isKinematic = false;
                _owner.ballControl.isDribbling = false;
            }
        }
    }

    public bool InDribbleRegion(BasePlayer player)
    {
        // The dribble region is a height under 2.8 and a planar distance under 1.6 from the
        // player.
        return (height < 2.8f && Distance(player.position2d) < 1.6f);
    }

    void OnCollisionEnter(Collision collision)
    {
        if (Game.system.recorder.isReplay) return;
        string name = collision.gameObject.name;
        Vector2 shotDirection = _shotInf.shotDirection;
        float shotSpeed = speed;
        // Any object other than the terrain gives a new prediction that uses the rebound direction
        // and 1.4 times the current speed.
        if (name != "Terrain")
        {
            glowObj.Stop();
            shotDirection = direction2d;
            shotSpeed *= 1.4f;
            if (name == "collider01" || name == "collider02" || name == "collider03")
            {
                // A goal shot that hits one of these colliders is credited to the shooter. It then
                // becomes randomShot, so further hits in the same flight are not credited unless
                // shotType is set again.
                if (shotInf.shotType == ShotType.goalShot)
                {
                    shotInf.shotOwner.team.stats.AddSuccessfulShot(shotInf.shotOwner);
                }

                shotInf.shotType = ShotType.randomShot;
                GetComponent<AudioSource>().clip = pole;
                GetComponent<AudioSource>().Play();
            }
            else if (name == "advPanel")
            {
                GetComponent<AudioSource>().clip = panel;
                GetComponent<AudioSource>().Play();
            }
            else if (name == "collider04" || name == "collider05" || name == "collider06" || name == "collider07")
            {
                // For these colliders, a low, moving ball gets a small upward kick, and its speed
                // is capped at 7 along its current direction.
                if (height < 0.5f && speed > 1f)
                {
                    mRigidbody.velocity += Vector3.up * 1.25f;
                }

                if (speed > 7f)
                {
                    mRigidbody.velocity = direction * 7f;
                }
            }
        }
        else if (_shotInf.shotTime + 0.1f < Time.time)
        {
            if (_shotInf.maxHeight > 0.1f && speed > 2f)
            {
                Vector3 vel = mRigidbody.velocity;
                // The bounce depends on the predicted peak height. For example, a peak of 3 falls
                // in the middle band: vertical × 1.5 and horizontal × 0.8. Higher lobs keep less
                // horizontal speed.
                if (_shotInf.maxHeight < 2f)
                {
                    vel.y *= 2.2f;
                    vel.x *= 0.9f;
                    vel.z *= 0.9f;
                }
                else if (_shotInf.maxHeight < 5f)
                {
                    vel.y *= 1.5f;
                    vel.x *= 0.8f;
                    vel.z *= 0.8f;
                }
                else
                {
                    vel.y *= 1.4f;
                    vel.x *= 0.5f;
                    vel.z *= 0.5f;
                }
                if (vel.y > 12f)
                {
                    vel.y = 12f;
                }
                mRigidbody.velocity = vel;
            }
        }

        if (shotDirection != Vector2.zero)
        {
            skin.forward = Geom.V2ToV3(shotDirection, 0f);
        }
        // The prediction reuses the stored launch angle, not the actual rebound angle.
        CalcFallParams(shotSpeed, _shotInf.shotAngle, shotDirection);
    }

    public void Destroy()
    {
        try
        {
            // The skin and shadow were detached in Awake, so they must be destroyed as well as the
            // ball.
            Destroy(shadow.gameObject);
            Destroy(skin.gameObject);
            Destroy(gameObject);
        }
        catch { }
    }

    public Texture skinTexture
    {
        get { return skin.GetComponent<Renderer>().material.mainTexture; }
        set { skin.GetComponent<Renderer>().material.mainTexture = value; }
    }

    public bool isDribbling
    {
        get { return _owner.isBallDribbling; }
    }

    public bool isHandHold
    {
        get { return _owner.isBallHandHold; }
    }

    public bool isUnowned
    {
        get { return (!isDribbling && !isHandHold); }
    }

    public bool isPassShot
    {
        // True for the five pass shot types.
        get { return (_shotInf.shotType == ShotType.normalPass) || (_shotInf.shotType == ShotType.throughPass) || (_shotInf.shotType == ShotType.wallPass) || (_shotInf.shotType == ShotType.targetPass) || (_shotInf.shotType == ShotType.shotPass); }
    }

    public bool isRandomShot
    {
        // True for random, goal and sprint shots.
        get { return (_shotInf.shotType == ShotType.randomShot || _shotInf.shotType == ShotType.goalShot || _shotInf.shotType == ShotType.sprintShot); }
    }

    public bool isLastShotPass
    {
        // Same pass test as isPassShot, applied to the previous shot type.
        get { return (_shotInf.lastShotType == ShotType.normalPass) || (_shotInf.lastShotType == ShotType.throughPass) || (_shotInf.lastShotType == ShotType.wallPass) || (_shotInf.lastShotType == ShotType.targetPass) || (_shotInf.lastShotType == ShotType.shotPass); }
    }

    public bool isLastShotRandom
    {
        get { return (_shotInf.lastShotType == ShotType.randomShot || _shotInf.lastShotType == ShotType.goalShot || _shotInf.lastShotType == ShotType.sprintShot); }
    }

    public void ResetHeight()
    {
        height = minHeight;
    }

    public float speed
    {
        get { return Geom.VectorLength(mRigidbody.velocity); }
    }

    public Vector3 direction
    {
        get { return mRigidbody.velocity.normalized; }
    }

    public Vector2 direction2d
    {
        get
        {
            Vector3 dir = mRigidbody.velocity.normalized;
            return new Vector2(dir.x, dir.z);
        }
    }

    /// <summary>
    /// Intersects the ray along the current velocity with the ground plane. When Geom finds no
    /// intersection, the stored prediction is returned instead.
    /// </summary>
    public Vector2 GetFallPoint()
    {
        Vector3 pt;
        if (Geom.RayCastPlaneIntersect(position, direction, Vector3.zero, Vector3.up, out pt))
        {
            return new Vector2(pt.x, pt.z);
        }
        return _shotInf.fallPoint;
    }

    public void UpdatePosition(Vector3 v)
    {
        transform.position = v;
        skin.position = v;
    }

    private void CalcFallParams(float shotSpeed, float shotAngle, Vector2 shotDirection)
    {
        // Treats the flight as a drag-free projectile launched at ground level. For speed 20 at
        // 30°: speedX ≈ 17.3, speedY = 10, flight ≈ 2.04 s, range ≈ 35.3 and peak ≈ height + 5.1,
        // which counts as a long shot.
        float cos = Mathf.Cos(Mathf.PI * shotAngle / 180f);
        float sin = Mathf.Sin(Mathf.PI * shotAngle / 180f);
        float speedX = shotSpeed * cos;
        float speedY = shotSpeed * sin;
        float aerialTime = speedY * 2f / hFactor;
        _shotInf.shotDirection = shotDirection;
        _shotInf.fallPoint = position2d + shotDirection * speedX * aerialTime;
        _shotInf.maxHeight = (height + ((speedY * speedY) / (2f * hFactor)));
        _shotInf.longShot = _shotInf.maxHeight > 3f;
        // A fall point outside the game area is pulled back onto its border.
        _shotInf.fallPoint = GetNormalizeShotTarget(position2d, _shotInf.fallPoint);
    }

    private Vector2 GetNormalizeShotTarget(Vector2 shotStart, Vector2 shotTarget)
    {
        // Targets inside the area are returned unchanged. Otherwise the first of the four border
        // edges for which Geom reports a closest point against the shot line supplies the new
        // target.
        if (!Game.system.gameArea.InArea(shotTarget))
        {
            Vector2 closest;
            List<Segment> list = new List<Segment>();
            Segment shotLine = new Segment(shotStart, shotTarget);
            Vector2[] points = Game.system.gameArea.Points;
            list.Add(new Segment(points[0], points[1]));
            list.Add(new Segment(points[1], points[2]));
            list.Add(new Segment(points[2], points[3]));
            list.Add(new Segment(points[3], points[0]));
            foreach (Segment area in list)
            {
                if (Geom.SegmentSegmentClosest(shotLine, area, false, out closest))
                {
                    return closest;
                }
            }
        }
        return shotTarget;
    }

    public void Shot(float speed, float angle, Vector2 target, bool playSound = true)
    {
        float cos = Mathf.Cos(Mathf.PI * angle / 180f);
        float sin = Mathf.Sin(Mathf.PI * angle / 180f);
        float speedX = speed * cos;
        float speedY = speed * sin;
        _shotInf.shotSpeed = speed;
        _shotInf.shotAngle = angle;
        _shotInf.shotStart = position2d;
        _shotInf.shotTarget = target;
        _shotInf.shotTime = Time.time;
        // The distance is measured to the raw target before it is clamped, so it can exceed the
        // distance to the stored target.
        _shotInf.shotDistance = Vector2.Distance(_shotInf.shotStart, _shotInf.shotTarget);
        _shotInf.shotTarget = GetNormalizeShotTarget(position2d, _shotInf.shotTarget);
        // Sets shotDirection first; the launch velocity below is built from that direction.
        CalcFallParams(speed, angle, Geom.Normalize(target - position2d));
        Vector2 horShootVec = _shotInf.shotDirection * speedX;
        Vector3 shootVec = Vector3.Normalize(Vector3.up) * speedY;
        shootVec.x = horShootVec.x;
        shootVec.z = horShootVec.y;
        // Detaches the ball from any holder and clears old spin before physics takes over.
        transform.parent = null;
        mRigidbody.isKinematic = false;
        mRigidbody.angularVelocity = Vector3.zero;
        mRigidbody.velocity = shootVec;
        _moveState = MoveState.moving;
        if (height < minHeight) height = minHeight;
        if (playSound && speed > 14f)
        {
            transform.GetComponent<AudioSource>().clip = shots[Random.Range(0, shots.Length)];
            transform.GetComponent<AudioSource>().Play();
        }
        // The glow needs shotType to already be goalShot when Shot is called, a speed over 18 and
        // a distance over 15.
        if (speed > 18f && shotInf.shotDistance > 15f && shotInf.shotType == ShotType.goalShot)
        {
            glowObj.Play();
        }
        skin.forward = Geom.V2ToV3(_shotInf.shotDirection, 0f);
    }

    public void Stop()
    {
        // Acts only on a dynamic ball; on a kinematic ball moveState is left unchanged.
        if (!mRigidbody.isKinematic)
        {
            _moveState = MoveState.stop;
            mRigidbody.velocity = Vector3.zero;
            mRigidbody.angularVelocity = Vector3.zero;
        }
    }

    public void SetOwner(BasePlayer Owner)
    {
        _owner = Owner;
    }
}
