/*
 * Cup start screen where the player picks their team from the organisation's teams, which it takes
 * from Menu_YeniOrg, paged ten at a time with wrap-around. On start it draws two rivals at random
 * from the same bolge, using teams with torba 0 or 4, and creates two two-team playoff groups that
 * both contain the user's team. A loading screen then runs DoStart, which sets up the user's team
 * and tactics, saves, resets several menus' first-show state and opens the tournament menu.
 */
using System;
using System.Collections.Generic;
using Bitverse.Unity.Gui;
using UnityEngine;

public class Menu_KupaBaslat : BaseGUIMenu
{
    public static Menu_KupaBaslat current;
    public GridController grid;
    public BitControl btn_n;
    public BitControl btn_b;

    DataOrg _org;
    DataTeam _myTeam;
    List<DataTeam> _teams;
    int _start;
    GridRow _selRow;

    int _limit = 10;

    protected override void OnAwake()
    {
        current = this;
        Close();
    }

    protected override void OnStart()
    {
        btn_n.MouseClick += Btn_n1_MouseClick;
        btn_b.MouseClick += Btn_b1_MouseClick;

        grid.RowMouseClick = Row_MouseClick;
        grid.NewRowAdded = NewRowAdded;
    }

    protected override void OnShow()
    {
        // Page and selection are cleared on every show, so a team must be picked again.
        _start = 0;
        _myTeam = null;
        _selRow = null;

        _org = Menu_YeniOrg.current.mOrg;
        // This is the same list instance that Menu_YeniOrg holds.
        _teams = Menu_YeniOrg.current.mTeams;

        NavBar.Show(this, NavButton.backNext, "back", "start");
        NavBar.SetTitle(_org.ad, _org.flag);
        LoadTeams(grid, 0);
    }

    public override void OnBackClick()
    {
        Menu.Show(Menu_YeniOrg.current, 1);
    }

    public override void OnNextClick()
    {
        if (_myTeam != null)
        {
            CreatePlayoff();
        }
        else
        {
            // Without a selection, the title is turned into a prompt instead.
            NavBar.SetTitle("Select Your Team", null);
        }
    }
    //----------------------------------------------------------//
    void Btn_n1_MouseClick(object sender, MouseEventArgs e)
    {
        _start += _limit;
        if (_start >= _teams.Count) _start = 0;
        LoadTeams(grid, _start);
    }

    void Btn_b1_MouseClick(object sender, MouseEventArgs e)
    {
        _start -= _limit;
        // Wraps back to the last page, using the same arithmetic as the quick-match screen: with
        // 25 teams, -10 becomes 20.
        if (_start < 0) _start = _teams.Count - (_teams.Count % _limit);
        if (_start == _teams.Count) _start = _teams.Count - _limit;
        LoadTeams(grid, _start);
    }
    void LoadTeams(GridController grid, int start)
    {
        var table = new DataTable();
        for (int i = start; i < start + _limit; i++)
        {
            if (i >= _teams.Count) break;
            var team = _teams[i];
            var row = table.NewRow();
            row["team"] = team;
            row["id"] = team.id;
            row["ad"] = team.ad;
            row["logo"] = team.logo;
            // Strength is shown as a star icon from guc.
            row["guc"] = Menu.GetStarIcon(1, team.guc);
        }

        grid.BindTable(table);
    }

    void Row_MouseClick(object sender, MouseEventArgs e)
    {
        var row = sender as GridRow;
        if (_selRow != null)
            _selRow.control.SetColor(Color.black);
        _selRow = row;
        _selRow.control.SetColor(Color.red);
        // The selected team object comes straight from the row, so CreatePlayoff uses the list
        // entry.
        _myTeam = _selRow.items["team"] as DataTeam;
    }

    void NewRowAdded(object sender, GridRow row)
    {
        // Restores the highlight after paging when the selected id reappears on the new page.
        if (_selRow != null && _selRow.items["id"].ToString() == row.items["id"].ToString())
        {
            _selRow = row;
            _selRow.control.SetColor(Color.red);
            _myTeam = _selRow.items["team"] as DataTeam;
        }
    }

    void CreatePlayoff()
    {
        var rivals = new List<DataTeam>();
        foreach (var team in _teams)
        {
            // Candidates exclude the user's team and must share its bolge.
            if (_myTeam.id != team.id && _myTeam.bolge == team.bolge)
            {
                if (team.torba == 0 || team.torba == 4)
                    rivals.Add(team);
            }
        }

        var teams1 = new List<DataTeam>();
        var teams2 = new List<DataTeam>();
        teams1.Add(_myTeam);
        teams1.Add(Geom.SelectRandomObject(rivals.ToArray()) as DataTeam);
        // The first rival is removed from the pool, so the second playoff draws a different team.
        rivals.Remove(teams1[1]);
        teams2.Add(_myTeam);
        teams2.Add(Geom.SelectRandomObject(rivals.ToArray()) as DataTeam);

        // League values and initialisation come before the groups are created; both groups contain
        // the user's team and are created with 2 as the last argument.
        League.SetValues(Phase.playoff1, 0, false, false);
        League.Initialize(null, _org);
        League.CreateGroup(Phase.playoff1, teams1, 2);
        League.CreateGroup(Phase.playoff2, teams2, 2);

        // DoStart runs later through the loading screen's callback.
        Loading.Show("Loading...", 2.0f, DoStart, true);
    }

    void DoStart()
    {
        // Clears any stored file named after this organisation's id with the "_2" suffix before a
        // new cup starts.
        DataFile.DeleteFile("game_" + _org.id + "_2");
        Game.gameCount = 0;

        User.SetupTeam(_myTeam);
        TacticsEditor.LoadPlayerHandlers(User.players);
        Tactics.Load(_myTeam.id);

        GameData.Save();

        // Resetting first-show state makes these menus reload; for example, Menu_Gruplar refetches
        // its groups on its next show.
        Menu_Taktik.current.ResetFirstShow();
        Menu_Ana.current.ResetFirstShow();
        Menu_Oyuncular.current.ResetFirstShow();
        Menu_Turnuva.current.ResetFirstShow();
        Menu_Gruplar.current.ResetFirstShow();

        Menu.Show(Menu_Turnuva.current, 0);
    }
}
