/*
 * Shows the group stage across three panels: panel 0 with one group's standings and full schedule,
 * panel 1 with every group's standings, and panel 2 with every group's matches for one week. On
 * first show it fetches all groups and the user's group, fills panel 0 with the user's group, and
 * loads the week matches for that group's current week. Each GroupManager is stored in the data of
 * its grid_groups and grid_matches entry, so a click on any of those grids can recover the group
 * and reopen panel 0 for it. The back and next buttons move _selGroup through the list of groups
 * and _selWeek through the week numbers, clamping at both ends.
 */
using System;
using System.Collections.Generic;
using Bitverse.Unity.Gui;
using UnityEngine;

public class Menu_Gruplar : BaseGUIMenu
{
    public static Menu_Gruplar current;
    public BitControl[] panels;
    public GridController grid_standing;
    /// <summary>
    /// One grid per week of the group on panel 0; grid i shows week i + 1, and only the first
    /// weekCount grids are made visible.
    /// </summary>
    public GridController[] grid_weeks;       //8
    /// <summary>
    /// Indexed by group.id, so every group id must be a valid index here; each grid's data holds
    /// its GroupManager for OpenGroup_Click.
    /// </summary>
    public GridController[] grid_groups;      //8
    /// <summary>
    /// Also indexed by group.id, with the same GroupManager in data; these grids show one week of
    /// each group on panel 2.
    /// </summary>
    public GridController[] grid_matches;     //8

    GroupManager _myGroup;
    List<GroupManager> _groups;
    /// <summary>
    /// Index into panels; OnBackClick leaves the menu only when this is 0.
    /// </summary>
    int _activePanel;
    /// <summary>
    /// Week number starting at 1, not an array index.
    /// </summary>
    int _selWeek;
    /// <summary>
    /// Position in _groups, which is not necessarily the same as group.id.
    /// </summary>
    int _selGroup;

    protected override void OnAwake()
    {
        current = this;
        Close();
    }

    protected override void OnStart()
    {
        // Hafta Maclari Grid
        foreach (var grid in grid_weeks)
            grid.NewRowAdded = MatchRowAdded;

        // Grup Maclari grid
        foreach (var grid in grid_matches)
        {
            // Row clicks go through GroupRow_Click, which passes the grid's control on so the
            // group can be found.
            grid.NewRowAdded = MatchRowAdded;
            grid.RowMouseClick = GroupRow_Click;
            // The grid control itself is clickable too; both paths end in OpenGroup_Click.
            AddClick(grid.control, OpenGroup_Click);
        }

        // Grup grid
        foreach (var grid in grid_groups)
        {
            grid.NewRowAdded = StandingRowAdded;
            grid.RowMouseClick = GroupRow_Click;
            AddClick(grid.control, OpenGroup_Click);
        }

        // grid_standing gets no click handler; it only shows the group currently on panel 0.
        grid_standing.NewRowAdded = StandingRowAdded;

        AddClick(GetControl("btn back group"), BackGroup_Click);
        AddClick(GetControl("btn next group"), NextGroup_Click);
        AddClick(GetControl("btn back week"), BackWeek_Click);
        AddClick(GetControl("btn next week"), NextWeek_Click);
        AddClick(GetControl("btn all groups"), ShowAllGroups_Click);
        AddClick(GetControl("btn all matches"), ShowAllMatches_Click);
    }

    protected override void OnShow()
    {
        // Data is loaded only on the first show; later shows keep the grids, panel and selection
        // as they were.
        if (isFirstShow)
        {
            _groups = League.GetGroups(Phase.groups);
            _myGroup = League.GetGroup(Phase.groups, User.team);
            ShowPanel(0);

            ShowGroupDetails(_myGroup);
            // Panel 2 starts at the week the user's group is on.
            LoadWeekMatches(_myGroup.week);

            foreach (var group in _groups)
            {
                // OpenGroup_Click reads this back through the grid's GridController component.
                grid_groups[group.id].data = group;
                grid_matches[group.id].data = group;

                LoadGroupStandign(group, grid_groups[group.id]);
            }
        }
    }

    public override void OnBackClick()
    {
        // From panel 0, back leaves to the main menu (argument 0 for club organisations, 1
        // otherwise); from any other panel it returns to panel 0 reset to the user's group.
        if (_activePanel == 0)
            Menu.Show(Menu_Ana.current, League.org.takim_tur == TeamType.club ? 0 : 1);
        else
        {
            ShowPanel(0);
            ShowGroupDetails(_myGroup);
        }
    }

    void ShowPanel(int panel)
    {
        foreach (var p in panels)
            p.Visible = false;

        _activePanel = panel;
        panels[panel].Visible = true;

        // The left label matches OnBackClick: "exit" on panel 0, where back leaves the menu, and
        // "back" elsewhere.
        if (panel == 0) NavBar.SetButtons(NavButton.backNext, "exit", League.eliminated ? "next" : "next match");
        else            NavBar.SetButtons(NavButton.backNext, "back", League.eliminated ? "next" : "next match");
    }

    void LoadGroupStandign(GroupManager group, GridController grid)
    {
        var table = new DataTable();
        // Rows follow the order of group.stats, which StandingRowAdded relies on to mark the top
        // two.
        foreach (var stat in group.stats)
        {
            var row = table.NewRow();
            row["t_id"] = stat.takim_id;
            row["logo"] = stat.team.logo;
            row["ad"]   = stat.team.ad;
            row["o"]    = stat.o;
            row["g"]    = stat.g;
            row["b"]    = stat.b;
            row["m"]    = stat.m;
            row["a"]    = stat.a;
            row["y"]    = stat.y;
            // Positive values get an explicit sign: 3 becomes "+3", while 0 stays "0" and -2 stays
            // "-2".
            row["av"]   = stat.av > 0 ? ("+" + stat.av) : stat.av.ToString();
            row["p"]    = stat.p;
        }

        grid.BindTable(table);
        grid.columnText = "Group " + group.name;
    }

    void StandingRowAdded(object sender, GridRow row)
    {
        // t_id was stored as takim_id, so it is cast back to int for the comparison.
        if ((int)row.items["t_id"] == User.team.id)
        {
            row["ad"].Text += " *";
            // The eliminated label appears only on panel 0's standing grid and only while the
            // league is still in the group phase.
            if (League.eliminated && League.phase == Phase.groups && row.grid == grid_standing)
            {
                row["ad"].Text += " (Eleminated)";
                row["ad"].Color = Color.red;
            }
        }
        // Only rowIndex 0 and 1 show the status marker, whatever the group size.
        row["status"].Visible = row.rowIndex < 2;
    }

    void LoadMatches(int week, GroupManager group, GridController grid)
    {
        var matches = group.GetWeekMatches(week);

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
            row["skor"] = match.Score("V");
        }

        grid.BindTable(table);
        // For example, with nextWeek 3, week 2 shows the marker in grey, week 3 shows it in teal,
        // and week 4 hides it and greys the title.
        grid.control.FindControl("status").Visible = week <= group.nextWeek;
        var c = Trans.MakeColor(120, 120, 120);
        if (week == group.nextWeek)
            c = Trans.MakeColor(15, 190, 165);
        grid.control.FindControl("_columnText").Color = c;
        grid.control.FindControl("status").Color = c;
    }

    void MatchRowAdded(object sender, GridRow row)
    {
        var uid = User.team.id.ToString();
        // Ids are compared as strings; if the user's team is t1, only ad1 is marked.
        if (row.items["t1_id"].ToString() == uid)
            row["ad1"].Text += " *";
        else if (row.items["t2_id"].ToString() == uid)
            row["ad2"].Text += " *";
    }

    void LoadGroupMatches(GroupManager group)
    {
        // Everything is hidden first, so week grids left over from a group with more weeks do not
        // stay on screen.
        foreach (var grid in grid_weeks)
            grid.control.Visible = false;

        for (int i = 0; i < group.weekCount; i++)
        {
            // Weeks are numbered from 1, so grid 0 holds week 1.
            LoadMatches(i + 1, group, grid_weeks[i]);
            grid_weeks[i].control.Visible = true;
        }
    }

    void LoadWeekMatches(int week)
    {
        _selWeek = week;
        GetControl("title week").FindControl("text").Text = "Week " + week;
        // Layout is reset on every call before the visible grids are positioned again.
        foreach (var grid in grid_matches)
        {
            grid.control.Visible = false;
            grid.control.CenterHorizontal = false;
            grid.control.Anchor = AnchorStyles.Top | AnchorStyles.Left;
        }

        foreach (var group in _groups)
        {
            var grid = grid_matches[group.id];
            LoadMatches(week, group, grid);
            grid.columnText = "Group " + group.name;
            grid.control.Visible = true;
            // With fewer than six groups, each grid is centred horizontally and anchored only to
            // the top.
            if (_groups.Count < 6)
            {
                grid.control.CenterHorizontal = true;
                grid.control.Anchor = AnchorStyles.Top;
            }
        }
    }

    void ShowGroupDetails(GroupManager group)
    {
        // _selGroup is set from the list position so the group buttons step from the group now
        // shown.
        _selGroup = _groups.IndexOf(group);
        LoadGroupMatches(group);
        LoadGroupStandign(group, grid_standing);
    }
    //----------------------------------------------------------//
    void BackGroup_Click(object sender, MouseEventArgs e)
    {
        var number = _selGroup;
        number -= 1;
        // Stops at the first group instead of wrapping, and skips the reload when already there.
        if (number < 0) number = 0;
        if (number != _selGroup)
        {
            _selGroup = number;
            ShowGroupDetails(_groups[number]);
        }
    }

    void NextGroup_Click(object sender, MouseEventArgs e)
    {
        var number = _selGroup;
        number += 1;
        // Stops at the last group in the same way.
        if (number > _groups.Count - 1) number = _groups.Count - 1;
        if (number != _selGroup)
        {
            _selGroup = number;
            ShowGroupDetails(_groups[number]);
        }
    }

    void BackWeek_Click(object sender, MouseEventArgs e)
    {
        var number = _selWeek;
        number -= 1;
        // Week 1 is the lowest week.
        if (number < 1) number = 1;
        if (number != _selWeek)
            LoadWeekMatches(number);
    }

    void NextWeek_Click(object sender, MouseEventArgs e)
    {
        var number = _selWeek;
        number += 1;
        // The upper limit comes from the user's group's weekCount and applies to every group shown
        // on panel 2.
        if (number > _myGroup.weekCount) number = _myGroup.weekCount;
        if (number != _selWeek)
            LoadWeekMatches(number);
    }

    void GroupRow_Click(object sender, MouseEventArgs e)
    {
        // The sender is the GridRow; its grid's control is passed on because OpenGroup_Click
        // expects a BitControl.
        OpenGroup_Click((sender as GridRow).grid.control, e);
    }

    void OpenGroup_Click(object sender, MouseEventArgs e)
    {
        ShowPanel(0);
        // The sender must carry a GridController whose data is a GroupManager, as set in OnShow.
        var group = (sender as BitControl).GetComponent<GridController>().data as GroupManager;
        ShowGroupDetails(group);
    }

    void ShowAllGroups_Click(object sender, MouseEventArgs e)
    {
        ShowPanel(1);
        ShowGroups();
    }

    void ShowAllMatches_Click(object sender, MouseEventArgs e)
    {
        ShowPanel(2);
        // Panel 2 reuses the same layout pass as panel 1.
        ShowGroups();
    }

    void ShowGroups()
    {
        foreach (var grid in grid_groups)
        {
            // Resetting every grid first clears the visibility and centring left from an earlier
            // call.
            grid.control.Visible = false;
            grid.control.CenterVertical = false;
            grid.control.Anchor = AnchorStyles.Top | AnchorStyles.Left;
        }

        // The first _groups.Count grids are shown by position.
        for (int i = 0; i < _groups.Count; i++)
        {
            grid_groups[i].control.Visible = true;
            JQ.Scale(grid_groups[i].control, 0.5f, 1.0f, 0.5f);
            // With fewer than six groups, each grid is centred vertically and anchored only to the
            // left.
            if (_groups.Count < 6)
            {
                grid_groups[i].control.CenterVertical = true;
                grid_groups[i].control.Anchor = AnchorStyles.Left;
            }
        }
    }
}
