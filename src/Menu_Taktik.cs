/*
 * Drives the formation screen and drag-and-drop placement of players on the tactics area. A grid
 * lists five formations and highlights the active one in green. Clicking a different formation
 * selects it, saves it and reloads the player list in Menu_Oyuncular. Load hooks every user
 * player's handler to this menu. Selecting a handler grabs it, mouse moves drag it, and releasing
 * it snaps it to the nearest active point, swapping with that point's occupant. The fields _selRow
 * and _handler hold the highlighted row and the dragged handler between calls.
 */
using UnityEngine;
using Bitverse.Unity.Gui;
using System;

public class Menu_Taktik : BaseGUIMenu
{
	public static Menu_Taktik current;
    public GridController grid;
    GridRow _selRow;
    TacticsEditorHandler _handler;
    
    protected override void OnAwake() 
    {
		current = this;
		Close();
    }
	
	protected override void OnStart()
	{
        grid.NewRowAdded = new NewRowAddedEventHandler(NewRowAdded);
		grid.RowMouseClick = new MouseClickEventHandler(Row_MouseClick);
		
		TacticsEditor.areaControl.MouseMove += new MouseMoveEventHandler(AreaControl_MouseMove);
	}
	
	public void Load()
	{
		GetControl("takim_logo").Image = User.team.logo;
		GetControl("takim_ad").Text = User.team.ad.ToUpper() + "    -    FORMATION";
		
		LoadFormations();
		
		foreach(Player player in User.players)
		{
			player.tacticsHandler.OnHandlerSelect = OnHandlerSelect;
			player.tacticsHandler.OnHandlerUnSelect = OnHandlerUnSelect;
		}
	}
	

    void LoadFormations()
    {
        DataTable tbl = new DataTable();

        // The keys are cast to Formation in NewRowAdded and Row_MouseClick, so each key must equal
        // its Formation value.
        tbl.AddKeyRow("0", "4 - 5 - 1");
        tbl.AddKeyRow("1", "4 - 4 - 2");
        tbl.AddKeyRow("2", "4 - 3 - 3");
        tbl.AddKeyRow("3", "3 - 5 - 2");
        tbl.AddKeyRow("4", "3 - 4 - 3");

		grid.BindTable(tbl);
    }
	
    void NewRowAdded(object sender, GridRow row)
    {
		row.control.playSound = true;
		// The row matching the active formation is highlighted as binding adds it.
		if(Tactics.current.activeFormation == (Formation)row.intValue("key"))
		{
			_selRow = row;
			_selRow.control.SetColor(Trans.MakeColor(70, 170, 0));
		}
    }
	
	void Row_MouseClick(object sender, MouseEventArgs e)
	{
		GridRow row = sender as GridRow;
        Formation formation = (Formation)row.intValue("key"); 
		
		// The previously highlighted row goes back to the base color.
		if(_selRow != null)
			_selRow.control.SetColor(Trans.MakeColor(60, 80, 60));
		
		_selRow = row;
		_selRow.control.SetColor(Trans.MakeColor(70, 170, 0));
        
        // Clicking the already active formation only recolors the row, with no save or reload.
        if(formation != Tactics.current.activeFormation)
        {
            Tactics.SelectFormation(formation, true);
            Tactics.Save();
			Menu_Oyuncular.current.LoadPlayers();
        }
	}
    
    
    void OnHandlerSelect(TacticsEditorHandler handler)
    {
        // Only one handler is captured at a time, and later selects are ignored until
        // DoHandlerBreak clears _handler.
        if(_handler == null)
        {
            _handler = handler;
            JQ.SetOpacity(handler.control, 0.5f);
        }
    }
    void AreaControl_MouseMove(object sender, Vector2 pos)
    {
        if(_handler != null)
	    {
            // The handler sits above and left of the cursor; a 40-high handler with the cursor at
            // (200,300) gets (190,225).
            pos.x -= 10;
            pos.y -= _handler.control.Size.Height + 35;
            _handler.Coord = pos;
        }
    }
    void OnHandlerUnSelect(TacticsEditorHandler handler)
    {
        // Invoke calls the method by its name string after 0.1 seconds, so renaming DoHandlerBreak
        // breaks the drop.
        Invoke("DoHandlerBreak", 0.1f);
    }
    
    void DoHandlerBreak()
    {
        if(_handler != null)
        {
            JQ.SetOpacity(_handler.control, 1);
            
            bool changed = false;
            TacticalPoint np = TacticsEditor.GetNearActivePoint(_handler.Coord);
            // When the nearest point differs, its current handler moves to the dragged handler's
            // old point, so the two swap places.
            if(_handler.point != np)
            {
                changed = true;
                np.handler.FocusPoint(_handler.point);
            }
            _handler.FocusPoint(np);
            _handler = null;
            
            // Tactics are saved only when a swap took place.
            if(changed)
                Tactics.Save();
        }
    }
}
