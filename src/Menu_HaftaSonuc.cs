/*
 * Shows the results of the league week just played, with the user's team marked, and leads back to
 * Menu_Lig. It won't open while Game.match.durum is 0 and sends the player to Menu_Lig instead.
 * Otherwise it loads the matches for League.group.week into the grid the same way the fixtures
 * menu does.
 */
using Bitverse.Unity.Gui;
using UnityEngine;

public class Menu_HaftaSonuc : BaseGUIMenu
{
    public static Menu_HaftaSonuc current;
    public GridController grid;

    protected override void OnAwake()
    {
        current = this;
        Close();
    }

    protected override void OnStart()
    {
        grid.NewRowAdded = NewRowAdded;
    }

    protected override void OnShow()
    {
        // When durum is 0 nothing here is shown, and the title, nav bar and grid stay untouched.
        if (Game.match.durum == 0)
        {
            Menu.Show(Menu_Lig.current, 0);
            return;
        }

        Menu.SetTitle("week " + League.group.week + " results");
        // OnBackClick below is empty, so Next, which goes to Menu_Lig, is the way out of this
        // screen.
        NavBar.Show(this, NavButton.next, "back", "next");
        NavBar.SetTitle(League.org.ad, League.org.flag);

        LoadMatches(League.group.week);
    }

    public override void OnBackClick()
    {
    }

    public override void OnNextClick()
    {
        Menu.Show(Menu_Lig.current, 0);
    }

    //----------------------------------------------------------//
    void NewRowAdded(object sender, GridRow row)
    {
        var uid = User.team.id.ToString();
        // Team ids are compared as strings here too, and the user's team gets " *" after its name
        // and a yellow row.
        if (row.items["t1_id"].ToString() == uid)
        {
            row["ad1"].Text += " *";
            row.control.SetColor(Color.yellow);
        }
        else if (row.items["t2_id"].ToString() == uid)
        {
            row["ad2"].Text += " *";
            row.control.SetColor(Color.yellow);
        }
    }

    void LoadMatches(int week)
    {
        var matches = League.group.GetWeekMatches(week);

        var table = new DataTable();
        foreach (var match in matches)
        {
            var row = table.NewRow();
            row["t1_id"] = match.t1_id;
            row["t2_id"] = match.t2_id;
            row["ad1"] = match.team1.ad;
            row["ad2"] = match.team2.ad;
            row["logo1"] = match.team1.logo;
            row["logo2"] = match.team2.logo;
            row["skor"] = match.Score("vs");
        }

        grid.BindTable(table);
    }
}
