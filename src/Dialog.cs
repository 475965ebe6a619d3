/*
 * Drives a modal message box through one static instance that OnAwake records and closes at once.
 * The static methods need OnAwake and OnStart to have run first, since _current and _panel are set
 * only there. Show writes the text into "msg", stores an optional callback and runs JQ calls on
 * the window and panel. The close button chains two JQ.Scale calls, and DoClose, reached from the
 * innermost callback, runs the stored callback once before closing. Hide closes without running
 * the callback.
 */
using UnityEngine;
using Bitverse.Unity.Gui;

public class Dialog : BaseGUIMenu
{
    private static Dialog _current;
    private BitControl _panel;
    private NotifyEvent _callBack;

    public Dialog()
    {
    }

    protected override void OnAwake()
    {
        // Every static call goes to whichever instance woke last.
        _current = this;
        Close();
    }

    protected override void OnStart()
    {
        _panel = control.FindControl("panel");
        AddClick("btn close", delegate (object a, MouseEventArgs b)
        {
            JQ.Scale(_current._panel, 1.25f, 1f, delegate (BitControl c)
            {
                JQ.Scale(_current._panel, 0.5f, 2f, delegate (BitControl d)
                {
                    DoClose();
                });
            });
        });
        control.MouseClick += delegate (object a, MouseEventArgs b)
        {
        };
    }

    protected override void OnShow()
    {
        control.Stage.activeWindow = window;
    }

    protected override void OnClose()
    {
        control.Stage.activeWindow = null;
    }

    public static void Show(string text, NotifyEvent callback = null)
    {
        _current.Show();
        // Set after Show(), so a second Show replaces a pending callback without calling it.
        _current._callBack = callback;
        _current._panel.FindControl("msg").Text = text;
        JQ.Fade(_current.control, 0f, 0.8f, 0.8f, delegate (BitControl a)
        {
            JQ.SetOpacity(_current._panel, 1f, true);
        });
        JQ.Scale(_current._panel, 0.25f, 1.25f, 2f, delegate (BitControl a)
        {
            JQ.Scale(_current._panel, 1f, 1f, null);
        });
    }

    private static void DoClose()
    {
        if (_current._callBack != null)
        {
            _current._callBack();
        }
        // Cleared so that a later close or Hide cannot run the same callback again.
        _current._callBack = null;
        _current.Close();
    }

    public static void Hide()
    {
        _current.Close();
    }
}
