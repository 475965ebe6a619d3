using UnityEngine;
using Bitverse.Unity.Gui;

// On-screen stick of the phone build: a touch inside the pad gives the direction from its centre
public class Joystick : MonoBehaviour
{
    public static Joystick current;
    public BitControl pad;

    void Awake()
    {
        current = this;
    }

    public void Show() { pad.Visible = true; }
    public void Hide() { pad.Visible = false; }

    public Vector2 GetDirection()
    {
        if (!pad.Visible) return Vector2.zero;
        Rect r = pad.Position;
        foreach (Touch touch in Input.touches)
        {
            Vector2 pos = touch.position;
            pos.y = Screen.height - pos.y;
            Vector2 v = pad.Stage.GetScreenCoord(pos);
            if (!r.Contains(v)) continue;
            Vector2 d = v - r.center;
            d.y = -d.y;
            return d.magnitude < r.width * 0.1f ? Vector2.zero : d.normalized;
        }
        return Vector2.zero;
    }
}
