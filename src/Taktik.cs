/*
 * Runs the tactics menu: on first show it fills a grid with the user's players and hooks mouse
 * events on each player's on-field tactics handler. Players change tactical points by drag and
 * drop, either dragging a grid row onto the field area or onto another row, or dragging a handler
 * to the nearest point, which is checked against per-position limits. Every accepted change sets
 * isDataChanged. ContinueMatch reads that flag mid-match, takes out players left without a point,
 * creates objects for new ones and resumes play. The menu shares its drag icon, sorting and row
 * selection with the Oyuncular grid, and defers to TeamTacticsEditor while a taker selection is
 * active.
 */
using UnityEngine;
using System.Collections.Generic;
using Bitverse.Unity.Gui;
using System;


public class Taktik:BaseGUIMenu
{
	#region Public Variables
	/// <summary>
	/// Set in OnAwake; ContinueMatch and outside code reach the menu through this static field.
	/// </summary>
	public static Taktik current;
	
	public GridController grid;
	public Color activeRowColor;
	/// <summary>
	/// Drag icon that follows the pointer during a row drag; PlayerMovingEnd hides it.
	/// </summary>
	public BitControl moveIcon;
	public GUITexture moveGui;
	/// <summary>
	/// UpdatePlayerStatus reads indexes 0, 1 and 2, so the list needs at least three textures.
	/// </summary>
	public List<Texture> icons;
	
	public BitTabbedPane2 tabbed;
	
	public BitButton btn_dizilis;
	public BitButton btn_kurgu;
	public BitButton btn_oyuncular;	
	public BitButton btn_devam;
	
	public UnityEngine.Object playerPref;
	public UnityEngine.Object player2DPref;
	public UnityEngine.Object playerTargetHandlerPref;
	
	[HideInInspector]
	public bool isDataChanged = false;	
	[HideInInspector]
	public int playerChangeCount = 0;
	
	#endregion
	#region Private Variables
		
	private BitButton _activeButton;	
	private Player _selPlayer;
	
	/// <summary>
	/// Colour the highlighted row had before highlighting, put back on the next Row_MouseDown.
	/// </summary>
	private Color _oldRowColor;	
	private GridRow _oldRow;	
	/// <summary>
	/// Row under the pointer, used as the drop target when a row is released on another row.
	/// </summary>
	private GridRow _enterRow;	
	/// <summary>
	/// A row drag only starts once the pointer has left this screen position.
	/// </summary>
	private Vector2 _lastMouseDownPos;
	/// <summary>
	/// Shared by row drags and handler drags.
	/// </summary>
	private bool _dragStart = false;	
	
	/// <summary>
	/// Handler grabbed in Handler_MouseDown; only this handler reacts to later drag and release
	/// events.
	/// </summary>
	private TacticsEditorHandler _selHandler;
	#endregion
	#region Life Cycle
	
	protected override void OnAwake()
	{
		Taktik.current = this;
		
		// A click on the menu itself ends any pending taker selection.
		this.control.MouseClick += new MouseClickEventHandler(this.Mouse_Click);			
	}
	
	protected override void OnStart()
	{	
		this.moveIcon.Visible = false;
		
		// The grid delegates are assigned, not added, so the grid uses RowCompare for sorting and
		// NewRowAdded to wire each row.
		this.grid.NewRowAdded = new NewRowAddedEventHandler(this.NewRowAdded);
		this.grid.RowCompare = new RowCompareEvent(this.RowCompare);
		this.grid.RowIndexChanged = new RowIndexChangedEventHandler(this.RowIndexChanged);
		
		this.btn_dizilis.MouseClick += new MouseClickEventHandler(this.btn_dizilis_click);
		this.btn_kurgu.MouseClick += new MouseClickEventHandler(this.btn_kurgu_click);
		this.btn_oyuncular.MouseClick += new MouseClickEventHandler(this.btn_oyuncular_click);
		this.btn_devam.MouseClick += new MouseClickEventHandler(this.btn_devam_click);
	}
	
	protected override void OnShow()
	{
		// The table is built once, and the handler events are subscribed in the same loop, so each
		// player gets them only once; later shows only refresh icons and stamina.
		if(this.grid.table == null)
		{
			DataTable table = new DataTable();
			
			foreach(Player p in User.players)
			{
				Dictionary<string, object> dict = new Dictionary<string, object>();
				dict["object"] = p;
				// Numbers below 10 get two leading spaces so names line up; number 7 gives "  7
				// " followed by the name.
				dict["adi"] = (p.data.per.number < 10 ? "  " + p.data.per.number : p.data.per.number.ToString()) + "   " + p.data.per.name;
				dict["pozisyonlar"] = p.data.per.PlayPositions;
				dict["taktik_poz"] = "- - -";
				
				table.rows.Add(dict);
				
				p.tacticsHandler.control.MouseDown += new MouseDownEventHandler(this.Handler_MouseDown);
				p.tacticsHandler.control.MouseUp += new MouseUpEventHandler(this.Handler_MouseUp);
				p.tacticsHandler.control.MouseDrag += new MouseDragEventHandler(this.Handler_MouseDrag);
			}
			
			this.grid.BindTable(table);
			// The key is empty because RowCompare ignores it; both grids are sorted so their order
			// matches.
			this.grid.Sort(String.Empty, SortType.desc);
			Oyuncular.current.grid.Sort(String.Empty, SortType.desc);
			
			// Selects the first row as if it were clicked, which needs at least one player.
			this.Row_MouseDown(this.grid.rows[0].control, default(MouseEventArgs));
		}
		
		this.UpdatePlayerStatus();		
		this.UpdatePlayerStamina();
		this.UpdatePlayerStates();
	}
	
	protected override void OnClose()
	{
		// Ends any drag and taker selection so none carries over after the menu closes.
		this.PlayerMovingEnd();
		TeamTacticsEditor.current.FinishingSelPlayers();
	}

	
	#endregion
	
	#region UI Event Handlers
	
	private void Mouse_Click(object sender, MouseEventArgs e)
	{
		TeamTacticsEditor.current.FinishingSelPlayers();
	}
	
	private void UpdatePlayerStatus()
	{
		// Card state exactly 4 gives icons[0], above 4 gives icons[1], otherwise any disability
		// gives icons[2], else the icon is cleared; cards take precedence over disability.
		foreach(GridRow r in this.grid.rows)
		{
			Player p = r.data as Player;
			
			Texture icon = null;
			
			if(p.data.stats.cardState == 4)
			{
				icon = this.icons[0];
			}
			else if(p.data.stats.cardState > 4)
			{
				icon = this.icons[1];
			}
			else if(p.data.stats.disabilityState > 0)
			{
				icon = this.icons[2];
			}
			
			r["durum"].Image = icon;
		}
	}
	
	private void UpdatePlayerStamina()
	{		
		foreach(Player p in User.players)
		{			
			// The bar is shown only once a match has started; stamina is taken from saved data
			// only for players with no match object.
			p.tacticsHandler.ShowBar(Game.startGame);
			if(p.obj == null){
				p.tacticsHandler.UpdateBar(p.data.phys.stamina);
			}			
		}
		
	}
	
	private void UpdatePlayerStates()
	{
		foreach(Player p in User.players)
		{
			Texture icon = null;
			
			// During a match the icon comes from the live object's card and disability; bench
			// players without an object get none. Before a match the same thresholds as
			// UpdatePlayerStatus apply to saved data.
			if(Game.startGame && p.obj != null)
			{
				if(p.obj.stats.card == CardState.yellow)
				{
					icon = p.tacticsHandler.iconYCard;
				}
				else if(p.obj.stats.card == CardState.red || p.obj.stats.card == CardState.yellowToRed)
				{
					icon = p.tacticsHandler.iconRCard;
				}
				else if(p.obj.stats.disability != Disability.none)
				{
					icon = p.tacticsHandler.iconDis;
				}
				
			}
			else if(!Game.startGame)
			{
				if(p.data.stats.cardState == 4)
				{
					icon = p.tacticsHandler.iconYCard;
				}
				else if(p.data.stats.cardState > 4)
				{
					icon = p.tacticsHandler.iconRCard;
				}
				else if(p.data.stats.disabilityState > 0)
				{
					icon = p.tacticsHandler.iconDis;
				}
			
			}
			
			p.tacticsHandler.stateIcon = icon;
		}
	}
	
	private void SetActiveButton(object sender)
	{		
		BitButton button = sender as BitButton;
		
		// The previous button goes back to its normal image before the new one is marked active.
		if(this._activeButton != null)
		{			
			this._activeButton.Image = this._activeButton.normalImage;
		}
		
		this._activeButton = button;		
		this._activeButton.Image = this._activeButton.activeImage;
	}
		
	public void btn_dizilis_click(object sender, MouseEventArgs e)
	{		
		// Shows this menu on tab 0; the sibling handler below differs only in selecting tab 1.
		this.SetActiveButton(this.btn_dizilis);		
		this.Show();
		Oyuncular.current.Close();
		this.tabbed.SelectedTabIndex = 0;
	}
	
	private void btn_kurgu_click(object sender, MouseEventArgs e)
	{		
		this.SetActiveButton(this.btn_kurgu);		
		this.Show();
		Oyuncular.current.Close();
		this.tabbed.SelectedTabIndex = 1;
	}
	
	private void btn_oyuncular_click(object sender, MouseEventArgs e)
	{
		this.SetActiveButton(this.btn_oyuncular);	
		this.Close();
		Oyuncular.current.Show();
	}
	
	private void btn_devam_click(object sender, MouseEventArgs e)
	{
		// Mid-match the button resumes play; otherwise it returns to the main menu stage.
		if(Game.startGame)
		{
			this.ContinueMatch();
		}
		else
		{
			this.Close();
			Stage.menu.Visible = true;
			Stage.tactics.Visible = false;
		}
	}
	
	private void ContinueMatch()
	{
		Taktik.current.PlayerMovingEnd();
		TeamTacticsEditor.current.FinishingSelPlayers();
		
		// Does nothing after full time. Team tactics are applied before player changes.
		if(Game.startGame && Game.system.state != GameState.FullTime)
		{
			if(TeamTacticsEditor.current.isDataChanged)
			{
				TeamTacticsEditor.current.ApplyTactics(Game.myTeam.tactics);
				Debug.Log("ApplyTeamTactics");
			}
			
			if(Taktik.current.isDataChanged)
			{
				int i = 0;
				List<Player> players = User.players;
				
				// i advances only for players that are kept, so the loop relies on ExcludePlayer
				// removing p from friends; otherwise it would revisit the same index.
				while(i < Game.myTeam.friends.Count)
				{
					BasePlayer p = Game.myTeam.friends[i];
					
					if(p.info.GetTacticalPoint() == null)
					{
						// Players left without a tactical point are moved to (0, -50) and get
						// their leaving minute.
						p.position2d = new Vector2(0, -50);
						p.stats.outMinute = Game.system.minute;
						
						Game.myTeam.ExcludePlayer(p);
						Debug.Log("< Çıkan oyuncu : " + p.data.per.name);
					}
					else
					{
						i++;
					}
				}
				
				
				bool isPlayerChanged = false;
				foreach(Player p in players)
				{					
					if(p.GetTacticalPoint() == null) continue;
					// A player with a point but no match object is a substitute coming on: create
					// the object, load its tactic and animations and add it to the team.
					if(p.obj == null)
					{
						isPlayerChanged = true;
						
						//Create player
						p.CreateObj(Game.is3D ? this.playerPref : this.player2DPref); 
						p.tacticsHandler.point.ApplyToTacticsData(p.obj.tactic);
						p.obj.LoadAnimations();
						Game.myTeam.AddPlayer(p.obj);						
						
						p.obj.ball = p.obj.team.ball;						
						
						Vector2 newPos = p.obj.tactic.coord;
						// When the team plays towards the right, the coordinate is rotated 180
						// degrees about the origin, so (10, 20) becomes (-10, -20).
						if(Game.myTeam.direction == GD.right){				
							newPos = Geom.RotatePoint(newPos, Vector2.zero, 180);
						}
						p.obj.position2d = newPos;
						p.obj.stats.inMinute = Game.system.minute;
						
						GameObject targetObj = Instantiate(playerTargetHandlerPref) as GameObject;
						
						PlayerTargetHandler targetHandler = targetObj.GetComponent<PlayerTargetHandler>();
						targetHandler.Initialize(p.obj, 6f);
						
						Debug.Log("> Giren oyuncu : " + p.data.per.name);
					}
					else
					{
						// Players already on the pitch only get their tactic data refreshed.
						p.tacticsHandler.point.ApplyToTacticsData(p.obj.tactic);
					}					
				}
				
				// Runs after every player's tactic data is set, so newly created players are
				// rotated along with the rest.
				if(Game.myTeam.direction == GD.right){				
					Game.myTeam.RotatePlayerTactics(180);
				}
				
				// Groups and helper players are rebuilt for the changed roster.
				Game.myTeam.BuildPlayerGroups();
				Game.myTeam.DefineHelperPlayers();
				
				if(isPlayerChanged)
				{						
					EventController.current.Show("Oyuncu Değişimi", Game.myTeam.data.ad, "icon_uniform", 4f, null);
				}
				
				Debug.Log("ApplyPlayerTactics");
			}
			
			// Both flags are cleared even when nothing changed, then the game stage, camera and
			// play resume.
			Taktik.current.isDataChanged = false;
			TeamTacticsEditor.current.isDataChanged = false;
			
			UIController.current.UpdateMobileUIVisibility();
			Stage.game.Visible = true;
			Stage.tactics.Visible = false;
			
			Cam.menu.enabled = false;
			Cam.game.enabled = true;
			Game.Resume();
		}

	}
	
	private void Save_MouseClick(object sender, MouseEventArgs e)
	{
	}
	
		
	private void SaveTeamTactics_CB(WWW www)
	{
		// Puts the save button's label back when the request's callback runs.
		this.GetControl("btn_save").Text = "Kaydet";
		
		Debug.Log("SaveTeamTactics_CB");
	}
	
	#endregion
	
	#region Grid Controller Events
	/// <summary>
	/// The key is ignored. A player with a point ranks above one without, since 1 is returned when
	/// only A has a point. Two unassigned players are ordered by main position, two assigned
	/// players by tactical position and then by main position, each comparison reversed.
	/// </summary>
	public int RowCompare(string key, GridRow rowA, GridRow rowB)
	{
		Player playerA = rowA.data as Player;		
		Player playerB = rowB.data as Player;
		
		MainPos posA = playerA.data.per.mainPos;
		MainPos posB = playerB.data.per.mainPos;
		
		if(playerA.tacticsHandler.point != null && playerB.tacticsHandler.point == null)
		{
			return 1;
		}
		else if(playerA.tacticsHandler.point == null && playerB.tacticsHandler.point != null)
		{
			return -1;
		}
		else if(playerA.tacticsHandler.point == null && playerB.tacticsHandler.point == null)
		{
			return posA.CompareTo(posB) * -1;
		}
		
		TacticPos tacticA = playerA.tacticsHandler.point.position;
		TacticPos tacticB = playerB.tacticsHandler.point.position;

		if(tacticA == tacticB && posA == posB) return 0;
		else if(tacticA == tacticB) return posA.CompareTo(posB) * -1;
		return tacticA.CompareTo(tacticB) * -1;
	}
	
			
	public void NewRowAdded(object sender, GridRow row)
	{
		row.control.MouseMove += new MouseMoveEventHandler(this.Row_MouseMove);		
		row.control.MouseExit += new MouseExitEventHandler(this.Row_MouseExit);
		row.control.MouseDown += new MouseDownEventHandler(this.Row_MouseDown);		
		row.control.MouseUp += new MouseUpEventHandler(this.Row_MouseUp);
		row.control.MouseDrag += new MouseDragEventHandler(this.Row_MouseDrag);
		
		// Mouse events are wired on every row passed in; the name-cell click, and the row stored
		// in that cell's Data, only on rows of this menu's grid.
		if(row.grid == this.grid)
		{
			row["adi"].Data = row;
			row["adi"].MouseClick += new MouseClickEventHandler(this.Player_MouseClick);
		}
	}
		
	private void Player_MouseClick(object sender, MouseEventArgs e)
	{
		// Ignored while a taker selection is active; otherwise switches to the Oyuncular view and
		// selects the same player's row there.
		if(TeamTacticsEditor.current.selection != Selection.none)
		{
			return;
		}
		
		GridRow row = (sender as BitControl).Data as GridRow;
		Player player = row.data as Player;
		
		foreach(GridRow r in Oyuncular.current.grid.rows)
		{
		
			if(player.Equals(r.data))
			{
				this.btn_oyuncular_click(sender, e);
				Row_MouseDown(r.control, e);
				break;
			}
		}
		
	}
	
	private void RowIndexChanged(object sender, GridRow row)
	{
		Player player = row.data as Player;
		
		row["pozisyonlar"].Text = player.data.per.PlayPositions;
		
		// Players without a point are dimmed, name at alpha 0.6 and jersey at 0.4, and show "- -
		// -" as their position.
		if(player.tacticsHandler.point != null) 
		{
			row["adi"].Color = new Color(1,1,1,1);
			row["forma"].Color = player.tacticsHandler.Color;
			row["taktik_poz"].Text = player.tacticsHandler.point.position.ToString();
		}
		else
		{
			row["adi"].Color = new Color(1f, 1f, 1f, 0.6f);
			row["forma"].Color = new Color(1f, 1f, 1f, 0.4f);
			row["taktik_poz"].Text = "- - -";
		}
	}
	#endregion
	
	#region Red/Green Bar Events
		
	private void Row_MouseMove(object sender, Vector2 mousePos)
	{
		this._enterRow = (sender as BitControl).Data as GridRow;
	}
	
	private void Row_MouseExit(object sender, Vector2 mousePos)
	{
		this._enterRow = null;
	}
	
	private void Row_MouseDown(object sender, MouseEventArgs e)
	{
		GridRow row = (sender as BitControl).Data as GridRow;
		Player player = row.data as Player;
		
		// The old row's colour is put back before the new row's colour is read, so clicking the
		// same row twice stores its real colour and not activeRowColor.
		if(this._oldRow != null) this._oldRow.control.SetColor(this._oldRowColor);
		
		this._oldRow = row;
		this._oldRowColor = this._oldRow.control.Color;
		
		this._oldRow.control.SetColor(this.activeRowColor);
		
		
		// The profile is shown only for rows of the Oyuncular grid.
		if(row.grid == Oyuncular.current.grid)
		{
			Oyuncular.current.ShowProfil(player);
		} 
		
		// Hides the previous player's point and shows the newly selected one's.
		if(this._selPlayer != null && this._selPlayer.tacticsHandler.point != null)
		{
			this._selPlayer.tacticsHandler.point.Visible = false;
		}
		
		this._selPlayer = player;
		
		this._lastMouseDownPos = this.control.Stage.GetScreenCoord(Input.mousePosition);
		
		if(this._selPlayer.tacticsHandler.point != null)
		{
			this._selPlayer.tacticsHandler.point.Visible = true;
		}
	}
	
	private void Row_MouseDrag(object sender, MouseDragEventArgs e)
	{		
		// Nothing happens until the pointer leaves the mouse-down position, or while a taker
		// selection is active.
		if(this._lastMouseDownPos == this.control.Stage.GetScreenCoord(Input.mousePosition) || TeamTacticsEditor.current.selection != Selection.none)
		{
			return;
		}

		GridRow row = (sender as BitControl).Data as GridRow;
		
		if(!this._dragStart)
		{
			this._dragStart = true;
			Color c = row["forma"].Color;

			// On the first drag frame both drag icons take the jersey colour at alpha 0.8.
			c.a = 0.8f;
			this.moveIcon.Color = c;			
			Oyuncular.current.moveIcon.Color = c;
		}
		
		if(this._dragStart)
		{			
			Vector2 screenMousePos = this.control.Stage.GetScreenCoord(Input.mousePosition);
			Rect r = this.moveIcon.AbsolutePosition;

			// Centres the icon on the pointer horizontally and lifts it its height plus 25 above
			// it; a 40×40 icon at (200, 300) goes to (180, 235).
			r.x = screenMousePos.x - this.moveIcon.Size.Width * 0.5f;
			r.y = screenMousePos.y - (this.moveIcon.Size.Height + 25);
			this.moveIcon.AbsolutePosition = r;
			this.moveIcon.Visible = true;
			
			Oyuncular.current.moveIcon.AbsolutePosition = r;
			Oyuncular.current.moveIcon.Visible = true;
		}
	}
	
	private void Row_MouseUp(object sender, MouseEventArgs e)
	{
		if(TeamTacticsEditor.current.selection != Selection.none)
		{
			// During a taker selection the release names the selected player as penalty or
			// free-kick taker, ends the selection and counts as a change.
			if(TeamTacticsEditor.current.selection == Selection.penaltyUser)
			{
				TeamTacticsEditor.current.penaltyUser = this._selPlayer;
			}
			else if(TeamTacticsEditor.current.selection == Selection.freekickUser)
			{
				TeamTacticsEditor.current.freekickUser = this._selPlayer;
			}
			
			TeamTacticsEditor.current.FinishingSelPlayers();
			this.PlayerMovingEnd();
			this.isDataChanged = true;
			return;
		}

		
		// A release with no drag, or mid-match after more than two changes, only ends the drag.
		if(!this._dragStart || (Game.startGame && this.playerChangeCount > 2))
		{
			this.PlayerMovingEnd();
			return;		
		}
				
		// Mid-match, locked, carded, injured or leaving players cannot be moved.
		if(Game.startGame && this.IsPlayerMovingInvalid(this._selPlayer))
		{
			this.PlayerMovingEnd();
			return;
		}
		
		GridRow row = (sender as BitControl).Data as GridRow;		
		Vector2 screenMousePos = this.control.Stage.GetScreenCoord(Input.mousePosition);
		// Kept from before the swap so a player gaining a point can be counted as a change.
		TacticalPoint newPoint = this._selPlayer.tacticsHandler.point;		

		#region ALAN KONTROLÜ
		// Dropped on the field: swap points with the nearest point's handler, if it exists, is
		// unlocked and is not the player's own point.
		if(TacticsEditor.areaControl.AbsolutePosition.Contains(screenMousePos))
		{
			TacticalPoint nearPoint = TacticsEditor.GetNearPointAsRealCoord(screenMousePos, null);
		
			if(nearPoint.handler != null && !nearPoint.handler.isLocked && nearPoint != (object)this._selPlayer.tacticsHandler.point)
			{				
				nearPoint.handler.FocusPoint(this._selPlayer.tacticsHandler.point, false);
				this._selPlayer.tacticsHandler.FocusPoint(nearPoint, false);
			}
		}
		else if(this._enterRow != row && this._enterRow != null && !Game.startGame)
		{
			TacticsEditorHandler enterHandler = (this._enterRow.data as Player).tacticsHandler;
		
			TacticalPoint enterPoint = enterHandler.point;
			
			// Dropped on another row, only outside a match: swap points even when one side has
			// none, so a bench player can trade places with a starter.
			if(enterPoint != null || this._selPlayer.tacticsHandler.point != null)
			{
			
				enterHandler.FocusPoint(this._selPlayer.tacticsHandler.point, false);
				this._selPlayer.tacticsHandler.FocusPoint(enterPoint, false);
			}
		}
		#endregion
		
		this.isDataChanged = true;		
		this.PlayerMovingEnd();
		
		this.grid.Sort(String.Empty, SortType.desc);
		Oyuncular.current.grid.Sort(String.Empty, SortType.desc);
		
		// Counts a substitution when the dragged player had no point before and has one now.
		if(newPoint == null && this._selPlayer.tacticsHandler.point != null)
		{
			this.playerChangeCount++;
			Debug.Log("Oyuncu değişti : " + this.playerChangeCount);
		}
	}
	
	public void PlayerMovingEnd()
	{
		this._dragStart = false; 
		this.moveIcon.Visible = false;
		Oyuncular.current.moveIcon.Visible = false;
	}
		
	private bool IsPlayerMovingInvalid(Player p)
	{
		// Card state above 3, any disability, a lock, or being in the team's exit list makes a
		// move invalid.
		return (p.tacticsHandler.isLocked || p.data.stats.cardState > 3 || p.data.stats.disabilityState > 0 || Game.myTeam.exitPlayers.Contains(p.obj));
	}
		
	#endregion
		
	#region Point Moving Events
	private void Handler_MouseDown(object sender, MouseEventArgs e)
	{
		TacticsEditorHandler h = (sender as BitControl).GetComponent<TacticsEditorHandler>();
		
		// A drag only starts when the press is on the handler's icon or label; the matching grid
		// row is then selected too.
		if(h.icon.IsControlHover || h.label.IsControlHover)
		{
			this._dragStart = true;
			this._selHandler = h;
			

			foreach(GridRow row in this.grid.rows){

				if(row.data == this._selHandler.player)
				{
					this.Row_MouseDown(row.control, default(MouseEventArgs));
					

					break;
				}
			}
			
		}
		
		
	}
	
	private void Handler_MouseDrag(object sender, MouseDragEventArgs e)
	{
		TacticsEditorHandler h = (sender as BitControl).GetComponent<TacticsEditorHandler>();

		// Only the grabbed handler follows the pointer; other points are hidden, leaving its own
		// point and the nearest one visible.
		if(this._selHandler != h)
		{
			return;
		}
		
		if(this._dragStart)
		{
			h.AbsCoord = this.control.Stage.GetScreenCoord(Input.mousePosition);
			
			TacticalPoint nearPoint = TacticsEditor.GetNearPoint(h.Coord, h.point);
			
			TacticsEditor.ShowPoints(false, h.point);
			
			h.point.Visible = true;
			nearPoint.Visible = true;
		}
	}

	private void Handler_MouseUp(object sender, MouseEventArgs e)
	{
		
		
		TacticsEditorHandler h = (sender as BitControl).GetComponent<TacticsEditorHandler>();

		// The drag flag and point display are reset before the ownership check, so a stray release
		// still clears them.
		this._dragStart = false;	
		
		TacticsEditor.ShowPoints(false, null);
		
		if(this._selHandler != h)
		{
			return;
		}

		
		TacticalPoint target = TacticsEditor.GetNearPoint(h.Coord, null);
		TacticalPoint parallel = TacticsEditor.GetParallelPoint(target);
		TacticsEditorHandler targetHandler = target.handler;
		
		int playerCount = TacticsEditor.GetPlayerCountAsPos(target.position, h);

		// If another handler holds the target and h has a point, that handler takes h's point,
		// which swaps the two.
		if(targetHandler != null && targetHandler != h && h.point != null)
		{
			targetHandler.FocusPoint(h.point, false);
		}
		else
		{
			// Each rule that fails snaps h back to its own point: a goalkeeper cannot leave for an
			// empty point, a defensive point is refused if its parallel point is taken by someone
			// else, DC allows up to 4, MC up to 3 and FC up to 2 players, and wide positions must
			// be empty.
			if(h.point != null && h.point.position == TacticPos.GK && targetHandler == null)
			{
				h.Coord = h.point.Coord;
				return;
			}
			if(target.mainPosition == MainPos.D && parallel.handler != null && parallel.handler != h)
			{
				h.Coord = h.point.Coord;
				return;
			}
			if(target.position == TacticPos.DC && playerCount > 4)
			{			
				h.Coord = h.point.Coord;
				return;
			}
			if(target.position == TacticPos.MC && playerCount > 3)
			{
				h.Coord = h.point.Coord;
				return;
			}
			if(target.position == TacticPos.FC && playerCount > 2)
			{
				h.Coord = h.point.Coord;
				return;
			}
			if(target.position == TacticPos.DL || target.position == TacticPos.DR)
			{
				if(playerCount > 0)
				{
					h.Coord = h.point.Coord;
					return;
				}
			}
			if(target.position == TacticPos.ML || target.position == TacticPos.MR)
			{
				if(playerCount > 0)
				{			
					h.Coord = h.point.Coord;
					return;
				}
			}
			if(target.position == TacticPos.FL || target.position == TacticPos.FR)
			{
				if(playerCount > 0)
				{
					h.Coord = h.point.Coord;
					return;
				}
			}
			if(h.point != null)
			{
				// Frees the old point before h focuses on the target.
				h.point.handler = null;
			}
		}
		
		
		this._selHandler = null;
		h.FocusPoint(target, false);
		
		// Both grids are resorted so the lists reflect the new positions.
		this.grid.Sort(String.Empty, SortType.desc);		
		Oyuncular.current.grid.Sort(String.Empty, SortType.desc);
		this.isDataChanged = true;
	}
	#endregion
}
