/*
 * Drives the kick power bar as a Unity component. Awake finds the "_bar" and "_text" children and
 * hides the bar, and Show makes it visible at zero. GetNetworkData and NetworkUpdate carry the
 * visibility and percent in a ShotBarPackage, so another view can mirror the bar.
 */
using UnityEngine;
using Bitverse.Unity.Gui;

// Power bar shown while a kick key is held
public class ShotBar : MonoBehaviour
{
    public static ShotBar current;

    BitControl _control, _bar, _text;
    float _percent;

    void Awake()
    {
        current = this;
        _control = GetComponent<BitControl>();
        _bar = _control.FindControl("_bar");
        _text = _control.FindControl("_text");
        _control.Visible = false;
    }

    public void Show(BasePlayer player)
    {
        _control.Visible = true;
        UpdateBar(0);
    }

    public void Hide()
    {
        _control.Visible = false;
    }

    public void UpdateBar(float percent)
    {
        // The percent is clamped to 0..100. For example, 50 on a 200-wide control gives a 100-wide
        // bar and "POWER 50%".
        _percent = Mathf.Clamp(percent, 0, 100);
        _bar.Size = new Size(_control.Size.Width * _percent / 100f, _control.Size.Height);
        _text.Text = "POWER " + Mathf.RoundToInt(_percent) + "%";
    }

    public ShotBarPackage GetNetworkData()
    {
        ShotBarPackage p = new ShotBarPackage();
        p.visible = _control.Visible;
        p.percent = _percent;
        return p;
    }

    public void NetworkUpdate(ShotBarPackage p)
    {
        _control.Visible = p.visible;
        // A hidden bar keeps its last fill until it is shown again with a new percent.
        if (p.visible) UpdateBar(p.percent);
    }
}
