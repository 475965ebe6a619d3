/*
 * Lets the player pick a team for a new tournament in the region chosen on MenuSelectTournament.
 * Grid callbacks are attached on awake. On show, the screen clears the old highlight and loads
 * that region's teams into one grid per group. Clicking a row highlights it and stores it in
 * _selRow. Start then creates and saves a tournament for the chosen team's group and id, and opens
 * MenuTournament.
 */
using System.Collections.Generic;
using Bitverse.Unity.Gui;
using UnityEngine;

public class MenuNewTournament : BaseGUIMenu
{
	public static MenuNewTournament current;
	
	public List<GridController> grids;
	
	public BitControl btn_back;
	public BitControl btn_start;
	
	/// <summary>
	/// Null means no team has been picked, and Start checks for that.
	/// </summary>
	private GridRow _selRow;
	
	public MenuNewTournament(){}
	
	protected override void OnAwake()
	{
		current = this;
		
		btn_back.MouseClick += Back_Click;
		btn_start.MouseClick += Start_Click;
		
		foreach(GridController gc in grids)
		{
			gc.NewRowAdded = NewRowAdded;
			gc.RowMouseClick = Row_MouseClick;
		}
	}
	
	protected override void OnShow()
	{
		// Clears the old highlight so the screen opens again with no selection.
		if(_selRow != null)
		{
			_selRow.control.StyleName = string.Empty;
		}
		
		_selRow = null;
		Menu2.current.SetLogo(MenuSelectTournament.current.region);
		Menu2.current.SetHeader("NEW TOURNAMENT", string.Empty);
		Menu2.current.SetInfo("SELECT YOUR TEAM");
		
		EUTeam.LoadTeams(MenuSelectTournament.current.region);
		LoadGrids();
	}
	
	private void LoadGrids()
	{	
		// There are four groups by default and six for europa, so europa fills grids 0 to 5. The
		// grids list must hold at least count entries.
		int count = 4;
		if(MenuSelectTournament.current.region == EURegion.europa)
		{
			count = 6;
		}
		
		// Every grid is hidden first, so grids past count stay hidden; for example, grids 4 and 5
		// after going from europa to america.
		foreach(GridController gc in grids)
		{
			gc.control.Visible = false;
		}
		
		for(int i=0; i<count; i++)
		{
			DataTable table = new DataTable();
			
			foreach(EUTeam team in EUTeam.teams)
			{
				// A team goes into a grid when its group's string form equals the grid's name.
				if(team.group.ToString() == grids[i].name)
				{
					Dictionary<string, object> items = new Dictionary<string, object>();
					
					items["object"] = team;
					items["ad"] = team.ad;
					items["logo"] = team.logo;
					
					table.AddRow(items);
				}
				
				// Scanning stops once the table holds four rows, so each grid shows at most four
				// teams.
				if(table.rows.Count > 3) { break; }
			}
			
			grids[i].control.Visible = true;
			grids[i].BindTable(table);
		}
	}
	
	private void NewRowAdded(object sender, GridRow row)
	{
		row.control.StyleName = string.Empty;
		row.control.playSound = true;
	}
	
	private void Row_MouseClick(object sender, MouseEventArgs e)
	{
		GridRow row = sender as GridRow;
			
		if(_selRow != null)
		{
			_selRow.control.StyleName = string.Empty;
		}
		
		_selRow = row;
		// The chosen row gets the white style with a yellow tint at 0.4 alpha.
		row.control.StyleName = "white control";
		row.control.SetColor(new Color(1, 1, 0, 0.4f));
		
		Menu2.current.SetInfo("READY");
	}
	
	private void Back_Click(object sender, MouseEventArgs e)
	{
		Menu2.Pass(this, MenuSelectTournament.current);
	}
	
	private void Start_Click(object sender, MouseEventArgs e)
	{
		if(_selRow != null)
		{
			EUTeam team = _selRow.data as EUTeam;
			
			Tournament2.Create(
				MenuSelectTournament.current.region,
				team.group,
				team.id);
			
			Tournament2.Save();
			
			Menu2.Pass(this, MenuTournament.current);
		}
		else
		{
			// With nothing selected, Start only sets the current info text again and creates no
			// tournament.
			Menu2.current.SetInfo(Menu2.current.info.Text);
		}
	}
}
