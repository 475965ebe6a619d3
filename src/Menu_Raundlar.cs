/*
 * Shows the knockout rounds. Each of the six buttons holds a Phase; OnShow hides them all, and it
 * selects the button for League.phase. It then makes a subset visible by phase and org and lays
 * the visible ones out left to right. Selecting a button through Btn_Click loads either the single
 * final panel or two grids for the first and second legs. NewRowAdded marks the user's team and,
 * once a group is completed, colours one side red. The org panel's click starts a tournament
 * against one opponent per group.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using Bitverse.Unity.Gui;

public class Menu_Raundlar : BaseGUIMenu
{
	public static Menu_Raundlar current;
	public BitControl panelButtons;
	public BitControl panelOrg;
	/// <summary>
	/// OnStart and OnShow index this array as 0 to 5, so it must hold six buttons in phase order.
	/// </summary>
	public BitControl[] buttons;
	public BitControl finalMatch;
	public GridController matches1;
	public GridController matches2;

	/// <summary>
	/// Currently selected button; Btn_Click skips a click on it, and NewRowAdded reads the phase
	/// from it.
	/// </summary>
	BitControl _lastBtn = null;

	protected override void OnAwake()
	{
		current = this;
		Close();
	}

	protected override void OnStart()
	{
		buttons[0].Data = Phase.playoff1;
		buttons[1].Data = Phase.playoff2;
		buttons[2].Data = Phase.roundOf16;
		buttons[3].Data = Phase.quarterFinals;
		buttons[4].Data = Phase.semiFinals;
		buttons[5].Data = Phase.final;

		foreach (BitControl button in buttons)
		{
			AddClick(button, Btn_Click);
		}

		matches1.NewRowAdded = NewRowAdded;
		matches2.NewRowAdded = NewRowAdded;

		panelOrg.Visible = false;
		panelOrg.FindControl("org").MouseClick += Org_Click; 

        GetControl("eleminated").Visible = false;
	}

	protected override void OnShow()
	{
		// Cleared so the Btn_Click call below runs even if the same button was selected on the
		// last show.
		_lastBtn = null;

        GetControl("eleminated").Visible = League.eliminated;
		
		foreach(BitControl button in buttons)
		{
            button.Visible = false;
			button.FindControl("line").Visible = false;
			button.FindControl("text").Color = Trans.MakeColor(90, 90, 90);

			Phase phase = (Phase)button.Data;
			if (phase == League.phase)
			{
				// The current phase's button is selected while all buttons are still hidden;
				// visibility is set afterwards.
				Btn_Click(button, new MouseEventArgs());
			}
		}

		// Relies on Phase ordering: before roundOf16 only the two playoff buttons show; otherwise
		// roundOf16 through final, without roundOf16 for org "CA16".
		if (League.phase < Phase.roundOf16)
		{
			buttons[0].Visible = true;
			buttons[1].Visible = true;
		}
		else
		{
			if (League.IsOrg("CA16"))
			{
				buttons[3].Visible = true;
				buttons[4].Visible = true;
				buttons[5].Visible = true;
			}
			else
			{
				buttons[2].Visible = true;
				buttons[3].Visible = true;
				buttons[4].Visible = true;
				buttons[5].Visible = true;
			}
		}

        float left = 0;
        // Packs the visible buttons from the left with a 15 gap: three 100-wide buttons sit at x
        // 0, 115 and 230, and the panel becomes 345 wide.
        foreach (BitControl button in buttons)
        {
            if (button.Visible)
            {
                button.Location = new Point(left, button.Location.Y);
                left += button.Size.Width + 15;
            }
        }

        panelButtons.Size = new Size(left, panelButtons.Size.Height);
	}

	void Org_Click(object sender, MouseEventArgs e)
	{
		List<int> list = new List<int>();

		foreach(GroupManager group in League.groups)
		{
			// Takes the first team in each group that is not the user's team; a group holding only
			// the user's team makes Find return null, and reading .id then throws.
			list.Add(group.teams.Find(delegate(DataTeam x) { return x.id != User.team.id; }).id);
		}

		Menu_TurnuvaBaslat.current.StartTournament(League.score, League.org, League.org, User.team.id, list);
	}

	public void ShowOrgPanel()
	{
		panelOrg.Visible = true;
		(panelOrg.FindControl("org") as BitGroup).bgImage = League.org.logo as Texture2D;

		// Slides the panel from the bottom edge of the screen up to y 430.
		JQ.Move(panelOrg, new Vector2(0, Screen.height), new Vector2(0, 300+130), 200);
	}

	void Btn_Click(object sender, MouseEventArgs e)
	{
		BitControl control = sender as BitControl;
		// Ignores a repeat click on the selected button and any button for a phase later than
		// League.phase.
		if (control == _lastBtn || (Phase)control.Data > League.phase)
			return;

		if (_lastBtn != null)
		{
			_lastBtn.FindControl("line").Visible = false;
			_lastBtn.FindControl("text").Color = Trans.MakeColor(90, 90, 90);
		}

		_lastBtn = control;
		_lastBtn.FindControl("line").Visible = true;
		_lastBtn.FindControl("text").Color = Trans.MakeColor(35, 145, 245);

		LoadMatches((Phase)control.Data);
	}

	void LoadMatches(Phase phase)
	{
		// The final uses its own single panel; the grids show only for phases before allDone.
		finalMatch.Visible = (phase == Phase.final);
		matches1.control.Visible = (phase < Phase.allDone);
		matches2.control.Visible = (phase < Phase.allDone);

		List<DataMatch> list = League.GetGroupMatches(phase);

		if (phase == Phase.final)
		{
			// The final reads only the first match, so the list must not be empty.
			DataMatch match = list[0];
			finalMatch.FindControl("ad1").Text = match.team1.ad;
			finalMatch.FindControl("ad2").Text = match.team2.ad;
			finalMatch.FindControl("logo1").Image = match.team1.logo;
			finalMatch.FindControl("logo2").Image = match.team2.logo;
			finalMatch.FindControl("skor").Text = match.Score("V");
		}
		else
		{
			DataTable table1 = new DataTable();
			DataTable table2 = new DataTable();

			foreach (DataMatch match in list)
			{
				Dictionary<string, object> row = new Dictionary<string, object>();
				row["t1_id"] = match.t1_id;
				row["t2_id"] = match.t2_id;
				row["ad1"] = match.team1.ad;
				row["ad2"] = match.team2.ad;
				row["logo1"] = match.team1.logo;
				row["logo2"] = match.team2.logo;
				row["skor"] = match.Score("V");

				// Leg 1 goes to matches1 and leg 2 to matches2; matches with any other hafta value
				// are dropped.
				if (match.hafta == 1)
                    table1.AddRow(row);
				else if (match.hafta == 2)
                    table2.AddRow(row);
			}

			matches1.BindTable(table1);
            matches2.BindTable(table2);

            int nextWeek = League.GetNextWeek(phase);

            // The grid for the next week to play gets a teal status and heading; the other grid is
            // grey.
            matches1.control.FindControl("status").Color = (nextWeek == 1) ? Trans.MakeColor(15, 190, 165) : Trans.MakeColor(120, 120, 120);
            matches2.control.FindControl("status").Color = (nextWeek == 2) ? Trans.MakeColor(15, 190, 165) : Trans.MakeColor(120, 120, 120);
            matches1.control.FindControl("_columnText").Color = matches1.control.FindControl("status").Color;
            matches2.control.FindControl("_columnText").Color = matches2.control.FindControl("status").Color;

			// With no second-leg matches, matches1 is centred alone as "Matches"; otherwise titles
			// follow the row counts, e.g. one row gives "Match - 1".
			if (matches2.rows.Count == 0)
			{
				matches2.control.Visible = false;
				matches1.control.CenterHorizontal = true;
				matches1.columnText = "Matches";
			}
			else
			{
				matches2.control.Visible = true;
				matches1.control.CenterHorizontal = false;
				matches1.columnText = (matches1.rows.Count > 1) ? "Matches - 1" : "Match - 1";
				matches2.columnText = (matches2.rows.Count > 1) ? "Matches - 2" : "Match - 2";
			}

			// Each grid's height follows its row container plus 100.
			matches1.control.Size = new Size(matches1.control.Size.Width, matches1.container.Size.Height + 100);
			matches2.control.Size = new Size(matches2.control.Size.Width, matches2.container.Size.Height + 100);

		}
	}

	void NewRowAdded(object sender, GridRow row)
	{
		// Row items are objects, so the ids are compared as strings.
		string teamId = User.team.id.ToString();
        if (row.items["t1_id"].ToString() == teamId)
		{
			row["ad1"].Text += " *";
		}
        else if (row.items["t2_id"].ToString() == teamId)
		{
			row["ad2"].Text += " *";
		}

        // The phase comes from _lastBtn, which Btn_Click sets before LoadMatches adds rows.
        GroupManager group = League.GetGroup((Phase)_lastBtn.Data, Convert.ToInt32(row.items["t1_id"]));
        if (group.isCompleted)
        {
            DataMatchStats stat = group.stats[0];

            // Whichever side is not stats[0]'s team gets a red name.
            if (row.items["t1_id"].ToString() == stat.takim_id.ToString())
                row["ad2"].SetColor(Trans.MakeColor(255, 0, 0));
            else
                row["ad1"].SetColor(Trans.MakeColor(255, 0, 0));
        }
	}
}
