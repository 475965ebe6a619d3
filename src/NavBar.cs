/*
 * Drives a single shared navigation bar that menus show, hide and retitle through static methods.
 * OnAwake stores the instance in current, closes it and wires both button clicks. Show stores the
 * given menu's back and next handlers, sets which buttons are enabled and their labels, then sets
 * the title from the menu's infoText.
 */
using System;

using Application=UnityEngine.Application;
using System.Timers;

using UnityEngine;

using Bitverse.Unity.Gui;
using Bitverse.Unity.Gui.Style;

public class NavBar : BaseGUIMenu
{
	static public NavBar current;
	
	public BitControl title_icon;
	public BitControl title_text;
	
	public BitControl btn_back;
	public BitControl btn_next;

	NotifyEvent _backCallBack;
	NotifyEvent _nextCallBack;
	
	override protected void OnAwake ()
	{
		// Every static method goes through current, so they all need OnAwake to have run first.
		current = this;

		Close();
		
		AddClick(btn_back, btn_back_Click);
		AddClick(btn_next, btn_next_Click);
	}

	void btn_back_Click (object sender, MouseEventArgs e)
	{
		// Clicks do nothing until Show has stored a handler.
		if (_backCallBack != null)
		{
			_backCallBack();
		}
	}	
	
	void btn_next_Click (object sender, MouseEventArgs e)
	{
		if (_nextCallBack != null)
		{
			_nextCallBack();
		}
	}

	static public void Hide()
	{
		current.Close();
	}
	
	static public void Show(BaseGUIMenu menu, NavButton btn, 
		string backBtnName="back", string nextBtnName="next")
	{
		current.Show();

		// Each Show replaces the handlers from the previously shown menu.
		current._backCallBack = menu.OnBackClick;
		current._nextCallBack = menu.OnNextClick;

		SetButtons(btn, backBtnName, nextBtnName);
		
		SetTitle (menu.infoText);
	}

	static public void SetButtons(NavButton btn, string backBtnName, string nextBtnName)
	{
		// back enables only the back button, and backNext enables both.
		current.btn_back.Enabled = (btn == NavButton.back || btn == NavButton.backNext);
		current.btn_next.Enabled = (btn == NavButton.next || btn == NavButton.backNext);

		current.btn_back.FindControl ("text").Text = backBtnName.ToUpper();
		current.btn_next.FindControl ("text").Text = nextBtnName.ToUpper();
	}
	
	static public void SetTitle(string text, Texture icon=null)
	{
		current.title_icon.Image = icon;
		
		current.title_text.Text = text;
		
		// Width is 50 plus 11 per character, so "HOME" gives 94; height is kept.
		current.title_text.Size = new Size (
			50+(text.Length*11), 
			(int)current.title_text.Size.Height);

		// Empty or whitespace-only text hides the title's parent.
		current.title_text.Parent.Visible = (text.Trim().Length > 0);

		BilinkTitle();
	}
	
	static public void BilinkTitle()
	{
		JQ.Fade (current.title_text, 0f, 1f, 0.75f);
	}
}
