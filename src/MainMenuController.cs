/*
 * Treats each SubMenuController's control as a tab button. Clicking a tab colors it active, closes
 * the previously active submenu and shows the clicked one. Awake caches the BitControl before
 * Start wires the click handlers. Subclasses hook in through OnAwake and OnStart.
 */
using System.Collections.Generic;
using Bitverse.Unity.Gui;
using UnityEngine;

public class MainMenuController : MonoBehaviour {    
    public Color activeBtnColor;
    public Color defaultBtnColor;
    public List<SubMenuController> menus;
    private BitControl _control;
    public BitControl control { get { return _control; } }

    private SubMenuController _activeMenu;
    public SubMenuController activeMenu { get { return _activeMenu; } }

    private void Awake() {
        _control = GetComponent<BitControl>();
        OnAwake();
    }
	
	private void Start () {
        foreach (SubMenuController menu in menus)
        {
            menu.control.MouseClick += Menu_MouseClick;
            menu.control.SetColor(defaultBtnColor);
        }
        OnStart();
	}

    protected virtual void OnAwake() { }
    protected virtual void OnStart() { }

    private void Menu_MouseClick(object sender, Bitverse.Unity.Gui.MouseEventArgs e)
    {
        // Clicking the tab that is already active does nothing, so its submenu is not closed and
        // shown again.
        if (_activeMenu != null && sender.Equals(_activeMenu.control))
            return;

        if (_activeMenu != null)
        {
            _activeMenu.control.SetColor(defaultBtnColor);
            _activeMenu.Close();
        }
            
        // The SubMenuController on the clicked control itself becomes the active menu.
        _activeMenu = (sender as BitControl).GetComponent<SubMenuController>();
        _activeMenu.control.SetColor(activeBtnColor);
        _activeMenu.Show();
    }

    public void OpenMenu(BaseGUIMenu menu)
    {

    }
}
