/*
 * Shows the user's squad in two grids: lineup players, which have a tactical point, and
 * substitutes, which do not. LoadPlayers builds the rows from User.players and binds both grids.
 * NewRowAdded then numbers each row and hooks drag handlers onto substitute rows only. A drag runs
 * in three steps: Row_MouseDown puts the player into moveIcon, Control_MouseMove keeps the icon
 * above the pointer, and Row_MouseUp drops it onto the tactics area. A non-null moveIcon.Data
 * marks a drag in progress.
 */
using System.Collections.Generic;

using UnityEngine;
using Bitverse.Unity.Gui;

public class Menu_Oyuncular : BaseGUIMenu
{
	public static Menu_Oyuncular current;

	/// <summary>
	/// The substitute row being dragged; Row_MouseUp scales it back to 1 if the drop does not land.
	/// </summary>
	BitControl _selRowControl;

	public BitControl moveIcon;

	public GridController grid1;
	public GridController grid2;

	protected override void OnAwake()
	{
		current = this;
		Close();
	}

	protected override void OnStart()
	{
		moveIcon.Data = null;
		moveIcon.Visible = false;

		grid1.control.Visible = true;
		grid2.control.Visible = false;

		// Both grids share one handler, which tells them apart through row.grid.
		grid1.NewRowAdded = NewRowAdded;
		grid2.NewRowAdded = NewRowAdded;

		control.MouseMove += Control_MouseMove;

		AddClick("btn_list1", OpenList_Click);
		AddClick("btn_list2", OpenList_Click);
	}

	protected override void OnShow()
	{
		// Only the first show loads tactics and builds the lists; later shows keep the current
		// grids and toggle state.
		if (isFirstShow)
		{
			Menu_Taktik.current.Load();

			grid1.control.Visible = true;
			grid2.control.Visible = false;
			GetControl("text1").Text = "PLAYERS (LineUp)";

			LoadPlayers(GridAnim.startTopRight);
		}
	}

	void OpenList_Click(object sender, MouseEventArgs e)
	{
		// Flipping both keeps exactly one grid visible, because OnStart and OnShow start them in
		// opposite states.
		grid1.control.Visible = !grid1.control.Visible;
		grid2.control.Visible = !grid2.control.Visible;

		if (grid1.control.Visible)
			GetControl("text1").Text = "PLAYERS (LineUp)";
		else
			GetControl("text1").Text = "PLAYERS (Subs)";
	}

	public void LoadPlayers(GridAnim anim = GridAnim.none)
	{
		DataTable table1 = new DataTable();
		DataTable table2 = new DataTable();

		foreach (Player player in User.players)
		{
			Dictionary<string, object> row = new Dictionary<string, object>();
			row["player"] = player;
			row["num"] = player.data.per.number;
			// Uses the first entry of playPos, so every player needs at least one.
			row["mevki"] = player.data.per.playPos[0].ToString();
			row["foto"] = player.photo;
			row["ad"] = player.data.per.name;
			row["guc"] = player.data.per.quality;
			row["mac"] = player.data.stats.matchCount;
			row["asist"] = player.data.stats.assist;
			row["gol"] = player.data.stats.goal;
 			row["block"] = TacticsEditor.GetPosColor(player.data.per.mainPos);
			
			// A tactical point puts the player in the lineup grid; without one the player goes to
			// the substitutes grid.
			if (player.GetTacticalPoint() != null)
				table1.AddRow(row);
			else
				table2.AddRow(row);
		}

		grid1.anim = anim;
		grid2.anim = anim;

		grid1.BindTable(table1);
		grid2.BindTable(table2);
	}

	void NewRowAdded(object sender, GridRow row)
	{
		int num = row.rowIndex + 1;

		if (row.grid == grid2)
		{
			// Substitute numbering continues after the eleven lineup rows: rowIndex 0 in grid2
			// shows 12.
			num += 11;

			row["select"].MouseDown += Row_MouseDown;
			row["select"].MouseUp += Row_MouseUp;
		}

		row["num"].Text = num.ToString();
		// The Player is stored on the row control so Row_MouseDown can read it from the clicked
		// child's parent.
		row.control.Data = row.items["player"];

		if (row.intValue("gol") > 0)
		{
			row["gol"].Color = Color.yellow;
			row["icon_gol"].Visible = true;
		}
		else
			row["icon_gol"].Visible = false;
	}

	void Row_MouseDown(object sender, MouseEventArgs e)
	{
		// The sender is the row's "select" child, so its parent is the whole row.
		_selRowControl = (sender as BitControl).Parent;
		JQ.SetScale(_selRowControl, 0.85f);

		Player player = _selRowControl.Data as Player;
		moveIcon.Data = player;
		moveIcon.Image = player.photo;
	}

	void Control_MouseMove(object sender, Vector2 pos)
	{
		if (moveIcon.Data != null)
		{
			moveIcon.Visible = true;
			// Centres the icon on the pointer and lifts it clear above it; with an 80-wide,
			// 60-high icon, x moves left 40 and y moves up 95.
			pos.x -= (moveIcon.Size.Width / 2);
			pos.y -= (moveIcon.Size.Height + 35);

			Rect rect = moveIcon.AbsolutePosition;
			rect.position = control.Stage.GetScreenCoord(pos);
			moveIcon.AbsolutePosition = rect;
		}
	}

	void Row_MouseUp(object sender, MouseEventArgs e)
	{
		// A drop counts only while a drag is active and the pointer is over the tactics area.
		if (moveIcon.Data != null && TacticsEditor.areaControl.IsControlHover)
		{
			Vector2 pos = control.Stage.GetScreenCoord(moveIcon.AbsolutePosition.position);

			Player player1 = moveIcon.Data as Player;
			TacticalPoint p = TacticsEditor.GetNearActivePointAsRealCoord(pos, null);
			// The nearest active point's current player is taken off it, and the dragged player
			// takes that point.
			Player player2 = p.handler.player;

			player2.tacticsHandler.FocusPoint(null);

			player1.tacticsHandler.FocusPoint(p);
			player1.tacticsHandler.PlayScaleAnim();

			Tactics.Save();
			// Saving and reloading moves the displaced player into the substitutes grid; the loop
			// then finds that row and plays a bounce on it.
			LoadPlayers(GridAnim.none);

			foreach (GridRow row in grid2.rows)
			{
				Player player = row.items["player"] as Player;
				if (player == player2)
				{
					JQ.Scale(row.control, 0.4f, 1.2f, 1, delegate(BitControl c)
					{
						JQ.Scale(row.control, 1, 0.7f);
					});
					break;
				}
			}
		}
		else
			JQ.SetScale(_selRowControl, 1);

		// Clearing Data ends the drag, so Control_MouseMove stops moving the icon.
		moveIcon.Data = null;
		moveIcon.Visible = false;
	}
}
