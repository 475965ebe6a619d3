/*
 * Builds a row of sub buttons from the comma-separated buttons string. They go into "grp sub
 * buttons", found two parents up, and each is linked to the BaseGUIMenu at the same index. Show
 * reveals the buttons and selects the last active button, or the first one. Close hides the
 * buttons and closes their menus. Menu_MouseClick swaps the selected style, closes the previous
 * menu and shows the new one. SetActiveMenu selects a button by the menu's index.
 */
using System.Collections.Generic;
using Bitverse.Unity.Gui;
using UnityEngine;

public class SubMenuController : MonoBehaviour {    
    public string buttons;
    public List<BaseGUIMenu> menus;
    private BitControl _control;
    public BitControl control { get { return _control; } }
    
    private BitControl _activeBtn;

    /// <summary>
    /// Returns null when the selected button has no linked menu.
    /// </summary>
    public BaseGUIMenu activeMenu { get { return _activeBtn.Data is BaseGUIMenu ? (_activeBtn.Data as BaseGUIMenu) : null; } }

    private BitControl _buttonGroup;
    private List<BitControl> _buttons;

    private void Awake()
    {
        _control = GetComponent<BitControl>();
        _buttons = new List<BitControl>();
        _buttonGroup = Gui.GetControl(control.Parent.Parent, "grp sub buttons");
        // The first button sits at x 35. Each next one moves a width less 10 further on, so
        // neighbors overlap by 10: 35, 157, 279.
        float x = 35;
        string[] btns = buttons.Split(',');
        for (int i = 0; i < btns.Length; i ++ )
        {            
            BitControl btn = BitControl.Create(typeof(BitButton), "btn_" + i);
            _buttons.Add(btn);
            btn.Parent = _buttonGroup;
            // Every created button gets a fresh unique ID.
            btn.ID = System.Guid.NewGuid();
            btn.MouseClick += Menu_MouseClick;
            btn.StyleName = "btn sub";
            btn.Text = btns[i].Trim();
            btn.Visible = false;
            btn.Size = new Size(132, 28);
            btn.Location = new Point(x, 0);
            x += btn.Size.Width - 10;
            btn.RightButton = false;
            btn.MiddleButton = false;
            btn.Anchor = AnchorStyles.Left | AnchorStyles.Top;
            // The menus list may be shorter than the button list or hold nulls. Those buttons get
            // no Data, and clicking them only changes the selection style.
            if (i < menus.Count && menus[i] != null)            
                btn.Data = menus[i];
        }
    }

    private void Start()
    {
        
    }

    public void Show()
    {
        foreach (BitControl btn in _buttons)
        {
            // Buttons whose text begins with '-' stay hidden.
            btn.Visible = true && btn.Text[0] != '-';
        }
        // Reselects the remembered button, so reopening the tab restores its last submenu.
        if(_activeBtn == null)
            this.Menu_MouseClick(_buttons[0], new Bitverse.Unity.Gui.MouseEventArgs());
        else
            this.Menu_MouseClick(_activeBtn, new Bitverse.Unity.Gui.MouseEventArgs());

    }

    public void Close()
    {
        foreach (BitControl btn in _buttons)
        {
            btn.Visible = false;
            // Every linked menu is closed, not only the selected one; the selection itself is kept
            // for the next Show.
            if (btn.Data is BaseGUIMenu)
                (btn.Data as BaseGUIMenu).Close();
        }
    }

    private void Menu_MouseClick(object sender, Bitverse.Unity.Gui.MouseEventArgs e)
    {
        if (_activeBtn != null)
        {
            _activeBtn.StyleName = "btn sub";
            if(_activeBtn.Data is BaseGUIMenu)
                (_activeBtn.Data as BaseGUIMenu).Close();
        }

        _activeBtn = sender as BitControl;
        _activeBtn.StyleName = "btn sub sel";

        if (_activeBtn.Data is BaseGUIMenu)
            (_activeBtn.Data as BaseGUIMenu).Show();
    }

    public void SetActiveMenu(BaseGUIMenu menu)
    {
        // Button indexes match menus indexes because Awake created the buttons in list order. A
        // menu not in the list is ignored.
        int idx = menus.IndexOf(menu);
        if (idx > -1)
        {
            Menu_MouseClick(_buttons[idx], new Bitverse.Unity.Gui.MouseEventArgs());
        }
    }
}
