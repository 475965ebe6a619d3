/*
 * League hub: on show it updates the score, refreshes the group stats on the first show only, and
 * jumps to the season-end menu once the group is completed. It does not jump when arriving from
 * season end, settings or tournament start. Its menu items switch between the standings and
 * players sub-menus, and closing the hub closes both.
 */
using Bitverse.Unity.Gui;
using UnityEngine;

public class Menu_Lig : BaseGUIMenu
{
    public static Menu_Lig current;

    protected override void OnAwake()
    {
        current = this;
        Close();
    }

    protected override void OnStart()
    {
    }

    protected override void OnShow()
    {
        Menu.ShowScore(League.score);

        if (isFirstShow)
            League.group.UpdateStats();

        // The lastMenu checks mean that returning from these three menus stays on this hub instead
        // of being sent straight back to season end.
        if (League.group.isCompleted && Menu.lastMenu != Menu_SezonSonu.current
                                     && Menu.lastMenu != Menu_Ayarlar.current
                                     && Menu.lastMenu != Menu_TurnuvaBaslat.current)
        {
            Menu.Show(Menu_SezonSonu.current, 0);
            return;
        }

        if (League.group.isCompleted)
        {
            NavBar.Show(this, NavButton.backNext, "exit", "next");
            NavBar.SetTitle(League.org.ad + " - Completed", League.org.flag);
        }
        else
        {
            NavBar.Show(this, NavButton.backNext, "exit", "next week");
            NavBar.SetTitle(League.org.ad, League.org.flag);
        }

        Menu_PuanDurumu.current.UpdateOrgPanelState();
    }

    protected override void OnClose()
    {
        Menu_Oyuncular.current.Close();
        Menu_PuanDurumu.current.Close();
        // The organisation panel is hidden separately from the standings menu's Close.
        Menu_PuanDurumu.current.panelOrg.Visible = false;
    }

    public override void OnBackClick()
    {
        Menu.Show(Menu_Ana.current, 0);
    }

    public override void OnNextClick()
    {
        // A completed season goes to season end; otherwise next plays the coming week.
        if (League.group.isCompleted)
            Menu.Show(Menu_SezonSonu.current, 0);
        else
            Menu.Show(Menu_HaftaMaclar.current, 0);
    }

    public override bool OnMenuClick(int id)
    {
        // Item 0 shows standings and any other id shows players, with the other one closed.
        if (id == 0)
        {
            Menu_PuanDurumu.current.Show();
            Menu_Oyuncular.current.Close();
        }
        else
        {
            Menu_PuanDurumu.current.Close();
            Menu_Oyuncular.current.Show();
        }
        return true;
    }
}
