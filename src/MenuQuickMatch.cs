/*
 * Lets the player pick their own team in grid1 and a rival in grid2, each a paged list of nine
 * teams from the shared, name-sorted EUTeam.teams list. Each grid has its own page offset and
 * selected row: _start1 and _selRow1 belong only to grid1, and _start2 and _selRow2 only to grid2.
 * LoadTeams binds either grid from the same list. Row clicks set the info line by which side is
 * still unpicked, and Next_Click sets up User and Rival from the two selections before passing to
 * the tactics menu.
 */
using System;
using System.Collections.Generic;
using Bitverse.Unity.Gui;
using UnityEngine;

public class MenuQuickMatch : BaseGUIMenu
{
	public static MenuQuickMatch current;
	
	public GridController grid1;
	public GridController grid2;
	
	public BitControl btn_back;
	public BitControl btn_next;
	public BitControl btn_n1;
	public BitControl btn_b1;
	public BitControl btn_n2;
	public BitControl btn_b2;
	
	private int _start1;
	private int _start2;
	private int _limit = 9;
	
	private GridRow _selRow1;
	private GridRow _selRow2;
	
	public MenuQuickMatch(){}
	
	protected override void OnAwake()
	{
		current = this;
		
		btn_back.MouseClick += Back_Click;
		btn_next.MouseClick += Next_Click;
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
		_selRow1 = null;
		_selRow2 = null;
		_start1 = 0;
		_start2 = 0;
		Menu2.current.SetHeader("QUICK MATCH", string.Empty);
		Menu2.current.SetInfo("SELECT TEAMS");
		
		// Loading and sorting before either LoadTeams call keeps both grids' offsets indexing the
		// same ordering.
		EUTeam.LoadTeams(EURegion.all);
		EUTeam.teams.Sort((x, y) => x.ad.CompareTo(y.ad));
		
		LoadTeams(grid1, 0);
		LoadTeams(grid2, 0);
	}
	
	private void Btn_n1_MouseClick(object sender, MouseEventArgs e)
	{
		_start1 += _limit;
		
		if(_start1 >= EUTeam.teams.Count)
		{
			_start1 = 0;
		}
		
		LoadTeams(grid1, _start1);
	}
	
	private void Btn_b1_MouseClick(object sender, MouseEventArgs e)
	{
		_start1 -= _limit;
		
		if(_start1 < 0)
		{
			// Backing off the first page jumps to the last page's start; 20 teams give 19 - 19 % 9
			// = 18. The grid2 handlers repeat this arithmetic on _start2.
			_start1 = (EUTeam.teams.Count - 1) - (EUTeam.teams.Count - 1) % _limit;
		}
		
		LoadTeams(grid1, _start1);
	}
	
	private void Btn_n2_MouseClick(object sender, MouseEventArgs e)
	{
		_start2 += _limit;
		
		if(_start2 >= EUTeam.teams.Count)
		{
			_start2 = 0;
		}
		
		LoadTeams(grid2, _start2);
	}
	
	private void Btn_b2_MouseClick(object sender, MouseEventArgs e)
	{
		_start2 -= _limit;
		
		if(_start2 < 0)
		{
			_start2 = (EUTeam.teams.Count - 1) - (EUTeam.teams.Count - 1) % _limit;
		}
		
		LoadTeams(grid2, _start2);
	}
	
	private void LoadTeams(GridController grid, int start)
	{
		DataTable table = new DataTable();
		
		for(int i=start; i<start+_limit; i++)
		{
			if(i >= EUTeam.teams.Count){ break; }
			
			EUTeam t = EUTeam.teams[i];
			Dictionary<string, object> items = new Dictionary<string, object>();
			
			items["team"] = t;
			items["id"] = t.id;
			items["ad"] = t.ad;
			items["logo"] = t.logo;
			
			table.AddRow(items);
		}
		
		grid.BindTable(table);
	}
	
	private void NewRowAdded1(object sender, GridRow row)
	{
		row.control.StyleName = string.Empty;
		row.control.playSound = true;
		
		// Rows are recreated on each BindTable, so the selection is found again by team id.
		// _selRow1 is pointed at the new row to keep the highlight across paging.
		if(_selRow1 != null && object.Equals(_selRow1.items["id"], row.items["id"]))
		{
			_selRow1 = row;
			row.control.StyleName = "white control";
			row.control.SetColor(new Color(1, 1, 0, 0.4f));
		}
	}
	
	private void NewRowAdded2(object sender, GridRow row)
	{
		row.control.StyleName = string.Empty;
		row.control.playSound = true;
		
		if(_selRow2 != null && object.Equals(_selRow2.items["id"], row.items["id"]))
		{
			_selRow2 = row;
			row.control.StyleName = "white control";
			// The rival side uses Color(0, 1, 1, 0.4f) against grid1's Color(1, 1, 0, 0.4f).
			// Row_MouseClick2 repeats the same value so both paths tint alike.
			row.control.SetColor(new Color(0, 1, 1, 0.4f));
		}
	}
	
	private void Row_MouseClick1(object sender, MouseEventArgs e)
	{
		GridRow row = sender as GridRow;
			
		if(_selRow1 != null)
		{
			_selRow1.control.StyleName = string.Empty;
		}
		
		_selRow1 = row;
		row.control.StyleName = "white control";
		row.control.SetColor(new Color(1, 1, 0, 0.4f));
		
		// The prompt names whichever side is still unpicked, or READY once both are.
		if(_selRow2 != null)
		{
			Menu2.current.SetInfo("READY");
		}
		else
		{
			Menu2.current.SetInfo("SELECT RIVAL TEAM");
		}
	}
	
	private void Row_MouseClick2(object sender, MouseEventArgs e)
	{
		GridRow row = sender as GridRow;
			
		if(_selRow2 != null)
		{
			_selRow2.control.StyleName = string.Empty;
		}
		
		_selRow2 = row;
		row.control.StyleName = "white control";
		row.control.SetColor(new Color(0, 1, 1, 0.4f));
		
		if(_selRow1 != null)
		{
			Menu2.current.SetInfo("READY");
		}
		else
		{
			Menu2.current.SetInfo("SELECT YOUR TEAM");
		}
	}
	
	private void Back_Click(object sender, MouseEventArgs e)
	{
		Menu2.Pass(this, MenuMain.current);
	}
	
	private void Next_Click(object sender, MouseEventArgs e)
	{
		// When neither team is picked the prompt asks for the player's own team first, because
		// _selRow1 is tested before _selRow2.
		if(_selRow1 != null && _selRow2 != null)
		{
			User.SetupTeam(_selRow1.items["team"] as DataTeam);
			Rival.SetupTeam(_selRow2.items["team"] as DataTeam);
			Menu2.Pass(this, Menu_Taktik.current);
		}
		else if(_selRow1 == null)
		{
			Menu2.current.SetInfo("SELECT YOUR TEAM");
		}
		else if(_selRow2 == null)
		{
			Menu2.current.SetInfo("SELECT RIVAL TEAM");
		}
	}
}
