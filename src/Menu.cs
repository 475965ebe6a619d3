/*
 * Runs the single shared menu frame: it switches which screen menu is active, plays that menu's
 * music when sound is on, and shows the title, panels and background the menu asks for. Each
 * switch goes through Show, which closes the previous menu, remembers it as the last one, clears
 * the generated tab buttons, and fades the frame before the new menu builds its buttons and opens
 * a tab. Every static helper works through `current`, so OnAwake must have run before any of them
 * is called.
 */
using UnityEngine;
using Bitverse.Unity.Gui;

public class Menu : BaseGUIMenu
{
    public static Menu current;
    private static BaseGUIMenu _lastMenu;
    private static BaseGUIMenu _activeMenu;
    public Texture[] starsL;
    public Texture[] starsR;
    public BitControl lbl_title;
    public BitControl btn_sound;
    public BitControl btn_settings;
    public BitControl pnl_main;
    public BitControl pnl_buttons;
    public BitControl pnl_title;
    public BitControl pnl_settings;
    public static bool sound = true;

    public static BaseGUIMenu lastMenu
    {
        get
        {
            return _lastMenu;
        }
    }

    public static BaseGUIMenu activeMenu
    {
        get
        {
            return _activeMenu;
        }
    }

    /// <summary>
    /// Registers itself as the shared frame, then starts hidden until some menu is shown.
    /// </summary>
    protected override void OnAwake()
    {
        current = this;
        Close();
    }

    protected override void OnStart()
    {
        AddClick(btn_sound, Sound_Click);
        AddClick(btn_settings, Settings_Click);
    }

    /// <summary>
    /// Toggles sound for the whole menu system; turning it back on resumes the active menu's clip,
    /// if it has one.
    /// </summary>
    private void Sound_Click(object sender, MouseEventArgs e)
    {
        sound = !sound;
        UpdateSoundIcon();
        if (sound)
        {
            if (_activeMenu != null && _activeMenu.clip != null)
            {
                PlayMusic(_activeMenu.clip);
            }
        }
        else
        {
            StopMusic();
        }
    }

    /// <summary>
    /// The icon stays visible when muted but is dimmed to 30% opacity.
    /// </summary>
    private void UpdateSoundIcon()
    {
        JQ.SetOpacity(btn_sound.FindControl("icon"), sound ? 1f : 0.3f, true);
    }

    private void Settings_Click(object sender, MouseEventArgs e)
    {
        Menu.Show(Menu_Ayarlar.current, 0);
    }

    /// <summary>
    /// A showMenuId of 0 lets the menu pick its own tab through OnGetMenuId inside the fade
    /// callback; a negative result opens no tab. Panels, title and music change at once, while
    /// button creation, the menu's own Show and tab selection wait until the fade completes.
    /// </summary>
    public static void Show(BaseGUIMenu menu, int showMenuId = 0)
    {
        if (_activeMenu != null)
        {
            _activeMenu.Close();
        }
        _lastMenu = _activeMenu;
        _activeMenu = menu;
        if (sound && menu.clip != null)
        {
            PlayMusic(menu.clip);
        }
        if (menu.bg != null)
        {
            current.window.bgImage = menu.bg;
        }
        SetTitle(menu.titleText);
        ShowPanels(menu);
        ClearButtons();
        NavBar.Hide();
        // Buttons are built only inside this callback, after ClearButtons has removed the previous
        // menu's clones.
        JQ.Fade(current.control, 0.25f, 1f, 1f, delegate (BitControl a)
        {
            MenuItem menuItem = menu.GetComponent<MenuItem>();
            if (menuItem != null)
            {
                menuItem.LoadButtons();
            }
            menu.Show();
            if (showMenuId == 0)
            {
                showMenuId = menu.OnGetMenuId();
            }
            // The underline is shown and placed on the button named "btn" plus the id before
            // OpenMenu selects it.
            if (menuItem != null && showMenuId > -1)
            {
                current.GetControl("_line").Visible = true;
                StartLinePosition(current.pnl_buttons.FindControl("btn" + showMenuId));
                menuItem.OpenMenu(showMenuId);
            }
            current.UpdateSoundIcon();
        });
    }

    /// <summary>
    /// The button panel also appears for menus without the main panel, as long as they carry a
    /// MenuItem; the title panel is hidden whenever the settings panel shows.
    /// </summary>
    public static void ShowPanels(BaseGUIMenu menu)
    {
        current.pnl_buttons.Visible = (menu.showPanel || menu.GetComponent<MenuItem>() != null);
        current.pnl_main.Visible = menu.showPanel;
        current.pnl_settings.Visible = menu.showSettings;
        current.pnl_title.Visible = (!menu.showSettings && (menu.showPanel || !string.IsNullOrEmpty(menu.titleText)));
    }

    /// <summary>
    /// A null title becomes empty; titles are trimmed and upper-cased.
    /// </summary>
    public static void SetTitle(string text)
    {
        if (text == null)
        {
            text = string.Empty;
        }
        current.lbl_title.Text = text.Trim().ToUpper();
    }

    /// <summary>
    /// starsId 1 selects the left set, any other value the right set; each array needs six
    /// textures. Example: rate 65 passes neither the 50 nor the 60 test, so index 2 is returned;
    /// any rate above 90 gets index 5.
    /// </summary>
    public static Texture GetStarIcon(int starsId, int rate)
    {
        Texture[] array = starsId == 1 ? current.starsL : current.starsR;
        if (rate <= 50)
        {
            return array[0];
        }
        if (rate <= 60)
        {
            return array[1];
        }
        if (rate <= 70)
        {
            return array[2];
        }
        if (rate <= 80)
        {
            return array[3];
        }
        if (rate <= 90)
        {
            return array[4];
        }
        return array[5];
    }

    /// <summary>
    /// The clip restarts only when it differs from the current one or playback has stopped, so
    /// showing another menu with the same clip does not restart it.
    /// </summary>
    public static void PlayMusic(AudioClip clip)
    {
        AudioSource audio = current.GetComponent<AudioSource>();
        if (audio.clip != clip || !audio.isPlaying)
        {
            audio.clip = clip;
            audio.Play();
        }
    }

    public static void StopMusic()
    {
        current.GetComponent<AudioSource>().Stop();
    }

    public static void ShowScore(int score)
    {
        current.GetControl("score").Visible = true;
        current.GetControl("score").FindControl("text").Text = "XP " + score;
    }

    public static void HideScore()
    {
        current.GetControl("score").Visible = false;
    }

    /// <summary>
    /// Destroys every generated tab button while keeping the container, the "_btn" template and the
    /// "_line" underline, which are then hidden.
    /// </summary>
    public static void ClearButtons()
    {
        foreach (BitGroup item in current.pnl_buttons.GetComponentsInChildren<BitGroup>())
        {
            if (!item.name.Equals("buttons") && !item.name.Equals("_btn") && !item.name.Equals("_line"))
            {
                UnityEngine.Object.Destroy(item.gameObject);
            }
        }
        current.GetControl("_line").Visible = false;
        current.GetControl("_btn").Visible = false;
    }

    /// <summary>
    /// Places the underline 75 units left of the button's X and keeps its current height position.
    /// </summary>
    private static void StartLinePosition(BitControl btn)
    {
        BitControl control = current.GetControl("_line");
        control.Location = new Point(btn.Location.X - 75f, control.Location.Position.y);
    }
}
