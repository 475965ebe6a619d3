/*
 * Settings screen where four labels mirror Settings.current and each pair of buttons changes one
 * setting in memory. Game time steps through 3 to 8 and wraps at both ends. Level, graphics and
 * engine have two values each, so both buttons of a pair share one toggle handler. Graphic changes
 * go to QualitySettings at once, while the other values take effect only after Settings.Save. Next
 * saves, shows any save error in a Dialog, and then returns to Menu.lastMenu even if saving
 * failed.
 */
using System;
using UnityEngine;
using UnityEngine.Rendering;
using Bitverse.Unity.Gui;

public class Menu_Ayarlar : BaseGUIMenu
{
    public static Menu_Ayarlar current;
    public BitButton btn_n1;
    public BitButton btn_b1;
    public BitButton btn_n2;
    public BitButton btn_b2;
    public BitButton btn_n3;
    public BitButton btn_b3;
    public BitButton btn_n4;
    public BitButton btn_b4;
    public BitControl set1_value;
    public BitControl set2_value;
    public BitControl set3_value;
    public BitControl set4_value;
    public Texture img_easy;
    public Texture img_hard;

    protected override void OnAwake()
    {
        current = this;
        btn_n1.MouseClick += btn_n1_click;
        btn_b1.MouseClick += btn_b1_click;
        btn_n2.MouseClick += btn_n2_click;
        // The b buttons for settings 2 to 4 reuse the n handler, since toggling a two-value
        // setting works the same in either direction.
        btn_b2.MouseClick += btn_n2_click;
        btn_n3.MouseClick += btn_n3_click;
        btn_b3.MouseClick += btn_n3_click;
        btn_n4.MouseClick += btn_n4_click;
        btn_b4.MouseClick += btn_n4_click;
    }

    protected override void OnStart()
    {
        // Reloads before filling the labels, so the screen shows the stored values.
        Settings.Load();
        set1_value.Text = Settings.current.gameTime + "'";
        set2_value.Image = ((Settings.current.gameLevel == GameLevel.easy) ? img_easy : img_hard);
        // The enum name is shown upper-cased, for example high becomes "HIGH".
        set3_value.Text = Settings.current.graphicLevel.ToString().ToUpper();
        // Any engine value other than d3 is shown as "2D".
        set4_value.Text = ((Settings.current.engine == EngineMode.d3) ? "3D" : "2D");
        // Applies the loaded graphic level right away, before any button is pressed.
        UpdateQualitySettings();
    }

    protected override void OnShow()
    {
        NavBar.Show(this, NavButton.next, "back", "next");
    }

    public override void OnBackClick()
    {
    }

    public override void OnNextClick()
    {
        try
        {
            Settings.Save();
        }
        catch (Exception ex)
        {
            // The message adds the app version and the exception text, and navigation below still
            // happens.
            Dialog.Show("Save Settings Error - " + Application.version + " - support@game-studio.example" + Environment.NewLine + ex.Message);
        }
        Menu.Show(Menu.lastMenu);
    }

    private void btn_n1_click(object sender, MouseEventArgs e)
    {
        Settings.current.gameTime++;
        // Wraps forward: at 8 a click gives 9, which is over 8, so the value becomes 3.
        if (Settings.current.gameTime > 8)
        {
            Settings.current.gameTime = 3;
        }
        set1_value.Text = Settings.current.gameTime + "'";
    }

    private void btn_b1_click(object sender, MouseEventArgs e)
    {
        Settings.current.gameTime--;
        // Wraps backward: at 3 a click gives 2, which is under 3, so the value becomes 8.
        if (Settings.current.gameTime < 3)
        {
            Settings.current.gameTime = 8;
        }
        set1_value.Text = Settings.current.gameTime + "'";
    }

    private void btn_n2_click(object sender, MouseEventArgs e)
    {
        if (Settings.current.gameLevel == GameLevel.hard)
        {
            set2_value.Image = img_easy;
            Settings.current.gameLevel = GameLevel.easy;
        }
        else
        {
            set2_value.Image = img_hard;
            Settings.current.gameLevel = GameLevel.hard;
        }
    }

    private void btn_n3_click(object sender, MouseEventArgs e)
    {
        if (Settings.current.graphicLevel == GraphicLevel.low)
        {
            Settings.current.graphicLevel = GraphicLevel.high;
        }
        else
        {
            Settings.current.graphicLevel = GraphicLevel.low;
        }
        // Runs before the label update, so quality matches the new level as soon as it is shown.
        UpdateQualitySettings();
        set3_value.Text = Settings.current.graphicLevel.ToString().ToUpper();
    }

    private void btn_n4_click(object sender, MouseEventArgs e)
    {
        // Only d2 switches to d3, and every other value becomes d2.
        if (Settings.current.engine == EngineMode.d2)
        {
            set4_value.Text = "3D";
            Settings.current.engine = EngineMode.d3;
        }
        else
        {
            set4_value.Text = "2D";
            Settings.current.engine = EngineMode.d2;
        }
    }

    private void UpdateQualitySettings()
    {
        if (Settings.current.graphicLevel == GraphicLevel.high)
        {
            // High sets antiAliasing to 2 and masterTextureLimit to 0, so textures load at full
            // resolution.
            QualitySettings.antiAliasing = 2;
            QualitySettings.masterTextureLimit = 0;
        }
        else
        {
            QualitySettings.antiAliasing = 0;
            // With a limit of 1 Unity skips the top mipmap level, so textures load at half
            // resolution.
            QualitySettings.masterTextureLimit = 1;
        }
    }
}
