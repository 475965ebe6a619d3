/*
 * Shows the pre-match screen and then starts the match scenes. StartMatch shows a loading screen,
 * runs the caller's callback and then shows this menu through the static current. OnShow fills in
 * both teams from Game.match, fades the panel in and sets the uniforms, then schedules DoStartGame
 * for three seconds later. DoStartGame resets Game and loads the stadium, pitch and game scenes
 * additively.
 */
using System.Collections.Generic;

using UnityEngine;
using Bitverse.Unity.Gui;

public class Menu_MacBaslat : BaseGUIMenu
{
	/// <summary>
	/// Set in OnAwake; StartMatch reads it, so it is null until this menu has woken.
	/// </summary>
	public static Menu_MacBaslat current;

	public BitModelViewer model1;
	public BitModelViewer model2;

	public ModelPlayer player1;
	public ModelPlayer player2;

	protected override void OnAwake()
	{
		current = this;
		Close();
	}

	protected override void OnStart()
	{

	}

	public static void StartMatch(NotifyEvent callBack)
	{
		Loading.Show("Loading...", 0.1f, delegate() 
		{
			// The callback runs before Menu.Show(current), so any state it sets is in place when
			// OnShow reads Game.match.
			callBack();
			Menu.Show(current);
		}, true);
	}

	protected override void OnShow()
	{
		NavBar.Hide();

		// show team info
		control.FindControl("logo1").Image = Game.match.team1.logo;
		control.FindControl("ad1").Text = Game.match.team1.ad;
		control.FindControl("logo2").Image = Game.match.team2.logo;
		control.FindControl("ad2").Text = Game.match.team2.ad;

		control.FindControl("guc1").Image = Menu.GetStarIcon(iMatchType.home, Game.match.team1.guc);
		control.FindControl("guc2").Image = Menu.GetStarIcon(iMatchType.away, Game.match.team2.guc);

		// fade
		JQ.Fade(control.FindControl("match"), 0, 1, 0.5f);

		SelectUniforms();

		// Unity's Invoke finds the method by its string name, so renaming DoStartGame would
		// silently stop the match from starting.
		Invoke("DoStartGame", 3);
	}

	void Update()
	{
		// Pressing A replays the start animations and the fade; it does not start the match.
		if (Input.GetKeyDown(KeyCode.A))
		{
			player1.Play("start1", 0.6f);
			player1.PlayQueued("idle1");

			player2.Play("start2", 0.6f);
			player2.PlayQueued("idle2");

			JQ.Fade(control.FindControl("match"), 0, 1, 0.5f);
		}
	}

	void SelectUniforms()
	{
		DataTeam team1 = Game.match.team1;
		DataTeam team2 = Game.match.team2;

		// set default
		team1.activeUniform = (int)UniformType.forma1;
		team2.activeUniform = (int)UniformType.forma1;

		// Teams whose first-uniform colours match would clash, so team2 switches to forma2; with
		// different colours both keep forma1.
		if (team1.forma1_renk == team2.forma1_renk)
		{
			team1.activeUniform = (int)UniformType.forma1;
			team2.activeUniform = (int)UniformType.forma2;
			return;
		}
	}

	void SelectPlayer(ModelPlayer model, DataTeam team, List<Player> players)
	{
		int index = Geom.Randomize(1, 11);
		// The players list must hold an entry for every index Randomize can return.
		model.Load(players[ index ], team);
	}

	void DoStartGame()
	{
		Menu.StopMusic();

		Game.Reset();
		Game.havaDurum = Weather.clear;

		UnityEngine.SceneManagement.SceneManager.LoadScene("stad", UnityEngine.SceneManagement.LoadSceneMode.Additive);
		// havaDurum is set to clear just above, so this check picks "saha" here.
		UnityEngine.SceneManagement.SceneManager.LoadScene(Game.havaDurum == Weather.snow ? "saha2" : "saha", UnityEngine.SceneManagement.LoadSceneMode.Additive);
        UnityEngine.SceneManagement.SceneManager.LoadScene("game", UnityEngine.SceneManagement.LoadSceneMode.Additive);
	}
}
