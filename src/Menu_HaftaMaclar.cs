/*
 * Shows the coming week's league fixtures in a grid and starts the user's own match. OnShow loads
 * the matches for League.group.nextWeek into a DataTable and binds it to the grid; the grid's
 * NewRowAdded hook then marks the user's team. Next passes StartMatch to Menu_MacBaslat as a
 * callback, which sets the rival and the Game state.
 */
using Bitverse.Unity.Gui;
using UnityEngine;

public class Menu_HaftaMaclar : BaseGUIMenu
{
    public static Menu_HaftaMaclar current;
    public GridController grid;

    protected override void OnAwake()
    {
        // This static handle lets other menus reach this one, and closing here keeps the menu
        // hidden until it is shown.
        current = this;
        Close();
    }

    protected override void OnStart()
    {
        grid.NewRowAdded = NewRowAdded;
    }

    protected override void OnShow()
    {
        Menu.SetTitle("week " + League.group.nextWeek + " matches");
        NavBar.Show(this, NavButton.backNext, "back", "go match");
        NavBar.SetTitle(League.org.ad, League.org.flag);

        LoadMatches(League.group.nextWeek);
    }

    public override void OnBackClick()
    {
        Menu.Show(Menu_Lig.current, 0);
    }

    public override void OnNextClick()
    {
        Menu_MacBaslat.StartMatch(StartMatch);
    }

    //----------------------------------------------------------//
    void NewRowAdded(object sender, GridRow row)
    {
        var uid = User.team.id.ToString();
        // Row items hold objects, so team ids are compared as strings. If the user's team is in
        // either slot, " *" is added after its name and the row turns yellow.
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

    void StartMatch()
    {
        var week = League.GetNextWeek(League.phase);
        // The match is looked up by phase and the user's team rather than through League.group.
        // The opponent is whichever side is not the user.
        var match = League.GetGroup(League.phase, User.team).GetMatch(week, User.team.id);

        if (User.team.id == match.team1.id)
            Rival.SetupTeam(match.team2);
        else
            Rival.SetupTeam(match.team1);

        Game.match = match;
        Game.mode = GameMode.league;
    }
}
