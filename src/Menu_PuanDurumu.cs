/*
 * Shows the league standings across two grids and a fixture panel that switches between one week's
 * matches for every team and the user's team's matches over a range of weeks. OnStart wires the
 * row-added callbacks, which mark the user's team and add icons, and the click handlers. OnShow
 * resets the week state, picks the standings view from the team's position and loads both panels.
 * The fields _showGrid, _week and _teamFixtureWeek carry the current view between clicks.
 * UpdateOrgPanelState shows a panel offering the "CL" or "EL" tournament once the league is
 * completed.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using Bitverse.Unity.Gui;

public class Menu_PuanDurumu : BaseGUIMenu
{
	public static Menu_PuanDurumu current;
	public BitControl panelOrg;
	public BitControl btn_up;
	public BitControl btn_down;
	public Texture iconDown;
	public Texture iconFix;
	public Texture iconUp;
	public Texture iconCup;
	public Texture iconCL;
	public Texture iconEL;

	public BitControl btn_allFixture;
	public BitControl btn_teamFixture;

	public GridController grid_standing1;
	public GridController grid_standing2;
	public GridController grid_allFixture;
	public GridController grid_teamFixture;

	/// <summary>
	/// Holds the standings view the next Standing_Click will load, not the one on screen: 1 loads
	/// rows 1-10 and the last three, 2 loads rows 1-3 and 11 to the end.
	/// </summary>
	int _showGrid;
	int _week;
	int _teamFixtureWeek;

	/// <summary>
	/// Positions are compared with &lt;, so 4 lets positions 1-3 in, and 7 (for _limitEL) lets
	/// positions 4-6 in.
	/// </summary>
	int _limitCL = 4;
	int _limitEL = 7;

	protected override void OnAwake()
	{
		current = this;
		Close();
	}

	protected override void OnStart()
	{
		grid_standing1.NewRowAdded = StandingRowAdded;
		grid_standing2.NewRowAdded = StandingRowAdded;
		grid_allFixture.NewRowAdded = AllFixtureRowAdded;
		grid_teamFixture.NewRowAdded = TeamFixtureRowAdded;

		panelOrg.Visible = false;
		panelOrg.FindControl("org1").MouseClick += Org_Click; 
		panelOrg.FindControl("org2").MouseClick += Org_Click; 

		AddClick(btn_up, Standing_Click);
		AddClick(btn_down, Standing_Click);
		AddClick(GetControl("btn back"), BackWeek_Click);
		AddClick(GetControl("btn next"), NextWeek_Click);
		AddClick(btn_allFixture, Btn_AllFixtureClick);
		AddClick(btn_teamFixture, Btn_TeamFixtureClick);
	}

	protected override void OnShow()
	{
		int pos = League.group.GetTeamStats(User.team.id).num;
		_week = League.group.week;
		_teamFixtureWeek = 1;
		// Chooses the view in which the user's row is visible, because Standing_Click flips the
		// value and then loads the view it held before.
		_showGrid = (pos < 11) ? 1 : 2;
		
		// A null sender and an empty MouseEventArgs are enough, because both handlers ignore their
		// arguments.
		Standing_Click(null, new MouseEventArgs());
		Btn_AllFixtureClick(null, new MouseEventArgs());
	}

	public void UpdateOrgPanelState()
	{
		int pos = League.group.GetTeamStats(User.team.id).num;

		// The panel needs a completed league, a position within _limitEL, and no DataFile entry
		// named from League.orgId with the "_2" suffix.
		if (League.group.isCompleted && pos < _limitEL && !DataFile.Exists("game_" + League.orgId + "_2"))
		{
			panelOrg.Visible = true;
			JQ.Move(panelOrg, new Vector2(0, Screen.height), new Vector2(0, 300 + 130), 200);

			BitControl c1 = panelOrg.FindControl("org1");
			BitControl c2 = panelOrg.FindControl("org2");

			// Positions 1-3 get both buttons. Positions 4-6 get only org2, centred to fill the
			// space.
			if (pos < _limitCL)
			{
				c1.Visible = true;
				c2.Visible = true;

				c1.CenterHorizontal = false;
				c2.CenterHorizontal = false;
			}
			else
			{
				c1.Visible = false;
				c2.Visible = true;

				c1.CenterHorizontal = false;
				c2.CenterHorizontal = true;
			}
		}
		else
		{
			panelOrg.Visible = false;
		}
	}

	void Org_Click(object sender, MouseEventArgs e)
	{
		BitControl c = sender as BitControl;

		// A click on org1 creates the "CL" organization. Any other sender gets "EL".
		DataOrg targetOrg = DataManager.CreateOrg(c == panelOrg.FindControl("org1") ? "CL" : "EL");
		Menu_TurnuvaBaslat.current.StartTournament(0, League.org, targetOrg, User.team.id, null);
	}

	void Standing_Click(object sender, MouseEventArgs e)
	{
		if (_showGrid == 1)
		{
			_showGrid = 2;

			LoadStandign(grid_standing1, 1, 10);
			// LoadStandign takes 1-based inclusive positions, so with 20 teams this loads
			// positions 18 to 20, the last three.
			LoadStandign(grid_standing2, League.group.teamCount - 2, League.group.teamCount);
			// Moves the second grid down below ten rows, or up below three rows in the other view.
			grid_standing2.control.Location = new Point(0, 404);
		}
		else if (_showGrid == 2)
		{
			_showGrid = 1;

			LoadStandign(grid_standing1, 1, 3);
			LoadStandign(grid_standing2, 11, League.group.teamCount);
			grid_standing2.control.Location = new Point(0, 124);
		}
	}

	void LoadStandign(GridController grid, int startNum, int endNum)
	{
		DataTable table = new DataTable();

		// Turns 1-based inclusive positions into list indexes. For example, (11, 20) reads
		// stats[10] to stats[19], so stats must hold at least endNum entries.
		for (int i = startNum-1; i < endNum; i++)
		{
			DataMatchStats stats = League.group.stats[i];
			Dictionary<string, object> row = table.NewRow();
			row["t_id"] = stats.takim_id;
			row["num"] = stats.num;
			row["logo"] = stats.team.logo;
			row["ad"] = stats.team.ad.ToUpper();
			row["o"] = stats.o;
			row["g"] = stats.g;
			row["b"] = stats.b;
			row["m"] = stats.m;
			row["a"] = stats.a;
			row["y"] = stats.y;
			// Only positive goal differences get a "+" prefix. Zero and negative values keep their
			// plain ToString form.
			row["av"] = stats.av > 0 ? "+" + stats.av : stats.av.ToString();
			row["p"] = stats.p;

			if (stats.up == PtsUp.down)
			{
				row["status"] = iconDown;
			}
			else if (stats.up == PtsUp.up)
			{
				row["status"] = iconUp;
			}
			else
			{
				row["status"] = iconFix;
			}
		}

		grid.BindTable(table);
	}

	void StandingRowAdded(object sender, GridRow row)
	{
		if (int.Parse(row.items["t_id"].ToString()) == User.team.id)
		{
			row["ad"].Text += " *";
			// The user's row is yellow inside the top ten and red below it.
			row["ad"].Color = row.intValue("num") < 11 ? Color.yellow : Color.red;
			row["num"].Color = row.intValue("num") < 11 ? Color.yellow : Color.red;
		}

		// Movement arrows show only after at least one game and while the league is still running.
		row["status"].Visible = Game.gameCount > 0 && !League.group.isCompleted;

		int pos = row.intValue("num");

		// cup
		if (pos == 1 && League.group.isCompleted)
		{
			row["cup"].Visible = true;
			row["cup"].Image = iconCup;
		}

        // CL / EL
        if (pos < _limitCL)
        {
            row["lig"].Visible = true;
            row["lig"].Image = iconCL;
        }
        else if (pos < _limitEL)
		{
			row["lig"].Visible = true;
			row["lig"].Image = iconEL;
		}
	}

	void AllFixtureRowAdded(object sender, GridRow row)
	{
		string teamId = User.team.id.ToString();
		// Compares the ids as strings, because row.items holds objects.
		if (row.items["t1_id"].ToString() == teamId)
		{
			row["ad1"].Text += " *";
			row.control.SetColor(Color.red);
		}
		else if (row.items["t2_id"].ToString() == teamId)
		{
			row["ad2"].Text += " *";
			row.control.SetColor(Color.red);
		}

		// Compares against the same "-" that LoadAllMatches passes to Score.
		if (row["skor"].Text == "-")
		{
			row["block"].Color = Color.white;
		}
	}

	void TeamFixtureRowAdded(object sender, GridRow row)
	{
		string teamId = User.team.id.ToString();
		if (row.items["t1_id"].ToString() == teamId)
		{
			row["ad1"].Text += " *";
		}
		else if (row.items["t2_id"].ToString() == teamId)
		{
			row["ad2"].Text += " *";
		}

		if (row["skor"].Text == "-")
		{
			row["block"].Color = Color.white;
		}
	}

	void LoadAllMatches(int week)
	{
		List<DataMatch> matches = League.group.GetWeekMatches(week);
		DataTable table = new DataTable();

		foreach (DataMatch match in matches)
		{
			Dictionary<string, object> row = table.NewRow();
			row["t1_id"] = match.t1_id;
			row["t2_id"] = match.t2_id;
			row["ad1"] = match.team1.kisa_ad;
			row["ad2"] = match.team2.kisa_ad;
			row["logo1"] = match.team1.logo;
			row["logo2"] = match.team2.logo;
			row["skor"] = match.Score("-");
		}

		grid_allFixture.BindTable(table);
		grid_allFixture.columnText = "WEEK " + week;
	}

	void LoadTeamMatches(int startWeek)
	{
		List<DataMatch> matches = League.group.GetTeamMatches(MatchFindType.all, User.team.id);
		DataTable table = new DataTable();

		foreach (DataMatch match in matches)
		{
            // Keeps a window of ten weeks, inclusive, starting at startWeek.
            if (match.hafta >= startWeek && match.hafta <= startWeek + 9)
			{
				Dictionary<string, object> row = table.NewRow();
				row["t1_id"] = match.t1_id;
				row["t2_id"] = match.t2_id;
				row["ad1"] = match.team1.kisa_ad;
				row["ad2"] = match.team2.kisa_ad;
				row["logo1"] = match.team1.logo;
				row["logo2"] = match.team2.logo;
				row["skor"] = match.Score("-");
				row["hafta"] = "WEEK  " + match.hafta;
			}
		}

		grid_teamFixture.BindTable(table);
		grid_teamFixture.columnText = User.team.ad.ToUpper();
	}

	void BackWeek_Click(object sender, MouseEventArgs e)
	{
		// Both week buttons page whichever fixture grid is visible.
		if (grid_allFixture.control.Visible)
		{
			_week--;
			if (_week < 1)
				_week = 1;

			LoadAllMatches(_week);
		}
		else if (grid_teamFixture.control.Visible)
		{
			// Pages move by 9 while a page shows 10 weeks, so neighbouring pages share one week.
			// For example, 10-19 steps back to 1-10.
			_teamFixtureWeek -= 9;
			if (_teamFixtureWeek < 1)
				_teamFixtureWeek = 1;

			LoadTeamMatches(_teamFixtureWeek);
		}
	}

	void NextWeek_Click(object sender, MouseEventArgs e)
	{
		if (grid_allFixture.control.Visible)
		{
			_week++;
			if (_week > League.group.weekCount)
				_week = League.group.weekCount;

			LoadAllMatches(_week);
		}
		else if (grid_teamFixture.control.Visible)
		{
			_teamFixtureWeek += 9;
			// Clamps the start so the last page ends at weekCount. With 38 weeks the highest start
			// is 29, which shows weeks 29 to 38.
			if (_teamFixtureWeek > League.group.weekCount - 9)
				_teamFixtureWeek = League.group.weekCount - 9;

			LoadTeamMatches(_teamFixtureWeek);
		}
	}

	void Btn_AllFixtureClick(object sender, MouseEventArgs e)
	{
		// The purple colour marks the active tab and black marks the other one.
		btn_allFixture.SetColor(Trans.MakeColor(133, 36, 144));
		btn_teamFixture.SetColor(Color.black);

		grid_allFixture.control.Visible = true;
		grid_teamFixture.control.Visible = false;

		// _week survives tab switches, so the all-fixtures grid reopens on the week last viewed.
		LoadAllMatches(_week);
	}

	void Btn_TeamFixtureClick(object sender, MouseEventArgs e)
	{
		btn_allFixture.SetColor(Color.black);
		btn_teamFixture.SetColor(Trans.MakeColor(133, 36, 144));

		grid_allFixture.control.Visible = false;
		grid_teamFixture.control.Visible = true;

		// _teamFixtureWeek also survives tab switches, so the team grid reopens on the page last
		// viewed.
		LoadTeamMatches(_teamFixtureWeek);
	}
}
