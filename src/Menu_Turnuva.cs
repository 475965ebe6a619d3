/*
 * Runs the tournament hub. On show, while the player is still in and before the final, a completed
 * group either advances the phase or eliminates the player. It then sets the nav bar and either
 * jumps to Menu_SezonSonu for a finished final or applies the organisation's colours. OnGetMenuId
 * and OnMenuClick choose and gate Menu_Oyuncular, Menu_Gruplar and Menu_Raundlar by the order of
 * League.phase. Next opens the rounds tab, shows the season end, or starts the user's next match
 * through StartMatch. CreateGroups draws the next phase's pairings from the finished groups.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Bitverse.Unity.Gui;

public class Menu_Turnuva : BaseGUIMenu
{
	public static Menu_Turnuva current;
	
	BitControl _lastBtn;

    protected override void OnAwake() 
    {
		current = this;
		Close();
    }
	

    protected override void OnShow() 
    {
		Menu.ShowScore(League.score);
		
		if(isFirstShow)
			League.UpdateAllGroupsStats(); 
		
		// Fixtureler kontrol ediliyor
		if(League.eliminated == false && League.phase != Phase.final)
		{
			CheckTournamentStatus();
		}
		
		
		
		if(League.phase == Phase.final && League.GetGroups(Phase.final)[0].isCompleted)
		{
			NavBar.Show(this, NavButton.backNext, "exit", "next");
			NavBar.SetTitle(League.org.ad + " - Completed", League.org.flag);
		}
		else
		{
			// Back is offered only once the player is eliminated; otherwise only Next is shown.
			NavBar.Show(this, League.eliminated ? NavButton.backNext : NavButton.nextOnly, "exit", "next match");
			NavBar.SetTitle(League.org.ad, League.org.flag);
		}
		
		// SONLANMIŞ TURNUVA
		if(League.phase == Phase.final && League.GetGroups(Phase.final)[0].isCompleted
            && Menu.lastMenu != Menu_SezonSonu.current && Menu.lastMenu != Menu_Ayarlar.current) 
		{
			// The lastMenu checks let the player return here from Menu_SezonSonu or Menu_Ayarlar
			// after a finished final instead of being sent straight back.
			Menu_Gruplar.current.Close();
			Menu_Raundlar.current.Close();
            Menu.Show(Menu_SezonSonu.current);
		}
		else
		{
			UpdatePanelColors(League.org.kod); 
		}
    }
	
	public override int OnGetMenuId()
	{
		// Phases ordered before groups give tab 1, the groups phase gives 2 and later phases give
		// 3, each with its own ShowIcon flags.
		int resId = 0;
		MenuItem menuItem =  GetComponent<MenuItem>();
		
		if((int) League.phase < (int)Phase.groups)
		{
			resId = 1;
			
			menuItem.ShowIcon(1, false);
			menuItem.ShowIcon(2, true);
			menuItem.ShowIcon(3, true);
		}
		else if(League.phase == Phase.groups)
		{
			resId = 2;
			
			menuItem.ShowIcon(1, true);
			menuItem.ShowIcon(2, false);
			menuItem.ShowIcon(3, true);
		}
		else if((int) League.phase > (int)Phase.groups)
		{
			resId = 3;
			
			menuItem.ShowIcon(1, true);
			menuItem.ShowIcon(2, false);
			menuItem.ShowIcon(3, false);
		}
		
		return resId;
	}
    
    public override bool OnMenuClick(int id)
    {
		// Returning false rejects a tab that does not fit the phase: 1 only before groups, 2 from
		// groups on, 3 only after groups. Both 1 and 3 open Menu_Raundlar.
		if(id == 0)
		{
			Menu_Oyuncular.current.Show();
			Menu_Gruplar.current.Close();
			Menu_Raundlar.current.Close();
		}
		else if(id == 1)
		{
			if((int) League.phase >= (int)Phase.groups)
                return false;
			Menu_Oyuncular.current.Close();
			Menu_Gruplar.current.Close();
			Menu_Raundlar.current.Show();
		}
		else if(id == 2)
		{
			if((int) League.phase < (int)Phase.groups)
                return false;
			Menu_Oyuncular.current.Close();
			Menu_Gruplar.current.Show();
			Menu_Raundlar.current.Close();
		}
		else if(id == 3)
		{
			if((int) League.phase <= (int)Phase.groups)
                return false;
			Menu_Oyuncular.current.Close();
			Menu_Gruplar.current.Close();
			Menu_Raundlar.current.Show();
		}
		
        return true;
    }
    
    protected override void OnClose() 
    {
		Menu_Oyuncular.current.Close();
		Menu_Gruplar.current.Close();
		Menu_Raundlar.current.Close();
		Menu_Raundlar.current.panelOrg.Visible = false;
		
		// The empty skin falls through to black buttons on a white panel.
		UpdatePanelColors(string.Empty);
    }
	
    public override void OnBackClick() 
    {
		// While the groups view is open, Back is handed to it instead of leaving the hub.
		if(Menu_Gruplar.current.control.Visible)
		{
			Menu_Gruplar.current.OnBackClick();
			return;
		}
		
        Menu.Show(Menu_Ana.current, League.org.takim_tur == TeamType.club ? 0 : 1);
    }
	
	public override void OnNextClick() 
    {
		// MAÇ FIXTURI SEÇME ASAMASI
		if((int) League.phase > (int) Phase.groups && !Menu_Raundlar.current.control.Visible)
		{
			// The checks run in order. After the groups phase, Next first opens tab 3 if
			// Menu_Raundlar is hidden. Then a completed final goes to the season end, and a
			// completed playoff2 group or elimination does nothing. Only after all of these is a
			// match started.
			GetComponent<MenuItem>().OpenMenu(3);
			return;
		}
		
		// TURNUVA SONLANMIŞ
		if(League.phase == Phase.final && League.GetGroups(Phase.final)[0].isCompleted)
		{
			Menu.Show(Menu_SezonSonu.current);
			return;
		}
		
		if(League.phase == Phase.playoff2 && League.GetGroup(Phase.playoff2, User.team).isCompleted)
			return;

		// elenmiş: oynanacak maç kalmadı
		if(League.eliminated)
			return;

		Menu_MacBaslat.StartMatch(new NotifyEvent(StartMatch));
    }
	
	
    public void UpdatePanelColors(string skin)
    {
        Color clr1 = Color.black;
		Color clr2 = Color.white;
		
		// Each listed skin code uses one colour for both buttons and panel; any other code keeps
		// the defaults.
		if(skin == "EL")
		{
			clr1 = Trans.MakeColor(255, 130, 0);
			clr2 = clr1;
		}
		else if(skin == "RU18")
		{
			clr1 = Color.red;
			clr2 = clr1;
		}
		else if(skin == "EU16")
		{
			clr1 = Trans.MakeColor(65, 225, 245);
			clr2 = clr1;
		}
		else if(skin == "CA16")
		{
 			clr1 = Trans.MakeColor(200, 195, 0);
			clr2 = clr1;
		}
		
		Menu.current.pnl_buttons.SetColor(clr1);
		Menu.current.control.SetColor(clr2);
    }
	
	
    void Menu_Click(object sender, MouseEventArgs e)
    {
        BitControl c = sender as BitControl;
        
        // Greys the previous button and closes the menu held in its Data, then highlights the
        // clicked button and shows its menu.
        if(_lastBtn != null)
        {
            _lastBtn.SetColor(Trans.MakeColor(65, 65, 65));
            (_lastBtn.Data as BaseGUIMenu).Close();
        }
        
        _lastBtn = c;
        _lastBtn.SetColor(Trans.MakeColor(110, 190, 255));
        (_lastBtn.Data as BaseGUIMenu).Show();
    }
	
	
	void StartMatch()
	{
		// Finds the user's match for the next week of the current phase, sets the other side as
		// Rival and hands the match to Game in tournament mode.
		int week = League.GetNextWeek(League.phase);
		DataMatch match = League.GetGroup(League.phase, User.team).GetMatch(week, User.team.id);
		if(User.team.id == match.team1.id)
			Rival.SetupTeam(match.team2);
		else
			Rival.SetupTeam(match.team1);
		
		Game.match = match;
		Game.mode = GameMode.tournament;
	}
	
    void CheckTournamentStatus()
    {
		// Turnuva grubu şu anda bitti. Eliminate etmek yada yeni gruş oluştur
		GroupManager group = League.GetGroup(League.phase, User.team);
        // pos is the user's rank in the group. Nothing changes until the group is completed, and
        // every completed group ends in GameData.Save.
        int pos = group.GetTeamStats(User.team.id).num;
        if(group.isCompleted) 
        {
            // Playoff Tie Break'te
            if(group.phase == Phase.playoff1 || group.phase == Phase.playoff2)
            {
                // Gruptan çıkamamış
                if(pos > 1)
                {
                    // In a playoff group only rank 1 survives. A playoff1 winner moves to
                    // playoff2, and a playoff2 winner sees the organisation panel only when no
                    // "game_" + orgId + "_2" data file exists.
                    League.eliminated = true;
                }
                // İkinci Tie Break'te /
                else if(group.phase == Phase.playoff1)
                {
                    // Final TIE BREAK'e yükselt
                    League.phase = Phase.playoff2;
                }
                else if(group.phase == Phase.playoff2)
                {
                    // İlk kez açılıyor
                    // Cup Geçişi
                    if(!DataFile.Exists("game_" + League.orgId + "_2"))
                        Menu_Raundlar.current.ShowOrgPanel();
                }
            }
            // Gruplar PlayOff Gruplardan kaldırıldıysa çkı
            else if((group.phase == Phase.groups && pos < 3) || pos < 2)
            {
				// CONF CUP
				if(League.IsOrg("CA16") && group.phase == Phase.groups)
					League.phase = Phase.quarterFinals;
				else
					League.phase = (Phase) ((int) League.phase + 1);
                    
				// Outside playoffs, the top two of the groups phase advance, and so does the
				// winner of any other group. CA16 jumps from groups to quarterFinals. group.phase
				// still holds the finished phase for the draw.
				CreateGroups(group.phase, League.phase);
            }
            // Gruplardan elenmiş
            else
            {
                // Reached from groups at rank 3 or lower, or elsewhere at rank 2 or lower; for
                // example, rank 2 in a knockout tie ends the run.
                League.eliminated = true;
            }

            GameData.Save();
        }
    }
    
    DataTeam GetStatsTeam(GroupManager group, int num)
    {
        // Returns the team ranked num in the group, or null when no stats entry has that rank.
        foreach(DataMatchStats stats in group.stats)
        {
            if(stats.num == num) return stats.team;
        }
        return null;
    }

    void CreateGroups(Phase oldPhase, Phase nextPhase)
    {
        List<object> pot1 = new List<object>();
        List<object> pot2 = new List<object>();

        var groups = League.GetGroups(oldPhase);

        // From the groups phase, winners fill pot1 and runners-up fill pot2. From a knockout
        // phase, each tie's winner goes to pot1 until it holds half the group count, then to pot2;
        // for example, 8 ties give four winners per pot.
        if(oldPhase == Phase.groups)
        {
            foreach(GroupManager group in groups)
            { 
                foreach(DataMatchStats stats in group.stats)
                {
                    if(stats.num == 1) 
                        pot1.Add(stats.team);
                    if(stats.num == 2) 
                        pot2.Add(stats.team);
                }
            }
            
            // Play Off Oranı 3 te 6 olunca 5 inci
            if(groups.Count == 6)
            {
                // With six groups, four third-placed teams are added so that each pot holds eight:
                // groups 0 and 2 go to pot1, groups 1 and 3 to pot2.
                pot1.Add(GetStatsTeam(groups[0], 3));
                pot2.Add(GetStatsTeam(groups[1], 3));
                pot1.Add(GetStatsTeam(groups[2], 3));
                pot2.Add(GetStatsTeam(groups[3], 3));
            }
        }
        else
        {
            int mid = groups.Count / 2;
            foreach(GroupManager group in groups)
            { 
                foreach(DataMatchStats stats in group.stats)
                {
                    if(stats.num == 1) 
                    {
                        if(pot1.Count < mid)
                            pot1.Add(stats.team);
                        else
                            pot2.Add(stats.team);
                    }
                }
            }
        }
        
        // Pairs are drawn at random, one team from each pot, until either pot is empty. Each drawn
        // team is removed so that it is not paired twice.
        while(pot1.Count > 0 && pot2.Count > 0)
        {
            var gr = new List<DataTeam>();
            DataTeam t1 = Geom.SelectRandomObject(pot1) as DataTeam;
            DataTeam t2 = Geom.SelectRandomObject(pot2) as DataTeam;

            if(oldPhase == Phase.groups)
            {
                // Aynı gruptan gelmesinler
                if(League.GetGroup(Phase.groups, t1) == League.GetGroup(Phase.groups, t2))
                {
                    // When both teams come from the same group, pot2 is redrawn until a team other
                    // than t2 comes up, and that team is taken. With one team left in pot2, the
                    // pair stands.
                    while(pot2.Count > 1)
                    {
                        DataTeam newt = Geom.SelectRandomObject(pot2) as DataTeam;
                        if(t2 != newt)
                        { 
                            t2 = newt;
                            break;
                        }
                    }
                }
            }

            gr.Add(t1);
            gr.Add(t2);
            pot1.Remove(t1);
            pot2.Remove(t2);

            // The value passed to League.CreateGroup is 2 for CL and EL before the final and 1
            // otherwise.
            int win = 1;
            if(nextPhase < Phase.final)
            {
                // CHAMPIONS LEAGUE
                if(League.IsOrg("CL") || League.IsOrg("EL"))
                    win = 2;
            }
            League.CreateGroup(nextPhase, gr, win);
        }
    }
}
