/*
 * Shows a popup panel describing one match event (title, player name, photo, icon and info line),
 * fades it in, holds it for a given time, fades it out and then fires an optional callback. Awake
 * looks up the child controls that both Show overloads fill. Show sets the opacity to zero and
 * raises `_startShowing`. Update then steps the opacity up each frame, counts down `_period`, and
 * calls StartClosing, which fades the panel out and hides it. A goal also plays a sprite for three
 * seconds, and the fade waits until it ends; the replay sprite is switched on and off separately
 * through ReplayAnim.
 */
using UnityEngine;
using System.Collections.Generic;
using Bitverse.Unity.Gui;

public class EventController : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so other classes reach the panel through the instance that woke last.
    /// </summary>
    public static EventController current;

    public BitSprite goalAnim;
    public BitSprite replayAnim;
    public List<Texture> icons;

    private BitControl _control;
    private BitControl _photo;
    private BitControl _eventName;
    private BitControl _eventInfo;
    private BitControl _eventIcon;
    private BitControl _eventPlayer;
    private float _alpha;
    private float _period;
    private float _goalAnimPeriod;
    private bool _startShowing;
    private bool _startClosing;
    private NotifyEvent _callBack;
    /// <summary>
    /// Only the EventInfo overload of Show sets this; the string overload leaves the previous event
    /// in place.
    /// </summary>
    private EventInfo _lastEvent;

    #region Controls
    public BitControl control
    {
        get { return _control; }
    }
    #endregion


    public EventInfo lastEvent
    {
        get { return _lastEvent; }
    }


    #region Unity Functions
    void Awake()
    {
        current = this;
        _control = GetComponent<BitControl>();
        // The child controls are looked up by name once, so Show must not run before Awake.
        _photo = _control.FindControl("_photo");
        _eventName = _control.FindControl("_name");
        _eventInfo = _control.FindControl("_info");
        _eventIcon = _control.FindControl("_icon");
        _eventPlayer = _control.FindControl("_player");


        goalAnim.Visible = false;
        // ReplayAnim returns early when the visibility already matches, so this only changes the
        // frame timing if the sprite starts out visible.
        ReplayAnim(false);
    } // Awake
    

    void StartGoalAnim()
    {
        // Update counts this three-second timer down, and the fade-in stays held back until it
        // runs out.
        _goalAnimPeriod = 3.0f;
        goalAnim.Visible = true;
        goalAnim.TimeBetweenFrames = 0.1f;
    }

    public void ReplayAnim(bool isPlay)
    {
        // Skipping a call that matches the current state keeps the frame interval from being reset
        // on every call.
        if (replayAnim.Visible == isPlay) return;

        replayAnim.Visible = isPlay;

        if(isPlay) {
            // The interval is 0.5 while playing and -1 while hidden.
            replayAnim.TimeBetweenFrames = 0.5f;
        }
        else {
            replayAnim.TimeBetweenFrames = -1f;
        }

    }

    void Update()
    {
        // Everything below stalls while the panel is hidden; Show makes it visible again.
        if (!_control.Visible) return;

        // While the goal sprite runs, the fade and the countdown wait. The tick on which the timer
        // drops below zero hides the sprite and still returns, so the fade-in starts on the next
        // frame.
        if (goalAnim.Visible && _goalAnimPeriod > 0)
        {
            _goalAnimPeriod -= Time.deltaTime;
            if (_goalAnimPeriod < 0)
            {
                goalAnim.Visible = false;
            }
            return;
        }


        if (_startShowing)
        {
            // The step is fixed per frame and not scaled by time. Fading in takes about 26 frames
            // (26 × 0.04 = 1.04 is clamped to 1), and fading out at 0.01 takes about 100 frames.
            _alpha += (0.04f);
            if (_alpha > 1f)
            {
                _alpha = 1f;
                _startShowing = false;
            }
            SetOpacity(_alpha);
        }
        else
            if (_startClosing)
            {
                _alpha -= (0.01f);
                if (_alpha < 0f)
                {
                    _alpha = 0f;
                    _startClosing = false;
                    // Hiding the control also stops Update through the check at the top.
                    _control.Visible = false;
                }
                SetOpacity(_alpha);
            }
            else if (_period > 0)
            {
                _period -= Time.deltaTime;
                if (_period < 0f)
                {
                    StartClosing();
                    if (_callBack != null) _callBack();
                }
            }
    } // Update

    #endregion



    /// <summary>
    /// This is a linear search by texture name that returns the first match, or null if no texture
    /// has that name.
    /// </summary>
    private Texture GetIcon(string iconName)
    {
        foreach (Texture t in icons)
            if (t.name == iconName)  return t;

        return null;
    } // GetIcon

    void StartClosing()
    {
        // Closing always restarts from full opacity, so a fade-in still in progress jumps to
        // opaque.
        _alpha = 1.0f;
        _startShowing = false;
        _startClosing = true;
        _control.Visible = true;
        SetOpacity(_alpha);
    } // StartClosing

    void SetOpacity(float value)
    {
        // By default Unity's GetComponentsInChildren skips inactive children, and it can also
        // return the root control, which is set again below.
        BitControl[] childs = _control.GetComponentsInChildren<BitControl>();
        foreach (BitControl child in childs)
        {
            Color c = child.Color;
            c.a = value;
            child.SetColor(c);
        }

        Color c2 = _control.Color;
        c2.a = value;
        _control.SetColor(c2);
    } // SetOpacity


    /// <summary>
    /// This overload clears the player text but keeps the old photo. If the event name ends up
    /// empty, the fields still change but no fade-in starts.
    /// </summary>
    public void Show(string eventName, string infoText, 
                     string iconName, float period, NotifyEvent callBack = null)
    {
        _period = period;

        _eventName.Text = eventName;
        _eventPlayer.Text = string.Empty;
        _eventInfo.Text = infoText;
        _eventIcon.Image = GetIcon(iconName);
        _callBack = callBack;

        if (_eventName.Text != string.Empty)
        {
            _alpha = 0;
            _startShowing = true;
            _startClosing = false;
            _control.Visible = true;
            SetOpacity(_alpha);
        }
    }

    /// <summary>
    /// Every field is cleared first, so a state with no branch below leaves the title empty and the
    /// panel is not shown. The period and the callback are still replaced in that case.
    /// </summary>
    public void Show(EventInfo info, float period, NotifyEvent callBack = null)
    {
        _lastEvent = info;
        _period = period;

        _photo.Image = null;
        _eventName.Text = string.Empty;
        _eventPlayer.Text = string.Empty;
        _eventInfo.Text = string.Empty;
        _eventIcon.Image = null;
        _callBack = callBack;

        // The title gets a card suffix. For example, a penalty with a red card reads "PENALTY -
        // Red Card" with the "rcard" icon, and a foul with no card shows the whistle icon.
        if (info.state == GameState.Freekick || info.state == GameState.Penalty)
        {
            _photo.Image = info.actionOwner.data.per.photo;
            _eventPlayer.Text = info.actionOwner.data.per.surname.ToUpper();
            string s = string.Empty;
            if (info.state == GameState.Penalty)
            {
                _eventName.Text = "PENALTY";
            }
            else {
                _eventName.Text = "FOUL";
            }
                        
            Texture icon = null;
            if (info.cardState == CardState.yellow) { 
                icon = GetIcon("ycard");
                s += " - Yellow Card";
            }
            else
            if (info.cardState == CardState.red) { 
                icon = GetIcon("rcard");
                s += " - Red Card";
            }
            else
            if (info.cardState == CardState.yellowToRed) { 
                icon = GetIcon("yrcard");
                s += " - 2 Yellow Card > Red Card";
            }
            else icon = GetIcon("whistle");

            _eventName.Text += s;
            _eventIcon.Image = icon;
        }
        else
        if (info.state == GameState.Corner)
        {
            _eventName.Text = "CORNER";
            _photo.Image = info.actionOwner.data.per.photo;
            _eventPlayer.Text = info.actionOwner.data.per.surname.ToUpper();
            _eventIcon.Image = GetIcon("corner");
        }
        else
        if (info.state == GameState.Offside)
        {
            _eventName.Text = "OFFSIDE";
            // Offside shows the `affected` player rather than `actionOwner`.
            _photo.Image = info.affected.data.per.photo;
            _eventPlayer.Text = info.affected.data.per.surname.ToUpper();
            _eventIcon.Image = GetIcon("offside");
        }
        else if (info.state == GameState.Goal)
        {
            _eventName.Text = "GOAL";
            // A goal in period 3 is labelled as a golden goal.
            if (Game.system.period == 3) _eventName.Text = "GOLDEN GOAL";

            _photo.Image = info.actionOwner.data.per.photo;
            _eventPlayer.Text = info.actionOwner.data.per.surname.ToUpper();
            _eventIcon.Image = GetIcon("icon_ball");
            // The goal sprite starts here, and Update holds the text panel's fade-in back for its
            // three seconds.
            StartGoalAnim();
        }
        else if (info.state == GameState.HalfTime)
        {
            _eventName.Text = "HALF TIME";
            _eventIcon.Image = GetIcon("whistle");
            // The result reads, for example, "HOME  2 - 1  AWAY", with two spaces around the
            // score.
            _eventInfo.Text = Game.homeTeam.data.ad.ToUpper() + "  " + 
                             Game.homeTeam.stats.score + " - " + 
                             Game.awayTeam.stats.score + "  " + 
                             Game.awayTeam.data.ad.ToUpper();
        }
        else if (info.state == GameState.FullTime || 
                 info.state == GameState.ExtraTime)
        {
            _eventName.Text = "FULL TIME";
            _eventIcon.Image = GetIcon("whistle");
            _eventInfo.Text = Game.homeTeam.data.ad.ToUpper() + "  " + 
                              Game.homeTeam.stats.score + " - " + 
                              Game.awayTeam.stats.score + "  " + 
                              Game.awayTeam.data.ad.ToUpper();
        }


        if(_eventName.Text != string.Empty) {
            _alpha = 0;
            _startShowing = true;
            _startClosing = false;
            _control.Visible = true;
            SetOpacity(_alpha);
        }
    }
}
