/*
 * Shows the state of the tournament held in Tournament2.current: the group standings, the three
 * group match rounds and one tab per knockout match. OnShow loads the region's teams, then
 * rebuilds the standings, the match grids and the tab buttons in that order. Building the
 * standings can decide whether the player's team leaves the group, which changes Tournament2's
 * status and level, and the later steps read those values. Tab clicks fill the single match tab
 * from the EUMatch stored on the button, coloring and titling it by status, win flag and level.
 */
using System;
using System.Collections.Generic;
using Bitverse.Unity.Gui;
using UnityEngine;

public class MenuTournament : BaseGUIMenu
{
	public static MenuTournament current;
	
	public GridController grid_standing;
	public GridController grid_m1;
	public GridController grid_m2;
	public GridController grid_m3;
	
	public BitControl btn_back;
	public BitControl btn_next;
	
	public BitTabbedPane2 tabbedPane;
	
	public Texture euCup;
	public Texture caCup;
	public Texture afcCup;
	
	public List<BitControl> tabButtons;
	private BitControl _lastBtn;
	
	public MenuTournament(){}
	
	protected override void OnAwake()
	{
		current = this;
		
		btn_back.MouseClick += Back_Click;
		btn_next.MouseClick += Next_Click;
		
		grid_standing.RowCompare = RowCompare;
		
		foreach(BitControl btn in tabButtons)
		{
			btn.MouseClick += tabbtn_click;
		}
	}

	protected override void OnShow()
	{
		Menu2.current.SetLogo(Tournament2.current.region);
		Menu2.current.SetHeader("TOURNAMENT", string.Empty);
		
		if(Tournament2.current.region == EURegion.none)
		{
			Tournament2.current.region = EURegion.europa;
		}
		EUTeam.LoadTeams(Tournament2.current.region);
		
		UpdateStandingGrid();
		UpdateMatchesGrid();
		UpdateTabButtons();
		
		// Status 0 disables the next button and 1 enables it. Any other value leaves it as it was.
		if(Tournament2.current.status == 0)
		{
			btn_next.Enabled = false;
		}
		else if(Tournament2.current.status == 1)
		{
			btn_next.Enabled = true;
		}
	}
	
	private void CheckTournametContinues()
	{
		EUTeam team = Tournament2.current.GetMyTeam();
		EUMatch m3 = Tournament2.current.GetGroupMatch(team, EULevel.m3);
		
		// Acts only once the player's third group match has status 1. The standings must already
		// be bound and sorted, because the check reads row positions.
		if(m3.status == 1)
		{
			int status = 0;
			
			foreach(GridRow row in grid_standing.rows)
			{
				EUTeam rt = row.data as EUTeam;
				
				// Rows are in ranking order, so rowIndex 0 or 1 is a top-two finish and moves the
				// level to roundOf16; otherwise status is set to 0.
				if(row.rowIndex < 2 && rt.id == team.id)
				{
					status = 1;
					break;
				}
			}
			
			if(status == 1)
			{
				Tournament2.current.level = EULevel.roundOf16;
			}
			
			// Either outcome is saved at once, and later OnShow calls then skip this check because
			// level is no longer m3 or status is 0.
			Tournament2.current.status = status;
			Tournament2.Save();
		}
	}
	
	private void UpdateStandingGrid()
	{
		DataTable table = new DataTable();
		List<EUTeam> teams = Tournament2.current.GetGroupTeams();
		
		foreach(EUTeam team in teams)
		{
			EUStats stats = Tournament2.current.GetGroupStats(team);
			Dictionary<string, object> items = new Dictionary<string, object>();
			
			items["object"] = team;
			items["ad"] = team.ad;
			items["logo"] = team.logo;
			
			// These are per-team group statistics; RowCompare reads p, av and a when the grid
			// sorts.
			items["o"] = stats.o;
			items["g"] = stats.g;
			items["b"] = stats.b;
			items["m"] = stats.m;
			items["a"] = stats.a;
			items["y"] = stats.y;
			items["av"] = stats.av;
			items["p"] = stats.p;
			
			table.AddRow(items);
		}
		
		grid_standing.BindTable(table);
		// A descending sort with RowCompare puts the best team at rowIndex 0. RowCompare ignores
		// the key string.
		grid_standing.Sort(string.Empty, SortType.desc);
		
		if(Tournament2.current.status == 1 && Tournament2.current.level == EULevel.m3)
		{
			// Runs after sorting and before the marking loop, so the lost marker below sees any
			// status this check sets.
			CheckTournametContinues();
		}
		
		foreach(GridRow row in grid_standing.rows)
		{
			row["status"].Visible = row.rowIndex < 2;
			
			EUTeam team = row.data as EUTeam;
			if(team.id == Tournament2.current.teamId)
			{
				// The player's row gets a star, plus a red lost note when status is 0 and the team
				// ranked third or lower.
				if(Tournament2.current.status == 0 && row.rowIndex > 1)
				{
					row["ad"].Text += " *  (You Lost)";
					row["ad"].SetColor(Color.red);
				}
				else
				{
					row["ad"].Text += " *";
				}
			}
		}
	}
	
	private void UpdateMatchesGrid()
	{
		grid_m1.BindTable(GetMatchesTable(EULevel.m1));
		grid_m2.BindTable(GetMatchesTable(EULevel.m2));
		grid_m3.BindTable(GetMatchesTable(EULevel.m3));
		
		Color rowLight = Trans.MakeColor(200, 250, 255, 255);
		Color rowDark = Trans.MakeColor(0, 165, 205, 255);
		
		// All three grids return to the neutral colors first, then only the grid of the current
		// group round is highlighted. Round m3 is highlighted only while status is 1, and knockout
		// levels highlight none.
		ResetGridColors();
		if(Tournament2.current.level == EULevel.m1)
		{
			grid_m1.control.FindControl("_rowsGroup").SetColor(rowLight);
			grid_m1.control.FindControl("_columnText").SetColor(rowDark);
		}
		else if(Tournament2.current.level == EULevel.m2)
		{
			grid_m2.control.FindControl("_rowsGroup").SetColor(rowLight);
			grid_m2.control.FindControl("_columnText").SetColor(rowDark);
		}
		else if(Tournament2.current.level == EULevel.m3 && Tournament2.current.status == 1)
		{
			grid_m3.control.FindControl("_rowsGroup").SetColor(rowLight);
			grid_m3.control.FindControl("_columnText").SetColor(rowDark);
		}
	}
	
	private void ResetGridColors()
	{
		Color white = Trans.MakeColor(255, 255, 255, 255);
		Color gray = Trans.MakeColor(100, 100, 100, 255);
		
		grid_m1.control.FindControl("_rowsGroup").SetColor(white);
		grid_m1.control.FindControl("_columnText").SetColor(gray);
		grid_m2.control.FindControl("_rowsGroup").SetColor(white);
		grid_m2.control.FindControl("_columnText").SetColor(gray);
		grid_m3.control.FindControl("_rowsGroup").SetColor(white);
		grid_m3.control.FindControl("_columnText").SetColor(gray);
	}
	
	private void UpdateTabButtons()
	{
		tabButtons[0].FindControl("text").Text = 
				"GROUP - " + Tournament2.current.group.ToString().ToUpper();
		
		// Tabs 1 to 4 carry the knockout EUMatch objects as Data, and the loop below skips any
		// that are null.
		tabButtons[1].Data = Tournament2.current.m_roundOf16;
		tabButtons[2].Data = Tournament2.current.m_quarterFinals;
		tabButtons[3].Data = Tournament2.current.m_semiFinals;
		tabButtons[4].Data = Tournament2.current.m_final;
		
		// In the group stage the group tab is selected. In knockout stages the loop selects the
		// tab whose match level equals the current level.
		if(Tournament2.current.level < EULevel.roundOf16)
		{
			tabbtn_click(tabButtons[0], default(MouseEventArgs));
		}
		
		foreach(BitControl btn in tabButtons)
		{
			if(btn.Data == null){ continue; }
			
			EUMatch match = btn.Data as EUMatch;
			// EULevel is compared by order, so tabs for the current and earlier rounds show and
			// later rounds stay hidden.
			btn.Visible = match.level <= Tournament2.current.level;
			
			if(match.level == Tournament2.current.level)
			{
				tabbtn_click(btn, default(MouseEventArgs));
			}
		}
	}
	
	
	private void tabbtn_click(object sender, MouseEventArgs e)
	{
		BitControl btn = sender as BitControl;
		// Only the previously selected button is dimmed, so _lastBtn must follow every selection
		// for just one tab to look active.
		if(_lastBtn != null)
		{
			_lastBtn.FindControl("text").Color = Trans.MakeColor(120, 120, 120, 255);
			_lastBtn.FindControl("line").Visible = false;
		}
		
		_lastBtn = btn;
		_lastBtn.FindControl("text").Color = Trans.MakeColor(65, 180, 250, 255);
		JQ.Fade(_lastBtn.FindControl("line"), 0, 1, 1, null);
		
		if(btn == tabButtons[0])
		{
			tabbedPane.SelectedTabIndex = 0;
		}
		else
		{
			tabbedPane.SelectedTabIndex = 1;
			// Every knockout tab shares this one pane and refills it from the EUMatch in the
			// button's Data.
			BitControl tabMatch = tabbedPane.FindControl("Tab2");
		
			EUMatch match = btn.Data as EUMatch;
			EUTeam team1 = match.GetTeam1();
			EUTeam team2 = match.GetTeam2();
			
			tabMatch.FindControl("kupa1").Visible = false;
			tabMatch.FindControl("kupa2").Visible = false;
			tabMatch.FindControl("logo1").Image = team1.logo;
			tabMatch.FindControl("logo2").Image = team2.logo;
			tabMatch.FindControl("ad1").Text = team1.ad;
			tabMatch.FindControl("ad2").Text = team2.ad;
			
			// Only one side gets the star, and team1 is checked first.
			if(team1.id == Tournament2.current.teamId)
			{
				tabMatch.FindControl("ad1").Text = team1.ad + " *";
			}
			else if(team2.id == Tournament2.current.teamId)
			{
				tabMatch.FindControl("ad2").Text = team2.ad + " *";
			}
			
			if(match.status == 0)
			{
				tabMatch.FindControl("skor").Text = "V";
			}
			else
			{
				tabMatch.FindControl("skor").Text = match.goal1 + " - " + match.goal2;
			}
			
			// The title defaults to the button's own label with no suffix and the default colors;
			// the branches below override them.
			string sf = string.Empty;
			string st = btn.FindControl("text").Text;
			
			Color c1 = Trans.MakeColor(20, 100, 150, 255);
			Color c2 = Trans.MakeColor(105, 160, 200, 255);
			EUTeam t = Tournament2.current.GetMyTeam();
			
			// With status 0 and the win flag set, the match whose level equals the current level
			// gets the region's champion title, new colors and a cup. Without the flag, that match
			// gets a red lost suffix. While status is 1 only the final tab is recolored.
			if(Tournament2.current.status == 0)
			{
				if(Tournament2.current.win)
				{
					if(Tournament2.current.level == match.level)
					{
						if(Tournament2.current.region == EURegion.europa)
						{
							st = "EURO 2016 CHAMPION";
						}
						else if(Tournament2.current.region == EURegion.america)
						{
							st = "COPA AMERICA CHAMPION";
						}
						else if(Tournament2.current.region == EURegion.asia)
						{
							st = "ASIAN CUP CHAMPION";
						}
						
						c1 = Trans.MakeColor(0, 170, 125, 255);
						c2 = Trans.MakeColor(0, 255, 215, 255);
						
						// The cup side is taken from m_final: if the player's team is team1 there,
						// the cup goes at kupa1, and otherwise at kupa2.
						if(Tournament2.current.m_final.GetTeam1().id == t.id)
						{
							ShowCup(Tournament2.current.region, tabMatch.FindControl("kupa1"));
						}
						else
						{
							ShowCup(Tournament2.current.region, tabMatch.FindControl("kupa2"));
						}
					}
				}
				else
				{
					if(Tournament2.current.level == match.level)
					{
						sf = "  (YOU LOST)";
						c1 = Trans.MakeColor(230, 0, 0, 255);
						c2 = Trans.MakeColor(255, 0, 0, 255);
					}
				}
			}
			else if(Tournament2.current.status == 1 &&
							match.level == EULevel.final)
			{	
				c1 = Trans.MakeColor(170, 115, 0, 255);
				c2 = Trans.MakeColor(255, 215, 0, 255);
			}
			
			tabMatch.FindControl("match panel").SetColor(c2);
			tabMatch.FindControl("match title").SetColor(c1);
			tabMatch.FindControl("match title").Text = st + sf;
		}
	}
	
	public void ShowCup(EURegion region, BitControl c)
	{
		Texture t = null;
		
		// A region other than the three listed leaves the texture null, and the control is still
		// made visible.
		switch(region)
		{
			case EURegion.europa:
				t = euCup;
				break;
			case EURegion.america:
				t = caCup;
				break;
			case EURegion.asia:
				t = afcCup;
				break;
		}
		
		c.Image = t;
		c.Visible = true;
	}
	
	private DataTable GetMatchesTable(EULevel level)
	{
		DataTable table = new DataTable();
		List<EUMatch> matches = Tournament2.current.GetGroupMatches(level);
		
		foreach(EUMatch match in matches)
		{
			Dictionary<string, object> items = new Dictionary<string, object>();
			
			EUTeam t1 = match.GetTeam1();
			EUTeam t2 = match.GetTeam2();
			
			items["object"] = match;
			items["logo1"] = t1.logo;
			items["logo2"] = t2.logo;
			// Match rows use ad2 for names while the standings use ad. The player's team gets the
			// same star marker.
			items["ad1"] = (t1.id == Tournament2.current.teamId) ? 
					t1.ad2 + " *" : t1.ad2;
			items["ad2"] = (t2.id == Tournament2.current.teamId) ? 
					t2.ad2 + " *" : t2.ad2;
			
			// Status 0 shows V in place of a score; any other status shows goal1 - goal2, such as
			// 2 - 1.
			if(match.status == 0)
			{
				items["skor"] = "V";
			}
			else
			{
				items["skor"] = match.goal1 + " - " + match.goal2;
			}
			
			table.AddRow(items);
		}
		
		return table;
	}
	
	#region TOURNAMENT METHODS
	public int RowCompare(string key, GridRow rowA, GridRow rowB)
	{
		// Ranks by p, then av, then a. It returns 1 when rowA ranks higher, 0 when all three tie,
		// and -1 otherwise; for example, two rows both on p 6 with av 2 against av 1 give 1.
		if(rowA.intValue("p") > rowB.intValue("p"))
		{
			return 1;
		}
		else if(rowA.intValue("p") == rowB.intValue("p") &&
			    rowA.intValue("av") > rowB.intValue("av"))
		{
			return 1;
		}
		else if(rowA.intValue("p") == rowB.intValue("p") &&
			    rowA.intValue("av") == rowB.intValue("av") && 
			    rowA.intValue("a") > rowB.intValue("a"))
		{
			return 1;
		}
		else if(rowA.intValue("p") == rowB.intValue("p") &&
			    rowA.intValue("av") == rowB.intValue("av") && 
			    rowA.intValue("a") == rowB.intValue("a"))
		{
			return 0;
		}
		
		return -1;
	}
	
	private EUMatch GetNextMatch()
	{
		// Maps the current level to the player's group match below roundOf16, or to the stored
		// knockout match. Any other level returns null.
		EUMatch match = null;
		EULevel level = Tournament2.current.level;
		
		if(level < EULevel.roundOf16)
		{
			match = Tournament2.current.GetGroupMatch(
				Tournament2.current.GetMyTeam(),
				level);
		}
		else if(level == EULevel.roundOf16)
		{
			match = Tournament2.current.m_roundOf16;
		}
		else if(level == EULevel.quarterFinals)
		{
			match = Tournament2.current.m_quarterFinals;
		}
		else if(level == EULevel.semiFinals)
		{
			match = Tournament2.current.m_semiFinals;
		}
		else if(level == EULevel.final)
		{
			match = Tournament2.current.m_final;
		}
		
		return match;
	}
	#endregion
	
	#region EVENTS
	private void Back_Click(object sender, MouseEventArgs e)
	{
		Menu2.Pass(this, MenuMain.current);
	}
	
	private void Next_Click(object sender, MouseEventArgs e)
	{
		if(Tournament2.current.status == 0)
		{
			return;
		}
	}
	#endregion
}
