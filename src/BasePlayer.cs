/*
 * Represents one footballer on the pitch, built on PlayerController. Initialize must run first: it
 * creates the player's stats, tactics, position data, commands, analysis and replay recorder,
 * routes the controller's ball and jump callbacks to the commands object, and scales the player's
 * physical attributes into movement values. The recorder callbacks save and restore the transform
 * and animation around a replay, and GetNetworkData and NetworkUpdate move the same state across
 * the network. Other members keep a list of helper teammates, dress the model from team data,
 * pause the player with Wait and leave footprints in snow.
 */
using System.Collections.Generic;
using UnityEngine;
using Stats;

public class BasePlayer : PlayerController
{
    private PlayerStats _stats;
    private PlayerTactics _tactic;
    private PlayerPositionData _pd;
    private BaseTeam _team;
    private PlayerCommands _cmd;
    private AnalysisManager _analysis;
    private List<HelperData> _helpers;
    /// <summary>
    /// Game time until which isWaiting is true; set by Wait.
    /// </summary>
    private float _waitTime;

    public Player info;
    public NotifyEvent trigger;
    public BasePlayer helperPlayer;
    public BasePlayer markingPlayer;
    public BallAction ballAction;
    public TextMesh numText;

    private Vector2 _lastFootprintPosition;

    public BaseTeam team
    {
        get { return _team; }
    }

    public List<HelperData> helpers
    {
        get { return _helpers; }
    }

    public BaseTeam rivalTeam
    {
        get { return _team.rivalTeam; }
    }

    public PositionManager pm
    {
        get { return _team.pm; }
    }

    public TeamVectors vector
    {
        get { return _team.vector; }
    }

    public TeamZones zone
    {
        get { return _team.zone; }
    }

    public TeamZones rivalZone
    {
        get { return _team.rivalTeam.zone; }
    }

    public PlayerData data
    {
        get { return info.data; }
    }

    public PlayerStats stats
    {
        get { return _stats; }
    }

    public PlayerTactics tactic
    {
        get { return _tactic; }
    }

    public PlayerPositionData pd
    {
        get { return _pd; }
    }

    public PlayerCommands cmd
    {
        get { return _cmd; }
    }

    public TransformRecorder rec
    {
        get { return _rec; }
    }

    public AnalysisManager analysis
    {
        get { return _analysis; }
    }

    public bool isWaiting
    {
        get { return _waitTime > Time.time; }
    }

    public float goalDistance
    {
        get { return Distance(zone.goalCentre); }
    }

    public float goalXDistance
    {
        // Distance measured along the x axis only, unlike goalDistance.
        get { return Geom.XDistance(zone.goalCentre, position2d); }
    }

    public float rivalGoalDistance
    {
        get { return Distance(rivalZone.goalCentre); }
    }

    public float rivalGoalXDistance
    {
        get { return Geom.XDistance(rivalZone.goalCentre, position2d); }
    }

    public void Initialize(Player inf)
    {
        info = inf;
        id = inf.data.per.id;
        _stats = new PlayerStats(this);
        _tactic = new PlayerTactics();
        _pd = new PlayerPositionData(this);
        _cmd = new PlayerCommands(this);
        _analysis = new AnalysisManager(this, 0.25f);
        _helpers = new List<HelperData>();
        _rec = new TransformRecorder();
        _rec.OnPlayKey = OnPlayKey;
        _rec.OnCreateKey = OnCreateKey;
        _rec.OnStartReplay = OnStartReplay;
        _rec.OnStopReplay = OnStopReplay;

        ballControl = new BallControl();
        // The controller's ball and jump events are handled by the commands object built above.
        onBallShot = _cmd.OnBallShot;
        onAfterBallShot = _cmd.OnAfterBallShot;
        onBallControl = _cmd.OnBallControl;
        onAfterBallControl = _cmd.OnAfterBallControl;
        onAfterJump = _cmd.OnAfterJump;

        // Each attribute is scaled so that a value of 25 gives 11, 10 and 18. A speed of 20, for
        // example, gives pSpeed 8.8.
        pSpeed = 11f * data.phys.speed / 25f;
        pAcceleration = 10f * data.phys.acceleration / 25f;
        pDeceleration = 18f * data.phys.balance / 25f;

        // Clears state so a player object can be initialised again for a new match.
        _stats.ClearStats();
        _rec.ClearKeys();
        _analysis.Reset();

        if (numText != null)
        {
            numText.text = info.number.ToString();
        }
    }

    public void LoadAnimations()
    {
        LoadModelAnimations("idle");
        LoadModelAnimations("walk");
        LoadModelAnimations("shot");
        LoadModelAnimations("dribble");
        // The goalkeeper set depends on the tactic's main position, which must already be
        // assigned.
        if (isGkPlayer)
        {
            LoadModelAnimations("gk");
        }
    }

    public void OnStartReplay()
    {
        _rec.oldAnim = lastAnim;
        _rec.oldAnimSpeed = lastAnimSpeed;
        _rec.oldAnimTime = GetAnimTime(lastAnim);
        _rec.oldPosition = transform.position;
        _rec.oldRotation = transform.eulerAngles;
    }

    public void OnStopReplay()
    {
        transform.position = _rec.oldPosition;
        transform.eulerAngles = _rec.oldRotation;
        ReplayAnim(_rec.oldAnim, _rec.oldAnimTime);
        SetAnimSpeed(_rec.oldAnim, _rec.oldAnimSpeed);
        StopAnim();
    }

    TransformKeyFrame OnCreateKey()
    {
        return new TransformKeyFrame(transform.position, transform.eulerAngles, objHead.eulerAngles, lastAnim, GetAnimTime(lastAnim));
    }

    void OnPlayKey(TransformKeyFrame key)
    {
        transform.position = key.position;
        transform.eulerAngles = key.rotation;
        // The head is placed on the body's head point, while its rotation comes from the key.
        objHead.transform.position = head.position;
        objHead.transform.eulerAngles = key.rotation2;
        ShadowLoop();
        // Keys with no animation time leave the current animation untouched.
        if (key.animTime > 0f)
        {
            ReplayAnim(key.anim, key.animTime);
        }
    }

    public PlayerPackage GetNetworkData()
    {
        PlayerPackage package = new PlayerPackage();
        package.id = id;
        package.bodyRotation = transform.eulerAngles.y;
        package.headRotation = objHead.eulerAngles.y;
        package.position = position2d;
        package.animated = IsPlaying();
        // During a replay, the animSpeed field carries the replay animation time. NetworkUpdate
        // reads it back as a time when isReplay is set.
        if (_rec.isReplay)
        {
            package.anim = _repLastAnim;
            package.animSpeed = _repLastAnimTime;
        }
        else
        {
            package.anim = lastAnim;
            package.animSpeed = lastAnimSpeed;
        }
        return package;
    }

    public void NetworkUpdate(PlayerPackage package, bool isReplay)
    {
        position2d = package.position;
        objHead.eulerAngles = new Vector3(0f, package.headRotation, 0f);
        transform.eulerAngles = new Vector3(0f, package.bodyRotation, 0f);
        // Matches the movement direction to the received facing.
        SetGoDirection(lookDirection2d);
        if (isReplay)
        {
            if (package.animated)
            {
                ReplayAnim(package.anim, package.animSpeed);
            }
        }
        else if (package.animated)
        {
            PlayAnim(package.anim, package.animSpeed);
        }
    }

    public void UpdateHeadPosition()
    {
        objHead.position = head.position;
    }

    public void AddHelper(HelperData data)
    {
        // Skips an entry that is already in the list.
        if (!_helpers.Contains(data))
        {
            _helpers.Add(data);
        }
    }

    public void AddHelper(BasePlayer player, int maxLevel, int minLevel)
    {
        HelperData data = new HelperData();
        data.player = player;
        data.maxLevel = maxLevel;
        data.minLevel = minLevel;
        // Adds the entry with no duplicate check, so one player can appear more than once with
        // different level ranges.
        _helpers.Add(data);
    }

    public bool InGameArea(float myGoalDistanceLimit, float rivalGoalDistanceLimit)
    {
        // Both limits are strict: a player exactly at a limit is outside.
        return (goalXDistance > myGoalDistanceLimit && rivalGoalXDistance > rivalGoalDistanceLimit);
    }

    public bool IsHelperPlayer(BasePlayer player)
    {
        foreach (HelperData helperData in _helpers)
        {
            if (helperData.player == player) return true;
        }

        return false;
    }

    public bool IsHelperPlayer(BasePlayer player, int level)
    {
        foreach (HelperData helperData in _helpers)
        {
            // Level bounds are inclusive. Any of the player's entries whose range covers the level
            // makes this true.
            if (helperData.player == player && helperData.minLevel <= level && helperData.maxLevel >= level)
            {
                return true;
            }
        }

        return false;
    }

    public HelperData GetHelperData(BasePlayer player)
    {
        foreach (HelperData helperData in _helpers)
        {
            // Returns the first entry for the player, or null when there is none.
            if (helperData.player == player) return helperData;
        }

        return null;
    }

    public void DefineTeam(BaseTeam Team)
    {
        _team = Team;
    }

    public bool isMainPos(MainPos pos)
    {
        return (_tactic.mainPosition == pos);
    }

    public bool isGkPlayer
    {
        get { return (_tactic.mainPosition == MainPos.G); }
    }

    public bool isTacticPos(TacticPos pos)
    {
        return (_tactic.position == pos);
    }

    public void LoadHead()
    {
        // Loads the head prefab whose resource name is built from the player's head value and
        // parents it to the body.
        objHead = (GameObject.Instantiate(DataFile.LoadResObj("heads/h" + data.per.head)) as GameObject).transform;
        objHead.parent = transform;
    }

    public void SetupSkin()
    {
        SetMatColor("skin", data.per.GetSkinColor());
        SetMatColor("hand", data.per.GetSkinColor());
        try
        {
            // Slot 0 gets the face texture picked by skin tone and slot 1 the hair colour; any
            // exception here is discarded.
            objHead.GetComponent<Renderer>().materials[0].mainTexture = GameLoader.current.faces[(int)data.per.skin];
            objHead.GetComponent<Renderer>().materials[1].color = data.per.GetHairColor();
        }
        catch { }
    }

    public void SetupUniform()
    {
        SetMatColor("shoe", PlayerMats.RandomShoeColor());
        if (isMainPos(MainPos.G))
        {
            SetMatColor("hand", Color.black);
            SetMatTexture("uniform", DataFile.LoadResTexture("uniforms/duz_1"));
            // Goalkeepers get a randomly chosen colour from a separate pair for each side,
            // independent of the team kit.
            if (Game.homeTeam == team)
            {
                Color uniformColor = Geom.RandomResult0() ? Color.grey : Color.magenta;
                SetMatColor("uniform", uniformColor);
                SetMatColor("socks", uniformColor);
            }
            else
            {
                Color uniformColor = Geom.RandomResult0() ? Trans.MakeColor(250, 150, 0, 255) : Trans.MakeColor(0, 228, 255, 255);
                SetMatColor("uniform", uniformColor);
                SetMatColor("socks", uniformColor);
            }
        }
        else if (team.data.activeUniform == 1)
        {
            SetMatTexture("uniform", team.data.uniform1Texture);
            // A clear kit colour means none is set: socks take the code-based colour and the
            // texture's own colour stays. Otherwise the colour covers both socks and uniform.
            if (team.data.uniform1Color == Color.clear)
            {
                SetMatColor("socks", DataTeam.MakeColor(team.data.forma1_renk));
            }
            else
            {
                SetMatColor("socks", team.data.uniform1Color);
                SetMatColor("uniform", team.data.uniform1Color);
            }
        }
        else
        {
            SetMatTexture("uniform", team.data.uniform2Texture);
            if (team.data.uniform2Color == Color.clear)
            {
                SetMatColor("socks", DataTeam.MakeColor(team.data.forma2_renk));
            }
            else
            {
                SetMatColor("socks", team.data.uniform2Color);
                SetMatColor("uniform", team.data.uniform2Color);
            }
        }
    }

    public void SetupUniform2d()
    {
        Transform body = Trans.GetChild(this, "body");
        if (isMainPos(MainPos.G))
        {
            if (Game.homeTeam == team)
            {
                Color color = Geom.RandomResult0() ? Color.grey : Color.magenta;
                body.GetComponent<Renderer>().materials[0].color = color;
                body.GetComponent<Renderer>().materials[1].color = color;
            }
            else
            {
                Color color = Geom.RandomResult0() ? Trans.MakeColor(250, 150, 0, 255) : Trans.MakeColor(0, 228, 255, 255);
                body.GetComponent<Renderer>().materials[0].color = color;
                body.GetComponent<Renderer>().materials[1].color = color;
            }
        }
        else if (team.data.activeUniform == 1)
        {
            Color color = team.data.uniform1Color;
            if (color == Color.clear) color = DataTeam.MakeColor(team.data.forma1_renk);
            body.GetComponent<Renderer>().materials[0].color = color;
            body.GetComponent<Renderer>().materials[1].color = color;
        }
        else
        {
            Color color = team.data.uniform2Color;
            if (color == Color.clear) color = DataTeam.MakeColor(team.data.forma2_renk);
            body.GetComponent<Renderer>().materials[0].color = color;
            body.GetComponent<Renderer>().materials[1].color = color;
        }
        Color c = body.GetComponent<Renderer>().materials[0].color;
        // The number is black on light shirts and white on dark ones. For example, yellow (1, 1,
        // 0) averages 0.67, so it gets black.
        if ((c.r + c.g + c.b) / 3f > 0.4f)
        {
            numText.color = Color.black;
        }
        else
        {
            numText.color = Color.white;
        }
    }

    void ShadowLoop()
    {
        // In snow a footprint is placed each time the player moves more than 2 units from the last
        // one, turned to the body's heading.
        if (Game.havaDurum == Weather.snow && Distance(_lastFootprintPosition) > 2f)
        {
            _lastFootprintPosition = position2d;
            GameObject obj = (GameObject.Instantiate(Game.footShadowPref)) as GameObject;
            obj.transform.position = Geom.V2ToV3(_lastFootprintPosition, 0f);
            Trans.roll(obj.transform, transform.eulerAngles.y, false);
        }
    }

    public override void Loop()
    {
        base.Loop();
        ShadowLoop();
    }

    public void Wait(float duration, NotifyEvent Trigger = null)
    {
        // isWaiting stays true for duration seconds; the trigger is only stored here.
        _waitTime = Time.time + duration;
        trigger = Trigger;
    }

    public string GetGoals()
    {
        string text = string.Empty;
        foreach (PositionInfo pos in stats.goals)
        {
            text += (pos.info == string.Empty ? string.Empty : pos.info + " ") + pos.minute + "', ";
        }
        // Drops the trailing separator. For example, goals at 12 and 40 without info give "12',
        // 40'".
        return text.Trim().Trim(',');
    }
}

/// <summary>
/// Describes a helper teammate and the inclusive level range in which it applies.
/// </summary>
public class HelperData
{
    public float rate;
    public int maxLevel;
    public int minLevel;
    public BasePlayer player;
}
