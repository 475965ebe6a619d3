/*
 * Quick-match screen where the player picks their own team in grid1 (orange highlight) and a rival
 * in grid2 (blue highlight). OnMenuClick picks a club list, without teams whose ulke is "de", or a
 * national list, then sorts it by name and resets both grids. Both grids page through the same
 * _teams list ten at a time, each with its own offset, and wrap around at both ends. Next starts
 * the match only when both sides are selected; StartMatch builds a friendly DataMatch from the two
 * selected ids.
 */
using System;
using System.Collections.Generic;
using Bitverse.Unity.Gui;
using UnityEngine;

public class Menu_HizliMac : BaseGUIMenu
{
    public static Menu_HizliMac current;
    public GridController grid1;
    public GridController grid2;
    public BitControl btn_n1;
    public BitControl btn_b1;
    public BitControl btn_n2;
    public BitControl btn_b2;

    List<DataTeam> _teams1;
    List<DataTeam> _teams2;
    /// <summary>
    /// Shared by both grids; for clubs it is a filtered copy, while for nationals it is the cached
    /// _teams2 itself, so sorting reorders the cache.
    /// </summary>
    List<DataTeam> _teams;
    int _start1;
    int _start2;
    /// <summary>
    /// These rows are replaced on each rebind; NewRowAdded swaps in the new row that has the same
    /// id.
    /// </summary>
    GridRow _selRow1;
    GridRow _selRow2;

    /// <summary>
    /// Page size used by both grids and by every paging calculation.
    /// </summary>
    int _limit = 10;

    protected override void OnAwake()
    {
        current = this;
        Close();
    }

    protected override void OnStart()
    {
        btn_n1.MouseClick += Btn_n1_MouseClick;
        btn_b1.MouseClick += Btn_b1_MouseClick;
        btn_n2.MouseClick += Btn_n2_MouseClick;
        btn_b2.MouseClick += Btn_b2_MouseClick;

        grid1.NewRowAdded = NewRowAdded1;
        grid2.NewRowAdded = NewRowAdded2;
        grid1.RowMouseClick = Row_MouseClick1;
        grid2.RowMouseClick = Row_MouseClick2;
    }

    protected override void OnShow()
    {
        NavBar.Show(this, NavButton.backNext, "back", "play");
        NavBar.SetTitle("Select Your and Rival Team", null);
    }

    public override void OnBackClick()
    {
        Menu.Show(Menu_Ana.current, 2);
    }

    public override void OnNextClick()
    {
        // Both a team and a rival must be selected; otherwise the title blinks as a prompt.
        if (_selRow1 != null && _selRow2 != null)
        {
            // StartMatch is handed over as a callback rather than run here.
            Menu_MacBaslat.StartMatch(StartMatch);
        }
        else
        {
            NavBar.BilinkTitle();
        }
    }

    public override bool OnMenuClick(int id)
    {
        if (id == 0)
        {
            // Each list is created once and reused on later menu clicks.
            if (_teams1 == null)
                _teams1 = DataManager.CreateTeams(TeamType.club);
            _teams = new List<DataTeam>();
            foreach (var team in _teams1)
                if (team.ulke != "de") _teams.Add(team);
        }
        else
        {
            if (_teams2 == null)
                _teams2 = DataManager.CreateTeams(TeamType.national);
            _teams = _teams2;
        }

        _teams.Sort((x, y) => x.ad.CompareTo(y.ad));

        foreach (var team in _teams) team.DefineOrg(2);

        // Switching between club and national resets both pages and clears both selections.
        _start1 = 0;
        _start2 = 0;
        _selRow1 = null;
        _selRow2 = null;

        LoadTeams(grid1, 0);
        LoadTeams(grid2, 0);
        return true;
    }

    //----------------------------------------------------------//
    void Btn_n1_MouseClick(object sender, MouseEventArgs e)
    {
        _start1 += _limit;
        // Wraps to the first page past the end: with 25 teams, the offset goes 0, 10, 20, then
        // back to 0.
        if (_start1 >= _teams.Count) _start1 = 0;
        LoadTeams(grid1, _start1);
    }

    void Btn_b1_MouseClick(object sender, MouseEventArgs e)
    {
        _start1 -= _limit;
        // Wraps to the last page: with 25 teams, -10 becomes 25 - 5 = 20.
        if (_start1 < 0) _start1 = _teams.Count - (_teams.Count % _limit);
        // When the count is a multiple of the page size, the line above lands exactly on Count;
        // for 30 teams, 30 becomes 20.
        if (_start1 == _teams.Count) _start1 = _teams.Count - _limit;
        LoadTeams(grid1, _start1);
    }

    void Btn_n2_MouseClick(object sender, MouseEventArgs e)
    {
        _start2 += _limit;
        if (_start2 >= _teams.Count) _start2 = 0;
        LoadTeams(grid2, _start2);
    }

    void Btn_b2_MouseClick(object sender, MouseEventArgs e)
    {
        _start2 -= _limit;
        if (_start2 < 0) _start2 = _teams.Count - (_teams.Count % _limit);
        if (_start2 == _teams.Count) _start2 = _teams.Count - _limit;
        LoadTeams(grid2, _start2);
    }

    void LoadTeams(GridController grid, int start)
    {
        var table = new DataTable();
        for (int i = start; i < start + _limit; i++)
        {
            // The last page can be short, such as five rows for teams 20 to 24 out of 25.
            if (i >= _teams.Count) break;
            var team = _teams[i];
            var row = table.NewRow();
            row["team"] = team;
            row["id"] = team.id;
            row["ad"] = team.ad;
            row["logo"] = team.logo;
            // The country column is filled only for clubs, in upper case.
            row["ulke"] = team.tur == TeamType.club ? team.ulke.ToUpper() : string.Empty;
        }

        grid.BindTable(table);
    }

    //----------------------------------------------------------//
    void NewRowAdded1(object sender, GridRow row)
    {
        // Restores the highlight when the selected team comes back into view after paging; ids are
        // compared as strings.
        if (_selRow1 != null && _selRow1.items["id"].ToString() == row.items["id"].ToString())
        {
            _selRow1 = row;
            _selRow1.control.SetColor(Trans.MakeColor(255, 175, 0));
        }
    }

    void NewRowAdded2(object sender, GridRow row)
    {
        if (_selRow2 != null && _selRow2.items["id"].ToString() == row.items["id"].ToString())
        {
            _selRow2 = row;
            _selRow2.control.SetColor(Trans.MakeColor(0, 175, 255));
        }
    }
    void Row_MouseClick1(object sender, MouseEventArgs e)
    {
        var row = sender as GridRow;
        // The previous row is reset to black before the new one is coloured.
        if (_selRow1 != null)
            _selRow1.control.SetColor(Color.black);
        _selRow1 = row;
        row.control.SetColor(Trans.MakeColor(255, 175, 0));
    }

    void Row_MouseClick2(object sender, MouseEventArgs e)
    {
        var row = sender as GridRow;
        if (_selRow2 != null)
            _selRow2.control.SetColor(Color.black);
        _selRow2 = row;
        row.control.SetColor(Trans.MakeColor(0, 175, 255));
    }

    void StartMatch()
    {
        var match = new DataMatch();
        // Ids were stored as int in LoadTeams, so the cast holds.
        match.t1_id = (int)_selRow1.items["id"];
        match.t2_id = (int)_selRow2.items["id"];
        // New team objects are built from the ids instead of reusing the list entries.
        match.team1 = DataManager.CreateTeam(match.t1_id);
        match.team2 = DataManager.CreateTeam(match.t2_id);

        // The grid1 selection becomes the user's team and the grid2 selection becomes the rival.
        User.SetupTeam(match.team1);
        Rival.SetupTeam(match.team2);

        Game.match = match;
        Game.mode = GameMode.friendly;
    }
}
