/*
 * Shows the end-of-tournament screen. OnShow places the panel and cup according to the
 * organisation type, fills in the organisation and the winning team, and hides the stars and
 * glares. One second later, StartAnims places the glares around the cup and schedules staggered
 * star and glare animations. The glare animation loops through Do_ScaleGlare and Do_FadeOutGlare
 * until the control is hidden. Next returns to Menu.lastMenu, and OnClose makes the standings
 * fixture panel visible again after OnShow hid it.
 */
using UnityEngine;
using System.Collections.Generic;
using Bitverse.Unity.Gui;

public class Menu_SezonSonu : BaseGUIMenu
{
	public static Menu_SezonSonu current;
	/// <summary>
	/// OnShow and StartAnims index the stars and glares from 0 to 2, so each list needs at least
	/// three entries.
	/// </summary>
	public List<BitControl> stars;
	public List<BitControl> glares;
	/// <summary>
	/// LoadCupImage indexes up to cups[5], so six textures are needed.
	/// </summary>
	public List<Texture2D> cups;
	
    protected override void OnAwake() 
    {
		current = this;
		Close();
    }

    protected override void OnStart() 
    {
		
    }

    protected override void OnShow() 
    {
		NavBar.Show(this, NavButton.next, "back", "next");
		
		DataOrg org = League.org;
		// The winner shown is the team in the first stats entry of the first group of the current
		// phase.
		DataTeam team = League.GetGroups(League.phase)[0].stats[0].team;
		if(org.takim_tur == TeamType.club && org.num == 1)
		{
			Menu_Lig.current.OnMenuClick(0);
			Menu_PuanDurumu.current.panelOrg.Visible =  false;
			Menu_PuanDurumu.current.GetControl("panel fixture").Visible = false;
			GetControl("panel").Location = new Point(720, GetControl("panel").Location.Y);
			GetControl("cup").Location = new Point(740, GetControl("cup").Location.Y);
		}
		else
		{
			Menu_Raundlar.current.Close();
			GetControl("panel").Location = new Point(Screen.width/2.5f, GetControl("panel").Location.Y);
			GetControl("cup").Location = new Point(Screen.width/2.5f, GetControl("cup").Location.Y);
		}
		
		// SHOOTING STAR ANIMİ
		if(isFirstShow)
        {
            foreach(BitControl c in glares)
            {
                // On the first show only, each glare's starting position is saved in Data.
                // StartAnims later adds it to the cup position as an offset.
                c.Data = c.Location.Position;
                c.Parent = window;
            }
        }
		
		LoadCupImage();
		
		control.FindControl("org_ad").Text = org.ad + " Champion";
		control.FindControl("org_flag").Image = org.flag;
		
		control.FindControl("takim_ad").Text = team.ad.ToUpper();
		control.FindControl("takim_logo").Image = team.logo;
		
		JQ.Hide(stars[0]);
		JQ.Hide(stars[1]);
		JQ.Hide(stars[2]);
		JQ.Hide(glares[0]);
		JQ.Hide(glares[1]);
		JQ.Hide(glares[2]);
		
		// The Invoke delay is in seconds, so the animations start one second after the screen
		// opens.
		Invoke("StartAnims", 1);
    } 
	
	void StartAnims()
	{
		// SHOOTING STAR 
		foreach(BitControl c in glares)
		{
			Vector2 coord = GetControl("cup").Location.Position + (Vector2)c.Data;
			c.Location = new Point(coord);
		}
		
		JQ.Trigger(0.5f, new JQEvent(Do_ScaleStar), stars[0]);
		JQ.Trigger(0.75f, new JQEvent(Do_ScaleStar), stars[1]);
		JQ.Trigger(1f, new JQEvent(Do_ScaleStar), stars[2]);
		
		JQ.Trigger(1f, new JQEvent(Do_ScaleGlare), glares[0]);
		JQ.Trigger(1.5f, new JQEvent(Do_ScaleGlare), glares[1]);
		JQ.Trigger(2f, new JQEvent(Do_ScaleGlare), glares[2]);
	}
	
	void LoadCupImage()
	{
		Texture2D cup = cups[0];
		if(League.org.takim_tur == TeamType.club && League.org.num == 1)
			cup = cups[0];
		else if(League.IsOrg("EL"))
			cup = cups[1];
		else if(League.IsOrg("CL"))
			cup = cups[2];
		else if(League.IsOrg("CA16"))
			cup = cups[3];
		else if(League.IsOrg("EU16"))
			cup = cups[4];
		else if(League.IsOrg("RU18"))
			cup = cups[5];
		((BitGroup)GetControl("cup")).bgImage = cup;
	}
	
	protected override void OnClose() 
    {
		Menu_PuanDurumu.current.GetControl("panel fixture").Visible = true;
    }

    
    public override void OnBackClick() 
    {
    }
	
	public override void OnNextClick() 
    {
		Menu.Show(Menu.lastMenu);
    }
	
	void Update()
	{
		if(control.Visible && Input.GetKeyUp(KeyCode.A))
			OnShow();
	}
	
	
	void Do_ScaleStar(BitControl c)
	{
		JQ.Show(c);
		JQ.Scale(c, 0.01f, 2.25f, 2, new JQEvent(Do_ScaleStarBack));
	}
	
	void Do_ScaleStarBack(BitControl c)
	{
		JQ.Scale(c, 1f, 1.5f);
	}
	
	
	void Do_ScaleGlare(BitControl c)
	{
		JQ.Rotate(c, 100, 50);
		JQ.Fade(c, 0f, 1f, 1);
		JQ.Scale(c, 0.1f, 1.75f, 1, new JQEvent(Do_FadeOutGlare));
	}
	
	void Do_FadeOutGlare(BitControl c)
	{
		if(!control.Visible)
			return;
		JQ.Fade(c, 0f, 0.5f);
		JQ.Scale(c, 0.1f, 0.5f);
        // Reschedules this glare after Geom.Randomize(200, 600) times 0.02 seconds, so a value of
        // 300 gives 6 seconds. The visibility check above ends the loop once the screen is hidden.
        JQ.Trigger(Geom.Randomize(200, 600) * 0.02f, new JQEvent(Do_ScaleGlare), c);
	}
}
