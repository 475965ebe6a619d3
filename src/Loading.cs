/*
 * Shows a modal loading overlay through one static instance that OnAwake records and closes, with
 * a spinner image that turns while the overlay is visible. The one-argument Show sets the text,
 * resets the spinner and sets opacities. The timed overload calls it, and from the JQ.Fade
 * callback it schedules JQ.Trigger with the given time. That callback runs the caller's callback
 * and then closes the overlay unless afterClose is false.
 */
using UnityEngine;
using Bitverse.Unity.Gui;

public class Loading : BaseGUIMenu
{
    private static Loading _current;
    private BitControl _label;
    private BitControl _loading;

    public Loading()
    {
    }

    protected override void OnAwake()
    {
        _current = this;
        Close();
    }

    protected override void OnStart()
    {
        _label = control.FindControl("label");
        _loading = control.FindControl("img_loading");
    }

    protected override void OnShow()
    {
        control.Stage.activeWindow = window;
    }

    protected override void OnClose()
    {
        control.Stage.activeWindow = null;
    }

    private void Update()
    {
        // At 100 per second a 60 fps frame of about 0.0167 s adds about 1.67 to the angle.
        if(control.Visible)
            _loading.RotationAngle += 100f * Time.deltaTime;
    }

    public static void Show(string text, float time, NotifyEvent callback = null, bool afterClose = true)
    {
        Show(text);
        JQ.Fade(_current.control, 0f, 0.8f, 0.8f, delegate (BitControl a)
        {
            JQ.SetOpacity(_current._label, 1f, true);
            JQ.Trigger(time, delegate (BitControl b)
            {
                if (callback != null)
                {
                    callback();
                }
                // With afterClose false the overlay stays up until the caller calls Hide.
                if (afterClose)
                {
                    _current.Close();
                }
            }, null);
        });
    }

    public static void Show(string text)
    {
        _current.Show();
        // Reset so each showing starts the spinner from the same angle.
        _current._loading.RotationAngle = 0f;
        _current._label.FindControl("text").Text = text;
        JQ.SetOpacity(_current.control, 0.8f, true);
        JQ.SetOpacity(_current._label, 1f, true);
    }

    public static void Hide()
    {
        _current.Close();
    }
}
