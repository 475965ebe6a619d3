/*
 * Sets up and drives a match scene. Awake registers the loader as the static instance. Start
 * copies inspector references into static holders and picks the lighting. It then removes the menu
 * models, calls RunGame and closes the menu. RunGame builds both teams and links them to the game
 * system, the rival manager and the viewer. It also applies the pitch, ball and weather looks,
 * then shows the game UI. Update offers mouse dragging and throttled debug keys, only on a host
 * that is not mobile and only while testing. RemoveGameObjects tears the match down again.
 */
using UnityEngine;
using System.Collections.Generic;
using Bitverse.Unity.Gui;

/****
* MAIN GAME LOADER SCRIPT 
****/

public class GameLoader : MonoBehaviour
{
	/// <summary>
	/// Assigned in Awake, so it is already set before this object's Start runs.
	/// </summary>
	public static GameLoader current;
	
	[HideInInspector]
	public RealTimeZone testArea;
	public LineRenderer[] lines;
	public GUIText infoText;
	
	public List<Collider> goalColliders;
			
	public BaseBall ball;

	
	/// <summary>
	/// Drag targets for the testing mouse tools, set on button down and both cleared on button up.
	/// If both are set, the player takes priority in Update's else-if chain.
	/// </summary>
	private BasePlayer _pickedPlayer;
	private BaseBall _ball;
	
	public Object playerPref2d;
	public Object playerPref1;
	public Object playerPref2;
	public Object footShadowPref;
	
	public Light Light_3d;
	public Light Light_2d_1;
	public Light Light_2d_2;
	
	public Transform fallPoint1,fallPoint2, testPoint;
	public Transform gameAreas, defensiveAreas, wingAreas;
	public Transform defRoot;
	public Transform defLine, mflLine, frwLine, grassFloor, grassLogo;

	public Texture2D bgLeague, bgUefa;
	public Texture2D [] ballSkins;
	public Texture2D [] grassSkins;
	public Texture2D [] faces;
	
	public Texture2D snowTex;
	public Texture2D rainTex;
	public Texture2D netWhiteTex;
	public Texture2D netBlackTex;
		
	public BitStage stageGame;
	public BitStage stageSettings;
	public BitStage stageReplay;
	public GameObject sceneObjecs;
	public GameObject helperObjecs;
	
	public Vector3 torque;
	
	public Texture hairHome;
	public Texture hairAway;
	
	
	
	void Awake()
	{
		current = this;
	}
		
	// Use this for initialization
	void Start () 
	{
		// These static holders must be filled before RunGame, which reads Game, Stage and
		// Cam.game.
		Global.lines = lines;
		Global.testPoint = testPoint;
		
		Gui.infoText = infoText;
		Gui.pickedPlayer = null;
		
		Stage.game = stageGame;
		Stage.settings = stageSettings;
		Stage.replay = stageReplay;
		
    	Game.footShadowPref = footShadowPref;
		// The camera is looked up by object name. If no object named "eye" exists, GetComponent on
		// the null result throws here, before RunGame runs.
		Cam.game = GameObject.Find("eye").GetComponent<Camera>();
		
		// Either the single 3D light or the pair of 2D lights is enabled, never both sets.
		if (Game.is3D)
		{
			Light_3d.enabled = true;
			Light_2d_1.enabled = false;
			Light_2d_2.enabled = false;
		}
		else
		{
			Light_3d.enabled = false;
			Light_2d_1.enabled = true;
			Light_2d_2.enabled = true;
		}
		
		// The snow object is removed only in clear weather. For every other weather value it
		// stays.
		if (Game.havaDurum == Weather.clear)
			Destroy(GameObject.Find("snow"));
		
		Destroy(Menu_MacBaslat.current.model1.gameObject);
		Destroy(Menu_MacBaslat.current.model2.gameObject);
			
		Destroy(GameObject.Find("_objects"));
		
		// The match is built before the menu is closed, so the game stage is ready when the menu
		// fades out.
		RunGame();
		
		// A client waits until the network is ready, while the host closes at once. Both paths end
		// in a half-second fade whose callback cb1 destroys the menu stage.
		if (Game.IsClientMode())
		{
			CloseMenu(null);
		}
		else
		{
			Menu_MacBaslat.current.Close();
			JQ.Fade(Menu.current.control, 1f, 0f, 0.5f, cb1);
		}
			
	}
	
	/// <summary>
	/// Polls readiness through JQ.Trigger: while networkIsReadey is false it reschedules itself 0.5
	/// s later and does nothing else.
	/// </summary>
	private void CloseMenu(BitControl c)
	{
		if (GameController.current.networkIsReadey)
		{
			Menu_MacBaslat.current.Close();
			JQ.Fade(Menu.current.control, 1f, 0f, 0.5f, cb1);
		}
		else
		{
			JQ.Trigger(0.5f, CloseMenu, null);
		}
	}
	
	/// <summary>
	/// Fade-completion callback that removes the menu's whole stage object once the fade has
	/// finished.
	/// </summary>
	private void cb1(BitControl c)
	{
		Destroy(Menu.current.control.Stage.gameObject);
	}
	
	
	/// <summary>
	/// Unity defers Destroy to the end of the frame, so the calls after destroying this loader's
	/// own object still run. Players are destroyed through their info objects, but only those in
	/// playedPlayers.
	/// </summary>
	public void RemoveGameObjects()
	{
		Game.ball.Destroy();

		foreach(BasePlayer p in Game.homeTeam.playedPlayers)
			p.info.DestroyObj();

		foreach(BasePlayer p in Game.awayTeam.playedPlayers)
			p.info.DestroyObj();
				
		Destroy(stageGame.gameObject);
		Destroy(stageSettings.gameObject);
		Destroy(sceneObjecs);
		Destroy(helperObjecs);
		
		Destroy(this.gameObject);
		Destroy(GameObject.Find("_stad"));
		Destroy(GameObject.Find("_saha"));
	}
    
	
	
	/// <summary>
	/// Exponential moving average with weight 0.1. Example: an average of 0.01 s and a 0.02 s frame
	/// give 0.011 s, shown as "11.0 ms (91 fps)". Because the average starts at 0, early readings
	/// overstate fps.
	/// </summary>
	private void ShowFps()
	{
		_deltaTime += (Time.deltaTime - _deltaTime) * 0.1f;
		
		float msec = _deltaTime * 1000.0f;
        float fps = 1.0f / _deltaTime;
		
		infoText.text = string.Format("{0:0.0} ms ({1:0.} fps)", msec, fps);
	}
	
	private float _lastTestTime = 0;
	/// <summary>
	/// Earliest time a held debug key is accepted again. Each key handler pushes it 0.5 s ahead, so
	/// a held key acts once per half second rather than every frame.
	/// </summary>
	private float _lastKeyTime = 0;
	private float _deltaTime = 0.0f;
	
	void Update()
	{
		//test interactions run only on the host, off mobile, while testing
		if (Game.mode == GameMode.multiPlayer && Game.network == NetworkMode.client)
            return;
		
		if (Game.isMobile)
			return;
					
		if (!Game.startGame || !Game.isTesting)
			return;
        		
		// Uses the middle button when Settings.isUserControl is set and the left button otherwise.
		// A press within 0.5 units of the ball grabs the ball. Otherwise the player search runs
		// with radius 1.25, and a miss stores null, which also clears Gui.pickedPlayer.
		if (Input.GetMouseButtonDown(Settings.isUserControl ? 2 : 0))
		{
			Vector3 pickPos = Gui.ScreenToWorld(Cam.game, 0f);
			if (Game.ball.Distance(pickPos) < 0.5f)
			{
				_ball = Game.ball;
			}
			else
			{
				_pickedPlayer = PickedPlayer(pickPos, 1.25f);
				Gui.pickedPlayer = _pickedPlayer;
			}
		}
		else if (Input.GetMouseButtonUp(Settings.isUserControl ? 2 : 0))
		{
			_ball = null;
			_pickedPlayer = null;
		}
		else if (_pickedPlayer != null)
		{
			Vector3 newPos = Gui.ScreenToWorld(Cam.game, 0f);
			_pickedPlayer.position2d = new Vector2(newPos.x, newPos.z);
		}
		else if (_ball != null)
		{
			Vector3 newPos = Gui.ScreenToWorld(Cam.game, 0f);
			_ball.position2d = new Vector2(newPos.x, newPos.z);
		}
		
		// The else-if chain runs at most one key action per frame, and its order sets priority.
		// For example, holding P and L together only toggles the fall-point markers.
		if (Time.time > _lastKeyTime && Input.GetKey(KeyCode.P))
		{
			_lastKeyTime = Time.time + 0.5f;
			
			fallPoint1.gameObject.GetComponent<Renderer>().enabled = !fallPoint1.gameObject.GetComponent<Renderer>().enabled;
			fallPoint2.gameObject.GetComponent<Renderer>().enabled = !fallPoint2.gameObject.GetComponent<Renderer>().enabled;
		}
		else if (Time.time > _lastKeyTime && Input.GetKey(KeyCode.L))
		{
			_lastKeyTime = Time.time + 0.5f;
			Global.LinesVisible = !Global.LinesVisible;
		}

		else if (Time.time > _lastKeyTime && Input.GetKey(KeyCode.C))
		{
			_lastKeyTime = Time.time + 0.5f;
			Game.system.GameContinue();
		}
		else if (Time.time > _lastKeyTime && Input.GetKey(KeyCode.H))
		{
			// Play is resumed before half time is forced. X first sets a 1–0 score in the user's
			// team's favour, then forces full time.
			_lastKeyTime = Time.time + 0.5f;
			Game.system.GameContinue();
			Game.system.MakeHalfTime();
		}
		else if (Time.time > _lastKeyTime && Input.GetKey(KeyCode.X))
		{
			_lastKeyTime = Time.time + 0.5f;
			Game.myTeam.stats.score = 1;
			Game.rivalTeam.stats.score = 0;
			Game.system.GameContinue();
			Game.system.MakeFullTime();
		}
		else if (!Game.system.recorder.isReplay &&
				 (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter)))
		{
			
			if (!Game.isPause)
				Game.Pause();
			else
				Game.Resume();
		}
		else if (Time.time > _lastKeyTime && Input.GetKey(KeyCode.B))
		{
			_lastKeyTime = Time.time + 0.5f;
			// Only during normal play: gives the ball to the picked player at their position,
			// resets its height and stops it.
			if (Gui.pickedPlayer != null && Game.system.state == GameState.Continue)
			{
				Game.ball.SetOwner(Gui.pickedPlayer);
				Game.ball.position2d = Gui.pickedPlayer.position2d;
				Game.ball.ResetHeight();
				Game.ball.Stop();
			}
		}
		else if (Time.time > _lastKeyTime && Input.GetKey(KeyCode.F))
		{
			_lastKeyTime = Time.time + 0.5f;
			// Skipped when the picked player already owns the ball. Otherwise the picked player
			// and the current owner are passed to the foul check.
			if (Gui.pickedPlayer != null && Game.system.state == GameState.Continue && Gui.pickedPlayer != Game.ball.owner)
			{
                Game.system.CheckFoulEvent(Gui.pickedPlayer, Game.ball.owner, true);
            }
		}
		else if (Time.time > _lastKeyTime && Input.GetKey(KeyCode.A))
		{
			_lastKeyTime = Time.time + 0.5f;
			// Applies the inspector torque to the ball's rigidbody as one impulse.
			Game.system.ball.GetComponent<Rigidbody>().AddTorque(torque, ForceMode.Impulse);
		}
		
		// While visible, the markers track the current shot each frame. The second marker only
		// moves for long shots and otherwise stays where it last was.
		if (fallPoint1.gameObject.GetComponent<Renderer>().enabled)
		{
			Vector2 fallP = Game.ball.shotInf.shotTarget;
			fallPoint1.position = new Vector3(fallP.x, 0, fallP.y);
		}
		if (fallPoint2.gameObject.GetComponent<Renderer>().enabled && Game.ball.shotInf.longShot)
		{
			Vector2 fallP = Game.ball.shotInf.fallPoint;
			fallPoint2.position = new Vector3(fallP.x, 0, fallP.y);
		}
			
		// With a player picked, this panel overwrites infoText every frame.
		if (infoText.enabled && Gui.pickedPlayer != null)
		{
			infoText.text = "speed : " + Gui.pickedPlayer.speed + System.Environment.NewLine +
							"sys duty : " + Gui.pickedPlayer.tactic.sysDuty + System.Environment.NewLine +
							"duty : " + Gui.pickedPlayer.tactic.duty + System.Environment.NewLine +
							"anim : " + Gui.pickedPlayer.lastAnim + System.Environment.NewLine +
							"anim idle : " + Gui.pickedPlayer.idleAnim + System.Environment.NewLine +
							"anim speed : " + Gui.pickedPlayer.lastAnimSpeed + System.Environment.NewLine +
							"target distance : " + Gui.pickedPlayer.goDistance + System.Environment.NewLine +
							"ball type : " + Game.ball.shotInf.shotType + System.Environment.NewLine +
							"ball speed : " + Game.ball.speed + System.Environment.NewLine +
							"ball drible : " + Game.ball.isDribbling;
		}
								
		
		
		if (Time.time >= (_lastTestTime + 0.1f))
		{
			_lastTestTime = Time.time;
		}
	}
		
	/// <summary>
	/// Returns the first player inside the radius, searching the user's team before the rival team.
	/// So it is not always the closest, and where players overlap the user's player wins. Returns
	/// null when nobody is within range.
	/// </summary>
	private BasePlayer PickedPlayer(Vector3 pickPos, float radius)
	{
		foreach(BasePlayer p in Game.myTeam.friends)
		{
			if (p.Distance(pickPos) < radius)
				return p;
		}
		foreach(BasePlayer p in Game.rivalTeam.friends)
		{
			if (p.Distance(pickPos) < radius)
				return p;
		}
		return null;
	}
	
	
	
	public void RunGame()
	{
		Game.ball = ball;
		Game.homeTeam = new BaseTeam(Game.match.team1, Game.system, Team.home);
		Game.awayTeam = new BaseTeam(Game.match.team2, Game.system, Team.away);		
		
		// The side is chosen by team id. If the home team is the user's, home gets the user's ace
		// players and away gets the rival's; otherwise the roles swap.
		if (Game.homeTeam.data.id == User.team.id)
		{
			Game.myTeam = Game.homeTeam;
			Game.rivalTeam = Game.awayTeam;
			
			InitializeTeam(Game.homeTeam, User.GetAcePlayers());
			InitializeTeam(Game.awayTeam, Rival.GetAcePlayers());
		}
		else
		{
			Game.myTeam = Game.awayTeam;
			Game.rivalTeam = Game.homeTeam;
			
			InitializeTeam(Game.homeTeam, Rival.GetAcePlayers());
			InitializeTeam(Game.awayTeam, User.GetAcePlayers());
		}
		
        Game.myTeam.useAnalysisLoop = false;
        Game.rivalTeam.useAnalysisLoop = false;
		
        Game.myTeam.DefineRivalTeam(Game.rivalTeam);
        Game.rivalTeam.DefineRivalTeam(Game.myTeam);
		
        // Created only after both teams are initialised and linked to each other, since it is
        // handed the rival team.
        Rival.manager = new RivalManager(Game.rivalTeam, Rival.tactics);
		
		RealTimeZone ballY = Trans.GetChild(gameAreas, "game area").GetComponent<RealTimeZone>();
        RealTimeZone out1 = Trans.GetChild(gameAreas, "tanc area 1").GetComponent<RealTimeZone>();
        RealTimeZone out2 = Trans.GetChild(gameAreas, "tanc area 2").GetComponent<RealTimeZone>();
		Game.system.SetupAreas(ballY, out1, out2);
		
		Game.system.ball = Game.ball;
		Game.system.recorder.AddRecorder(Game.ball.rec);
		Game.system.recorder.AddRecorder(CameraController.current.rec);
		
		// In multiplayer the grass index is fixed at 1, and in multiplayer or tournament the ball
		// skin index is too. Snow or rain then replaces the chosen grass texture.
		int randGrass = Geom.Randomize(0, grassSkins.Length);
		if (Game.mode == GameMode.multiPlayer)
			randGrass = 1;
		
		Texture2D grass = grassSkins[randGrass];
		if (Game.havaDurum == Weather.snow)
			grass = snowTex;
		else if (Game.havaDurum == Weather.rain)
			grass = rainTex;
		
		GameObject.Find("Terrain").GetComponent<Renderer>().materials[0].mainTexture = grass;
		
		int randSkin = Geom.Randomize(0, ballSkins.Length);
		if (Game.mode == GameMode.multiPlayer || Game.mode == GameMode.tournament)
			randSkin = 1;
			
		Game.ball.skinTexture = ballSkins[randSkin];
		// Snow recolours the ball and both player labels.
		if (Game.havaDurum == Weather.snow)
		{
			Game.ball.skin.GetComponent<Renderer>().material.color = Trans.MakeColor(255, 120, 0, 255);
        	GameController.current.playerLabel1.color = Trans.MakeColor(0, 0, 0, 255);
        	GameController.current.playerLabel2.color = Trans.MakeColor(255, 0, 0, 255);
        }
		
		// The grass logo is shown only in tournaments whose league code is "CL".
		if (Game.mode == GameMode.tournament && League.org.kod == "CL")
		{
			grassLogo.GetComponent<Renderer>().enabled = true;
		}
		
        // Home always starts with GD.left and away with GD.right, in period 1.
        Game.system.team1 = Game.homeTeam;
        Game.system.team2 = Game.awayTeam;
        
		Game.system.team1.SetDirection(GD.left);
        Game.system.team2.SetDirection(GD.right);
        Game.system.DefinePeriod(1);
        
		Game.controller.viewer.system = Game.system;
        Game.controller.viewer.ball = Game.ball;
        Game.controller.viewer.homeTeam = Game.homeTeam;
        Game.controller.viewer.awayTeam = Game.awayTeam;
						   
   		
		OyunUstMenu.current.Show();
		OyunAltMenu.current.Show();
		
		MacSonu.current.Close();
		
        Stage.game.Visible = true;
        Stage.settings.Visible = false;
        Stage.replay.Visible = false;
		
		Cam.game.enabled = true;
		// Setting startGame last is what unlocks the testing tools in Update.
		Game.startGame = true;
		
		CameraController.current.Setup();
		UIController.current.UpdateMobileUIVisibility();	
	}		

	/// <summary>
	/// The ball and zones are defined before any player is added. Each player gets a 3D or 2D
	/// object, its tactical point and animations, then 3D head, skin and uniform or a 2D uniform.
	/// Groups and helper players are built only after every player is in the team.
	/// </summary>
	private void InitializeTeam(BaseTeam team, List<Player> players)
	{
		team.DefineBall(Game.ball);
		InitializeTeamZone(team);
		
        foreach(Player p in players)
        {
            if (Game.is3D)
                p.CreateObj(playerPref1);
            else
                p.CreateObj(playerPref2d);
			
			TacticalPoint t = p.GetTacticalPoint();
			t.ApplyToTacticsData(p.obj.tactic);
			
			team.AddPlayer(p.obj);
			p.obj.LoadAnimations();
			
			if (Game.is3D)
			{
				p.obj.LoadHead();
				p.obj.SetupSkin();
				p.obj.SetupUniform();
			}
			else
				p.obj.SetupUniform2d();
        }

        team.BuildPlayerGroups();
        team.DefineHelperPlayers();
	}
	
	/// <summary>
	/// Both teams receive the same shared area objects and identical coordinates, all on the
	/// negative-x side, whatever their direction. The two goal points are 7.6 apart at x = -55.
	/// </summary>
	private void InitializeTeamZone(BaseTeam team)
	{
		RealTimeZone ballY = Trans.GetChild(gameAreas, "game area").GetComponent<RealTimeZone>(); 
		RealTimeZone goalArea = Trans.GetChild(gameAreas, "goal area").GetComponent<RealTimeZone>(); 
 		RealTimeZone penArea = Trans.GetChild(gameAreas, "penalty area").GetComponent<RealTimeZone>(); 
		RealTimeZone penArea2 = Trans.GetChild(gameAreas, "penalty arc area").GetComponent<RealTimeZone>(); 
		
		RealTimeZone shotArea = Trans.GetChild(gameAreas, "shot area").GetComponent<RealTimeZone>();
		RealTimeZone targetArea = Trans.GetChild(gameAreas, "target area").GetComponent<RealTimeZone>(); 
		RealTimeZone outArea = Trans.GetChild(gameAreas, "out area").GetComponent<RealTimeZone>();
		
		team.zone.SetupAreas(ballY, goalArea, penArea, penArea2, shotArea, targetArea, outArea);
		team.zone.SetupGoal(new Vector2(-55f, 3.8f), new Vector2(-55f, -3.8f));
		team.zone.SetupSpots(new Vector2(0f, 0f), new Vector2(-44f, 0f), new Vector2(-54.4f, 31.8f), new Vector2(-54.4f, -31.8f), new Vector2(-49.6f, 8f), new Vector2(-49.6f, -8f));
		
		// Adds the eight children "level 0" to "level 7" in index order, then seven wing areas in
		// a fixed order.
		for(int i=0; i<8; i++)
			team.pm.AddArea(Trans.GetChild(defensiveAreas, "level " + i).GetComponent<RealTimeZone>());

		team.pm.AddWing(Trans.GetChild(wingAreas, "left in").GetComponent<RealTimeZone>());
		team.pm.AddWing(Trans.GetChild(wingAreas, "left out").GetComponent<RealTimeZone>());
		team.pm.AddWing(Trans.GetChild(wingAreas, "middle").GetComponent<RealTimeZone>());
		team.pm.AddWing(Trans.GetChild(wingAreas, "middle left").GetComponent<RealTimeZone>());
		team.pm.AddWing(Trans.GetChild(wingAreas, "middle right").GetComponent<RealTimeZone>());
		team.pm.AddWing(Trans.GetChild(wingAreas, "right in").GetComponent<RealTimeZone>());
		team.pm.AddWing(Trans.GetChild(wingAreas, "right out").GetComponent<RealTimeZone>());
	}
}
