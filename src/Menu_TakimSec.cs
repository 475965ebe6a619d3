/*
 * Lets the player pick a club from the team list prepared on Menu_YeniOrg, shown ten rows per page
 * with wrap-around paging buttons. Clicking a row turns it red and remembers its team, and
 * NewRowAdded re-highlights that team when its page is bound again. Next stores the choice in
 * Menu_YeniOrg.mTeam and opens Menu_LigBaslat, or puts a prompt in the title when nothing is
 * selected.
 */
using UnityEngine;
using System.Collections.Generic;
using Bitverse.Unity.Gui;


public class Menu_TakimSec : BaseGUIMenu
{
    public static Menu_TakimSec current;
	
    public GridController grid;
    public BitControl btn_n, btn_b;
	
	DataOrg _org;
	DataTeam _myTeam;
    List<DataTeam> _teams;
	int _start;
	
    int _limit = 10;
	GridRow _selRow;
	
    protected override void OnAwake() 
    {
		current = this;
		Close();
    }
	
    protected override void OnStart() 
    {
		btn_n.MouseClick += new MouseClickEventHandler(Btn_n1_MouseClick);
		btn_b.MouseClick += new MouseClickEventHandler(Btn_b1_MouseClick);
		grid.RowMouseClick = new MouseClickEventHandler(Row_MouseClick);
        grid.NewRowAdded = new NewRowAddedEventHandler(NewRowAdded);
    }

    protected override void OnShow() 
    {
		// Reset on every show, so a selection or page from an earlier visit does not carry over.
		_start = 0;
		_myTeam = null;
		_selRow = null;
		_org = Menu_YeniOrg.current.mOrg;
        _teams = Menu_YeniOrg.current.mTeams;
		
        NavBar.Show(this, NavButton.backNext, "back", "next");
		NavBar.SetTitle(_org.ad, _org.flag);
		LoadTeams(grid, 0); 
    }
	
	
	void Btn_n1_MouseClick(object sender, MouseEventArgs e)
	{
		_start += _limit;
		// Going past the last page wraps to the first: with 25 teams, 20 + 10 = 30 goes back to 0.
		if(_start >= _teams.Count)
			_start = 0;
		LoadTeams(grid, _start);
	}
	void Btn_b1_MouseClick(object sender, MouseEventArgs e)
	{
		_start -= _limit;
		if(_start < 0)
			_start = _teams.Count - _teams.Count % _limit;
		if(_start == _teams.Count)
			_start = _teams.Count - _limit;
		LoadTeams(grid, _start);
	}
	
	
    void LoadTeams(GridController grid, int start)
    {
        DataTable tbl = new DataTable();
        
        for(int n = start; n < start + _limit && n < _teams.Count; n++) 
        {
            DataTeam team = _teams[n];

            Dictionary<string, object> row = tbl.NewRow();
            row["team"] = team;
            row["id"] = team.id;
            row["ad"] = team.ad;
            row["logo"] = team.logo;
			row["guc"] = Menu.GetStarIcon(1, team.guc);
        }
        
        grid.BindTable(tbl);
    }
	
	void Row_MouseClick(object sender, MouseEventArgs e)
	{
		GridRow row = sender as GridRow;
		
			if(_selRow != null)
				_selRow.control.SetColor(Color.black);
			
			_selRow = row;
			_selRow.control.SetColor(Color.red);
			
			_myTeam = _selRow.items["team"] as DataTeam;
	}
    
    void NewRowAdded(object sender, GridRow row)
    {
        // Rows are recreated on each bind, so the selection is matched by id text and moved onto
        // the new row object.
        if(_selRow != null && _selRow.items["id"].ToString() == row.items["id"].ToString())
        {
            _selRow = row;
            _selRow.control.SetColor(Color.red);
            _myTeam = _selRow.items["team"] as DataTeam;
        }
    }
	
    public override void OnBackClick()
    {
        Menu.Show(Menu_YeniOrg.current);
    }
    public override void OnNextClick()
    {
		if(_myTeam != null)
		{
			Menu_YeniOrg.current.mTeam = _myTeam;
			Menu.Show(Menu_LigBaslat.current);
		}
		else
		{
			NavBar.SetTitle("Select Your Club");
		}
    }
}
