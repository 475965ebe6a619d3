/*
 * Lets the player choose one team for a multiplayer game from a paged grid that shows nine teams
 * at a time. OnShow reloads every region's teams into the shared EUTeam.teams list, sorts it by
 * name and binds the first page, and the page buttons move _start and rebind. The grid's row
 * callbacks keep _selRow highlighted, and Next_Click stores that team on User before passing to
 * the LAN menu.
 */
using System;
using System.Collections.Generic;
using Bitverse.Unity.Gui;
using UnityEngine;

public class MenuMultiPlayer : BaseGUIMenu
{
	public static MenuMultiPlayer current;
	
	public GridController grid;
	
	public BitControl btn_back;
	public BitControl btn_next;
	public BitControl btn_n1;
	public BitControl btn_b1;
	
	private int _start;
	private int _limit = 9;
	
	private GridRow _selRow;
	
	public MenuMultiPlayer(){}
	
	protected override void OnAwake()
	{
		current = this;
		
		btn_back.MouseClick += Back_Click;
		btn_next.MouseClick += Next_Click;
		btn_n1.MouseClick += Btn_n1_MouseClick;
		btn_b1.MouseClick += Btn_b1_MouseClick;
		
		grid.NewRowAdded = NewRowAdded;
		grid.RowMouseClick = Row_MouseClick;
	}

	protected override void OnShow()
	{
		_selRow = null;
		_start = 0;
		Menu2.current.SetHeader("MULTI PLAYER", string.Empty);
		Menu2.current.SetInfo("SELECT YOUR TEAM");
		
		EUTeam.LoadTeams(EURegion.all);
		// Sorting right after loading keeps each page offset pointing at the same teams until the
		// next OnShow.
		EUTeam.teams.Sort((x, y) => x.ad.CompareTo(y.ad));
		
		LoadTeams(grid, 0);
	}

	private void Btn_n1_MouseClick(object sender, MouseEventArgs e)
	{
		_start += _limit;
		
		// Paging past the end wraps to the first page: with 20 teams, _start goes 0, 9, 18, then
		// 27 is reset to 0.
		if(_start >= EUTeam.teams.Count)
		{
			_start = 0;
		}
		
		LoadTeams(grid, _start);
	}
	
	private void Btn_b1_MouseClick(object sender, MouseEventArgs e)
	{
		_start -= _limit;
		
		if(_start < 0)
		{
			// Going back from the first page lands on the last page's start: with 20 teams, 19 -
			// 19 % 9 = 18. An empty list gives -1 - (-1) = 0.
			_start = (EUTeam.teams.Count - 1) - (EUTeam.teams.Count - 1) % _limit;
		}
		
		LoadTeams(grid, _start);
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
	
	private void NewRowAdded(object sender, GridRow row)
	{
		row.control.StyleName = string.Empty;
		row.control.playSound = true;
		
		// Every bind recreates the rows, so the choice is matched by team id. The fresh row
		// replaces _selRow, which keeps the highlight when its page comes back.
		if(_selRow != null && object.Equals(_selRow.items["id"], row.items["id"]))
		{
			_selRow = row;
			row.control.StyleName = "white control";
			row.control.SetColor(new Color(1, 1, 0, 0.4f));
		}
	}
	
	private void Row_MouseClick(object sender, MouseEventArgs e)
	{
		GridRow row = sender as GridRow;
			
		if(_selRow != null)
		{
			_selRow.control.StyleName = string.Empty;
		}
		
		_selRow = row;
		row.control.StyleName = "white control";
		row.control.SetColor(new Color(1, 1, 0, 0.4f));
		
		Menu2.current.SetInfo("READY");
	}
	
	private void Back_Click(object sender, MouseEventArgs e)
	{
		Menu2.Pass(this, MenuMain.current);
	}
	
	private void Next_Click(object sender, MouseEventArgs e)
	{
		if(_selRow != null)
		{
			User.team = _selRow.items["team"] as DataTeam;
			
			Menu2.Pass(this, MenuLanState.current);
		}
		else
		{
			// With no selection the info text is set to its current value and this menu stays
			// open.
			Menu2.current.SetInfo(Menu2.current.info.Text);
		}
	}
}
