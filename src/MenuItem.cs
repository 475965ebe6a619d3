/*
 * Builds a menu's row of tab buttons by cloning the frame's "_btn" template once per label, sizing
 * each clone to its text and optional icon, and spreading them across the template's parent. A
 * click on a tab asks the owning BaseGUIMenu through OnMenuClick, and only if it agrees does the
 * underline slide to that tab and the tab take the highlight. OpenMenu selects a tab from code,
 * and ShowIcon toggles a tab's icon layout later.
 */
using System;
using UnityEngine;
using Bitverse.Unity.Gui;

public class MenuItem : MonoBehaviour
{
    public Texture[] icons;
    public string[] buttons;
    /// <summary>
    /// The currently selected tab; clicking it again does nothing.
    /// </summary>
    private BitControl _lastBtn;

    /// <summary>
    /// Nothing is built when there are no labels. Example: parent width 800 with 4 labels gives
    /// halfSlot 100 and centres at 100, 300, 500 and 700. With 3 labels the step is 1.75 × 133.3,
    /// giving centres near 133, 367 and 600.
    /// </summary>
    public void LoadButtons()
    {
        if (buttons == null || buttons.Length < 1)
        {
            return;
        }
        BitControl source = Menu.current.GetControl("_btn");
        float halfSlot = source.Parent.Size.Width / buttons.Length / 2f;
        float centerX = halfSlot;
        for (int i = 0; i < buttons.Length; i++)
        {
            BitControl control = UnityEngine.Object.Instantiate(source.gameObject).GetComponent<BitControl>();
            // Each clone gets a fresh ID, and its Data holds the tab index passed to OnMenuClick;
            // its name "btn" plus the index is how Menu and OpenMenu find it.
            control.ID = Guid.NewGuid();
            control.Data = i;
            control.name = "btn" + i;
            control.Visible = true;
            control.Parent = source.Parent;
            control.FindControl("text").Text = buttons[i].ToUpper();
            // Width is 13 units per character plus one; for example "TEAM" gives 65, or 100 with
            // an icon, which also shifts the text 35 units right.
            int width = (buttons[i].Length + 1) * 13;
            if (icons != null && icons.Length > i && icons[i] != null)
            {
                width += 35;
                control.FindControl("icon").Image = icons[i];
                control.FindControl("text").textAnchor = TextAnchor.MiddleLeft;
                control.FindControl("text").Location = new Point(35f, control.FindControl("text").Location.Y);
            }
            control.Size = new Size(width, control.Size.Height);
            control.FindControl("text").Size = new Size(width, control.Size.Height);
            if (buttons[i].Length > 9) {
                control.FindControl("text").fontSize = 18;
            }
            control.Location = new Point(centerX - control.Size.Width / 2f, 0f);
            centerX += halfSlot * ((buttons.Length > 3) ? 2f : 1.75f);
            control.MouseClick += Btn_Click;
        }
    }

    /// <summary>
    /// If the owning menu's OnMenuClick returns false, the tab stays unselected. Otherwise the
    /// previous tab goes back to light grey, the underline is resized to this tab and animated to
    /// it, and this tab takes the underline's colour.
    /// </summary>
    private void Btn_Click(object sender, MouseEventArgs e)
    {
        BitControl bitControl = sender as BitControl;
        if (bitControl == _lastBtn)
        {
            return;
        }
        if (!GetComponent<BaseGUIMenu>().OnMenuClick((int)bitControl.Data))
        {
            return;
        }
        if (_lastBtn != null)
        {
            _lastBtn.Color = Trans.MakeColor(225, 225, 225, 255);
        }
        BitControl control = Menu.current.GetControl("_line");
        control.Size = new Size(bitControl.Size.Width, control.Size.Height);
        JQ.Move(control, new Vector2(bitControl.Location.Position.x, control.Location.Position.y), 500f, null, true);
        _lastBtn = bitControl;
        _lastBtn.Color = control.Color;
    }

    public void OpenMenu(int id)
    {
        Btn_Click(Menu.current.pnl_buttons.FindControl("btn" + id), default(MouseEventArgs));
    }

    /// <summary>
    /// Showing the icon left-aligns the text 35 units in; hiding it centres the text at offset 0.
    /// </summary>
    public void ShowIcon(int id, bool show)
    {
        BitControl control = Menu.current.pnl_buttons.FindControl("btn" + id);
        control.FindControl("icon").Visible = show;
        control.FindControl("text").Location = new Point(show ? 35 : 0, control.FindControl("text").Location.Y);
        control.FindControl("text").textAnchor = (show ? TextAnchor.MiddleLeft : TextAnchor.MiddleCenter);
    }
}
