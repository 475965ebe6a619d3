/*
 * Runs one shared modal message box through static state. Awake caches the dialog's panel, text
 * and three buttons from this object's BitControl. Show fills in the text, stores the callback,
 * centres the panel and picks which buttons appear. Each click hides the box and passes a yes or
 * no result to the callback. Show and isShowing rely on Awake having run first.
 */
using UnityEngine;
using Bitverse.Unity.Gui;

public class MsgBox : MonoBehaviour
{
    private static BitControl _control;
    private static BitControl _panel;
    private static BitControl _text;
    private static BitControl _btn_yes;
    private static BitControl _btn_no;
    private static BitControl _btn_ok;
    /// <summary>
    /// Replaced on every Show, so a second Show before a click drops the first callback.
    /// </summary>
    private static MsgBoxEvent _callBack;

    private void Awake()
    {
        _control = GetComponent<BitControl>();
        _panel = Gui.GetControl(_control, "panel");
        _text = Gui.GetControl(_control, "text");
        _btn_yes = Gui.GetButton(_control, "btn_yes", Yes_Click);
        _btn_no = Gui.GetButton(_control, "btn_no", No_Click);
        _btn_ok = Gui.GetButton(_control, "btn_ok", Ok_Click);
    }

    private void Yes_Click(object sender, Bitverse.Unity.Gui.MouseEventArgs e)
    {
        _control.Visible = false;
        if (_callBack != null)
            _callBack(true);
    }

    private void No_Click(object sender, Bitverse.Unity.Gui.MouseEventArgs e)
    {
        _control.Visible = false;
        if (_callBack != null)
            _callBack(false);
    }

    private void Ok_Click(object sender, Bitverse.Unity.Gui.MouseEventArgs e)
    {
        _control.Visible = false;
        // Ok reports true, the same as Yes.
        if (_callBack != null)
            _callBack(true);
    }

    public static bool isShowing { get { return _control.Visible; } }

    public static void Show(string msg, MsgBoxBtn btn, MsgBoxEvent callBack = null)
    {
        _text.Text = msg;
        _callBack = callBack;
        _control.Visible = true;
        Vector2 center = new Vector2(Screen.width / 2, Screen.height / 2);
        // On an 800x600 screen with a 300x200 panel, the location is (250, 200).
        _panel.Location = new Point(center.x - _panel.Size.Width / 2, center.y - _panel.Size.Height / 2);
        // Any value other than ok shows Yes and No, but only yesNo and continueCancel relabel
        // them.
        _btn_yes.Visible = !(btn == MsgBoxBtn.ok);
        _btn_no.Visible = !(btn == MsgBoxBtn.ok);
        _btn_ok.Visible = btn == MsgBoxBtn.ok;
        if (btn == MsgBoxBtn.ok) _btn_ok.Text = "Tamam";
        if (btn == MsgBoxBtn.yesNo) { _btn_yes.Text = "Evet"; _btn_no.Text = "Hayır"; }
        if (btn == MsgBoxBtn.continueCancel) { _btn_yes.Text = "Devam"; _btn_no.Text = "Vazgeç"; }
    }

}
