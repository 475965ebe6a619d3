/*
 * Runs the match scene each physics tick and routes the game system's events to the HUD, the event
 * popup and the replay recorder. In local and server modes, FixedUpdate picks one action per tick:
 * nothing while settings are open, the replay menu, recorder playback, nothing while paused, or
 * the live simulation. On a client, two background threads poll the server every 5 ms, and
 * FixedUpdate only applies the newest scene package they stored. On a server, socket handlers
 * answer scene requests with the package PrepareNetworkPackage builds each tick, and store the
 * remote input that the next tick applies. State changes open EventController popups, and their
 * callbacks start replays or the end screen; when a replay stops, play resumes with a centre kick
 * or the golden-goal finish.
 */
using UnityEngine;
using System;
using Bitverse.Unity.Gui;
using System.Threading;

public class GameController : MonoBehaviour
{
    public static GameController current;
    public AudioClip longWhistle;
    public AudioClip shortWhistle;
    public BitLabel region;
    public BitLabel time;
    public BitLabel score;
    public BitLabel homeTeamName;
    public BitLabel awayTeamName;

    public Transform offsideLine;
    public Renderer playerPointer1;
    public Renderer playerPointer2;
    public GUIText playerLabel1;
    public GUIText playerLabel2;

    public Cloth goal1Cloth;
    public Cloth goal2Cloth;

    PositionIndicatorController posIndicator;
    ViewerController _viewer;
    /// <summary>
    /// Set when a goal is scored and used up in OnRecorderStopReplay to restart play after the goal
    /// replay.
    /// </summary>
    bool makeCentre = false;
    /// <summary>
    /// Records whether the last goal came in period 3; after its replay the match ends instead of
    /// restarting.
    /// </summary>
    bool goldenGoal = false;

    Thread thread;
    Thread thread2;
    [HideInInspector]
    public bool networkIsReadey;
    /// <summary>
    /// The main thread writes these fields and the socket callbacks read them. `lastPackageId` goes
    /// up each time a package is built, and `sendPackageId` remembers the last one sent, so each
    /// snapshot goes out once.
    /// </summary>
    System.Byte[] packageData;
    int sendPackageId;
    int lastPackageId;
    /// <summary>
    /// The client receive thread sets this and ApplyNetworkPackage clears it; the thread does not
    /// request a new scene while it is true.
    /// </summary>
    bool isPackageReady;
    ScenePackage lastPackage;
    /// <summary>
    /// The server command handler replaces this object whole, and FixedUpdate hands it to
    /// UIController2.
    /// </summary>
    InputPackage inputPackage = new InputPackage();
    ShotBarPackage shotBarPackage = new ShotBarPackage();
    /// <summary>
    /// Starting at 1.0 makes the first live tick run the team AI loops at once.
    /// </summary>
    float _deltaTime = 1.0f;
 
    #region Data
    public GameSystem system {
        get { return Game.system; }
    } // system

    public RecorderManager recorder {
        get { return Game.system.recorder; }
    } // recorder

    public ViewerController viewer {
        get { return _viewer; }
    } // viewer
    #endregion

    #region Unity Functions
    void Awake()
    {
        current = this;
        Game.controller = this;
        // The system is built here so the `system` and `recorder` properties can be used from
        // Start onward.
        Game.system = new GameSystem(this);
        _viewer = GetComponent<ViewerController>();
    } // Awake

    void Start()
    {
        posIndicator = PositionIndicatorController.current;
        posIndicator.Reset();
        
        // These subscriptions connect system frames, state changes, new events and replay start
        // and stop to the handlers below.
        system.OnFrame = new GameFrameEvent(OnSystemFrame);
        system.OnStateChange = new GameStateEvent(OnSystemStateChange);
        system.OnAddNewEvent = new EventTrigger(OnAddNewEvent);
        recorder.OnStartReplay = new RecorderEvent(OnRecorderStartReplay);
        recorder.OnStopReplay = new RecorderEvent(OnRecorderStopReplay);

        
        // Clicking the replay sprite stops the replay, but not on a client, whose replay state
        // comes from the server.
        EventController.current.replayAnim.MouseClick += delegate(object sender, Bitverse.Unity.Gui.MouseEventArgs e) {
            if (!Game.IsClientMode()) recorder.StopReplay();
        };


        makeCentre = false;
        score.Text = "0 - 0";
        time.Text = "0:00";
        region.Text = "MSL";
        homeTeamName.Text = Game.match.team1.kisa_ad;
        awayTeamName.Text = Game.match.team2.kisa_ad;

        if (Game.is2D)
        {
            playerPointer1.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
            playerPointer2.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
        }

        if (Game.IsClientMode())
        {
            // This blocks the main thread for two seconds before connecting.
            Thread.Sleep(2000);
            Game.ClientStart();
            // One thread pulls scene snapshots and the other exchanges input for shot bar data;
            // both end when their socket disconnects.
            thread = new Thread(new ThreadStart(client_loop));
            thread.Start();
            thread2 = new Thread(new ThreadStart(client_cmd_loop));
            thread2.Start();
        }

        else if (Game.IsServerMode())
        {
            // The server side has no threads of its own here; each request runs these handlers.
            Game.server.OnExecute = new TCPSocketEvent(server_loop);
            Game.serverCmd.OnExecute = new TCPSocketEvent(server_cmd_loop);
        }
    } // Start


    public void CloseNetwork()
    {
        if (Game.IsClientMode())
        {
            Game.ClientStop();
            // Exceptions from aborting or joining are swallowed so shutdown goes on for the second
            // thread.
            try
            {
                thread.Abort();
                thread.Join(100);
            }
            catch { }
            try
            {
                thread2.Abort();
                thread2.Join(100);
            }
            catch { }
        }

        else if (Game.IsServerMode()) Game.ServerStop();
    }


    void OnApplicationQuit()
    {
        if (Game.mode == GameMode.multiPlayer) CloseNetwork();
    }


    /// <summary>
    /// The player label size scales with the longer screen side. For example, 1920×1080 in wide
    /// view gives 1920 × 13 / 1200 = 20.8, which rounds to 21, while 800×600 in the default view
    /// gives 10.67, which is raised to the base size of 16.
    /// </summary>
    public void OnSetupUILabels()
    {
        int baseFontSize = 16;
        if (Settings.cameraView == CameraView.wide) baseFontSize = 13;
        else if (Settings.cameraView == CameraView.top) baseFontSize = 11;

        int screenFontSize = Screen.width > Screen.height ? Screen.width : Screen.height;
        int fontSize = Convert.ToInt32((screenFontSize * baseFontSize) / 1200f);
        if (fontSize < baseFontSize) fontSize = baseFontSize;

        playerLabel1.fontSize = fontSize;
        playerLabel2.fontSize = fontSize;
    }

    /// <summary>
    /// Each request is answered: the current snapshot if it has not been sent yet, otherwise an
    /// empty array, which the client ignores. Any command other than "scene_data" also gets the
    /// empty reply.
    /// </summary>
    void server_loop(IOHandler handler)
    {
        //read command
        string cmd = handler.manager.ReadString();

        //read scene if scene updated
        if (cmd == "scene_data" && sendPackageId != lastPackageId)
        {
            sendPackageId = lastPackageId;
            handler.manager.WriteBytes(packageData);
        }

        //no new scene
        else handler.manager.WriteBytes(new byte[0]);
    }

    void server_cmd_loop(IOHandler handler)
    {
        // The remote input replaces `inputPackage` whole, and the reply carries the current shot
        // bar state.
        var cmd = handler.manager.ReadBytes();
        var package = new InputPackage();
        package.LoadData(cmd);
        inputPackage = package;

        var data = ShotBar.current.GetNetworkData();
        handler.manager.WriteBytes(data.GetData());
    }

    /// <summary>
    /// The press player comes from UIController2 when the home team has the ball and from
    /// UIController when the away team has it; 0 means there is none.
    /// </summary>
    int GetPressPlayerId()
    {
        if (Game.ball.owner.team.id == Team.home && UIController2.current.pressPlayer != null)
            return UIController2.current.pressPlayer.id;
        if (Game.ball.owner.team.id == Team.away && UIController.current.pressPlayer != null)
            return UIController.current.pressPlayer.id;
        
        return 0;

    }

    /// <summary>
    /// This builds a snapshot of the ball, the players, the camera and the system state, serialises
    /// it, and bumps the id so server_loop sends it once.
    /// </summary>
    void PrepareNetworkPackage()
    {
        var package = new ScenePackage();

        //fill
        package.ballOwner = Game.ball.owner.id;
        package.pressPlayer = GetPressPlayerId();
        package.isDribbling = Game.ball.isDribbling;
        package.shotType = Game.ball.shotInf.shotType;
        package.state = Game.system.GetNetworkData();
        package.camera = CameraController.current.GetNetworkData();
        package.ball = Game.ball.GetNetworkData();
        foreach (var player in Game.system.players) package.players.Add(player.GetNetworkData());

        //convert to data
        packageData = package.GetData();
        ++lastPackageId;

    }
    void client_loop()
    {
        var client = Game.client;
        // Any exception, including the socket closing, ends the loop without a message.
        try { while (client.connected) {
            Thread.Sleep(5);

            //read scene if scene not updated
            if (!isPackageReady)
            {
                //request update
                client.manager.WriteString("scene_data");

                //read new scene
                var data = client.manager.ReadBytes();
                // Replies of length 0 or 1 mean there is no new scene, and the flag stays clear so
                // the next pass asks again.
                if (data.Length > 1) {
                    lastPackage = new ScenePackage();
                    lastPackage.LoadData(data);
                    isPackageReady = true;
                }
                     
            }   
        } } catch { } // soket kapandi
    }
    void client_cmd_loop()
    {
        var client = Game.clientCmd;
        // This is a blocking round trip every 5 ms: it sends the local UI input and waits for the
        // server's shot bar state.
        try { while (client.connected)
        {
            Thread.Sleep(5);
            //write command
            var cmd = UIController.current.GetNetworkData();
            client.manager.WriteBytes(cmd.GetData());
            
            //wait response
            var data = client.manager.ReadBytes();
            var package = new ShotBarPackage();
            package.LoadData(data);
            shotBarPackage = package;

        } } catch { } // soket kapandi
    }

    /// <summary>
    /// On the main thread, the newest package is applied at most once; head positions are refreshed
    /// on every tick either way.
    /// </summary>
    void ApplyNetworkPackage()
    {
        if (isPackageReady)
        {
            ShotBar.current.NetworkUpdate(shotBarPackage);

            //set replay
            EventController.current.ReplayAnim(lastPackage.state.isReplay);

            Game.ball.shotInf.shotType = lastPackage.shotType;
            Game.ball.shotInf.lastShotType = lastPackage.shotType;

            //system
            Game.system.NetworkUpdate(lastPackage.state);
            CameraController.current.NetworkUpdate(lastPackage.camera);
            Game.ball.NetworkUpdate(lastPackage.ball);

            //players
            foreach (var player in Game.system.players)
            {
                if (player.id == lastPackage.ballOwner)
                {
                    // Ownership and dribbling come from the package's owner id, not from local
                    // simulation.
                    Game.ball.SetOwner(player);
                    player.ballControl.isDribbling = lastPackage.isDribbling;


                }


                //set press player
                if (player.id == lastPackage.pressPlayer)
                {
                    Game.ball.owner.rivalTeam.dm.press.activePlayer = player;
                    if (player.team == UIController.current.team)
                        UIController.current.SetPressPlayer(player);
                }

                // Each player's entry is found by id in the package list, and players without one
                // are left unchanged.
                foreach (var playerPackage in lastPackage.players)
                {
                    if (player.id == playerPackage.id)
                    {
                        player.NetworkUpdate(playerPackage, lastPackage.state.isReplay);
                        
                        break;
                    }
                }
            }

            //update helpers
            UpdateHellpers();

            //controllers
            OnSystemFrame();
            // The client renders by running the frame handler and clock text itself, since it
            // never calls the system loop.
            time.Text = system.GetTime();

            isPackageReady = false;
            // This is true after the first package has been applied.
            networkIsReadey = true;
        }


        //refresh head angle
        foreach (var player in Game.system.players)
        {
            player.UpdateHeadPosition();
        }

    }

    #region FixedUpdate
    void FixedUpdate()
    {
        // A client never simulates; it only applies the received state.
        if (Game.IsClientMode()) 
        { ApplyNetworkPackage(); return; }

         
        if (Stage.settings.Visible)
        {
        }
        else if (Game.startGame && ReplayMenu.current.isStarting) {

            if (!recorder.isReplay) {
                // The replay menu moves one step per tick and stops itself when PlayNextPos
                // reports nothing left.
                if(!ReplayMenu.current.PlayNextPos(1)) ReplayMenu.current.StopReplay();
            }
            else {
                recorder.PlayLoop(true);
            }
        }
        
        else if (Game.startGame && recorder.isReplay)
        {
            
            EventInfo info = recorder.playEvent;
            if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Space))
            {
                recorder.StopReplay();
            }
            else
                if (info != null && 
                    info.state == GameState.Offside &&
                    recorder.playPosition > info.eventFrame + 1)
            {
                offsideLine.GetComponent<Renderer>().enabled = true;
                recorder.PlayLoop(false);
                Game.homeTeam.StopPlayerAnim();
                Game.awayTeam.StopPlayerAnim();
                Trans.setX(offsideLine, info.linePoint.x);
            }
            else
            {
                recorder.PlayLoop(true);
            }
        }
        else if (Game.isPause)
        {
        }

        else if (Game.startGame)
        {
            // The AI decision loops are throttled. With a 0.02 s fixed step they run every third
            // tick (0.06 > 0.05), and they get the accumulated time, while movement, camera and
            // recording run every tick.
            _deltaTime += Time.deltaTime;
            if (_deltaTime > 0.05f)
            {
                Game.homeTeam.pm.Loop();
                Game.awayTeam.pm.Loop();
                Game.homeTeam.Loop(_deltaTime);
                Game.awayTeam.Loop(_deltaTime);
                Rival.manager.Loop();
                _deltaTime = 0;
            }
            Game.system.Loop();
            Game.homeTeam.MotorLoop();
            Game.awayTeam.MotorLoop();
            CameraController.current.Loop();
            recorder.RecLoop();
            time.Text = system.GetTime();
        }


        if (Game.startGame) UpdateHellpers();
        // The server applies the remote team's input before taking the snapshot, so the package
        // includes it.
        if (Game.startGame && Game.IsServerMode()) { UIController2.current.NetworkUpdate(inputPackage); PrepareNetworkPackage(); }
    } 
    #endregion

    void UpdateHellpers()
    {
        // Every helper is hidden first, then only the ones that apply this tick are switched back
        // on.
        playerLabel1.enabled = false;
        playerLabel2.enabled = false;

        playerPointer1.enabled = false;
        playerPointer2.enabled = false;
        if (!system.recorder.isReplay)
        {
            if (Settings.isUserControl && Game.myTeam.isBallOwnerOur) ShowDribblePointer();
            if (system.ball.owner.isBallDribbling || system.ball.owner.isBallHandHold)
                ShowPlayerLabel(system.ball.owner);
            if (system.state == GameState.Continue)
            {
                BaseTeam t = system.ball.owner.rivalTeam;
                if (t.dm.press.activePlayer != null)
                    ShowPlayerLabel(t.dm.press.activePlayer);
            }
        }
    }

    void ShowDribblePointer()
    {

        // The restart arrow appears only while a set piece is pending and the ball is within 1
        // unit of the restart point.
        if (system.ball.owner.isBallDribbling || system.ball.owner.isBallHandHold)
            _ShowOwnerPointer();
        else
        if (system.state != GameState.Continue && system.ball.Distance(system.lastEvent.usePoint) < 1f)
            _ShowRestartPointer();
    } // ShowDribblePointer

    #region _ShowOwnerPointer, _ShowRestartPointer
    void _ShowOwnerPointer()
    {
        Vector2 d = UIController.current.direction;
        BasePlayer p = Game.ball.owner;
        Renderer pp = p.team.id == Team.home ? playerPointer1 : playerPointer2;

        // With no stick input, the arrow follows the player's facing.
        if (d == Vector2.zero) d = p.lookDirection2d;
        pp.enabled = true;
        pp.transform.position = p.position;
        pp.transform.forward = d.V2ToV3();
    } // _ShowOwnerPointer

    void _ShowRestartPointer()
    {
        Vector2 d = UIController.current.direction;
        BasePlayer p = Game.ball.owner;
        Renderer pp = p.team.id == Team.home ? playerPointer1 : playerPointer2;

        if (d == Vector2.zero)
        {
            // With no input, a corner aims at the rival penalty spot and other restarts aim at the
            // rival goal centre.
            if (system.lastEvent.state == GameState.Corner)
                d = (p.rivalZone.penaltySpot - system.lastEvent.usePoint).normalized;
            else
                d = (p.rivalZone.goalCentre - system.lastEvent.usePoint).normalized;
        }
        pp.enabled = true;
        pp.transform.position = Game.ball.position;
        pp.transform.forward = d.V2ToV3();
    } // _ShowRestartPointer
    #endregion


    void ShowPressPointer()
    {
        Vector2 d = UIController.current.direction;
        BasePlayer p = UIController.current.pressPlayer;
        // Without a press player, nothing is shown.
        if (p == null) return;
        Renderer pp = p.team.id == Team.home ? playerPointer1 : playerPointer2;

        if (d == Vector2.zero) d = p.lookDirection2d;

        pp.enabled = true;
        pp.transform.position = p.position;
        pp.transform.forward = d.V2ToV3();
    } // ShowPressPointer

    void ShowPlayerLabel(BasePlayer player)
    {
        Vector3 v = player.transform.position;
        GUIText pl = player.team.id == Team.home ? playerLabel1 : playerLabel2;

        // The label sits 3.5 units above the player in 3D, or 2 units ahead in the top-down 2D
        // view.
        if (Game.is3D) v += Vector3.up * 3.5f;
        else v += Vector3.forward * 2f;

        pl.enabled = true;
        pl.text = player.data.per.surname + '\n' + "▼";
        // GUIText is placed in viewport coordinates, so the world point is converted through the
        // game camera.
        pl.transform.position = Cam.game.WorldToViewportPoint(v);
    } // ShowPlayerLabel

    void _GoalCallBack()
    {
        // The goal replay starts five seconds before the recorded goal time; clients skip it
        // because the server drives replays.
        if (!Game.IsClientMode())
            recorder.StartReplay(system.lastEvent.eventTime - 5f, 7.0f, 0.03f, system.lastEvent);
    }

    void _OffsideCallBack()
    {
        // The offside replay starts 0.4 s before the event, and FixedUpdate freezes it just after
        // the event frame.
        if (!Game.IsClientMode())
            recorder.StartReplay(system.lastEvent.eventTime - 0.4f, 1.5f, 0.05f, system.lastEvent);
    }

    void _HalftimeCallBack()
    {
        MacSonu.current.Show();
    }

    void _FulltimeCallBack()
    {
        MacSonu.current.Show();
        // The network connection closes once the full-time popup is done.
        if (Game.mode == GameMode.multiPlayer) CloseNetwork();
    }

    void _FaulCallBack()
    {
        EventInfo info = EventController.current.lastEvent;
        if (info.disability)
        {
        }
    }


    void OnSystemFrame()
    {
        // The viewer is not updated while the end-of-match screen is visible.
        if (!MacSonu.current.control.Visible)
        {
            viewer.Loop();
        }

    }

    public void OnAddNewEvent(EventInfo e)
    {
        posIndicator.OnAddNewEvent(e);
    }

    void OnSystemStateChange(GameState state)
    {
        EventInfo eI = system.lastEvent;
        if (state == GameState.Goal)
        {
            // The goal sets up the centre kick and the golden-goal check that run after the replay
            // the popup callback starts.
            makeCentre = true;
            goldenGoal = system.period == 3;
            string res = Game.homeTeam.stats.score + " - " + Game.awayTeam.stats.score;
            score.Text = res;

            EventController.current.Show(eI, 2.5f, new NotifyEvent(_GoalCallBack));
            if (eI.userTeam == Game.awayTeam) { viewer.PlayHomeGoalSound(); }
            else { viewer.PlayAwayGoalSound(); }
        }
        else if (state == GameState.Freekick || state == GameState.Penalty)
        {
            // Each event shows the popup for its own time: 2.5 s for a goal, 5 s for fouls and
            // full time, 4 s for offside and half time, and 6 s for corners.
            EventController.current.Show(eI, 5f, new NotifyEvent(_FaulCallBack));
        }
        else if (state == GameState.Offside)
        {
            EventController.current.Show(eI, 4f, new NotifyEvent(_OffsideCallBack));
        }
        else
        if (state == GameState.Corner)
        {
            EventController.current.Show(eI, 6f);
        }
        else
        if (state == GameState.HalfTime)
        {
            EventController.current.Show(eI, 4f, new NotifyEvent(_HalftimeCallBack));
        }
        else
        if (state == GameState.FullTime)
        {
            //eger mac statsiyonun son maci ise
            if (!goldenGoal && Game.match.phase != Phase.none && Game.match.phase != Phase.groups && 
                League.GetGroup(Game.match.grp_id).weekCount == Game.match.hafta)
            {
                int myScore = Game.homeTeam.stats.score;
                int ryScore = Game.awayTeam.stats.score;
                //order
                GroupManager g = League.GetGroup(Game.match.grp_id);
                if (g.matches.Count > 1)
                {
                    // The earlier leg's score is split by checking whether the current home team
                    // was team 1 in that match.
                    if(g.matches[0].t1_id == Game.homeTeam.data.id) {
                        myScore += g.matches[0].skor1;
                        ryScore += g.matches[0].skor2;
                    }
                    else {
                        myScore += g.matches[0].skor2;
                        ryScore += g.matches[0].skor1;
                    }

                }

                //uzatma
                if (myScore == ryScore)
                {
                    eI.state = GameState.ExtraTime;
                }
            }
            
            
            
            // Extra time moves the system on without saving; otherwise the result is saved two
            // seconds later and the winner sound plays. The full-time popup is shown in both
            // cases.
            if (eI.state == GameState.ExtraTime)
            {
                system.SetState(GameState.ExtraTime);
            }

            else
            {
                Invoke("SaveGame", 2f);
                viewer.PlayWinnerSound();
            }

            EventController.current.Show(eI, 5f, new NotifyEvent(_FulltimeCallBack));

        }



        // The replay button fades in only while play continues and is hidden in every other state.
        if (state == GameState.Continue)
        {
            JQ.Fade(OyunUstMenu.current.btn_tekrar, 0f, 1f, 0.5f);
        }
        else
            OyunUstMenu.current.btn_tekrar.Visible = false;

    } // OnSystemStateChange

    void OnRecorderStartReplay()
    {
         EventController.current.ReplayAnim(true);
         OyunUstMenu.current.btn_tekrar.Visible = false;
    }

    /// <summary>
    /// This runs when a replay ends. It hides the replay sprite and the offside line, then ends the
    /// match after a golden goal or restarts play after any other goal.
    /// </summary>
    void OnRecorderStopReplay()
    {
         EventController.current.ReplayAnim(false);
         offsideLine.GetComponent<Renderer>().enabled = false;

         if (Game.system.isGameContinue)
         {
             JQ.Fade(OyunUstMenu.current.btn_tekrar, 0f, 1f, 0.5f);
         }

         if (goldenGoal)
         {
             // A golden goal ends the period and runs the full-time handling directly.
             system.DoPeriodEnd(GameState.FullTime);
             OnSystemStateChange(GameState.FullTime);

         }
         else if (makeCentre)
         {
             makeCentre = false;
            system.SetState(GameState.Centre);
            // The scoring side's team and its rival both set up for the centre kick.
            system.lastEvent.userTeam.dm.MakeCentre(true, true);
            system.lastEvent.userTeam.rivalTeam.dm.MakeCentre(false, true);


            // Turning each net cloth off and on again resets it after the goal.
            goal1Cloth.enabled = false;
            goal1Cloth.enabled = true;
            goal2Cloth.enabled = false;
             goal2Cloth.enabled = true;
         }
    } // OnRecorderStopReplay

    void SaveGame()
    {


        // League and tournament games advance the season and add player stats. Friendly games only
        // record the score, into the club or national slot chosen by team 1's type.
        if (Game.mode == GameMode.league || Game.mode == GameMode.tournament)
        {
            int weekCount = League.GetNextWeek(League.phase);

            //grup akti tek mac olan gruplardan edileceksye uygula
            bool organAct = false;
            // The "CL" and "EL" checks set the `organAct` flag passed to PlayGroupsWeekMatches.
            if (League.IsOrg("CL") || League.IsOrg("EL")) organAct = true;
            //grup akti ligleri ve cl,el kuralalrini uygula
            bool groupAct = false;
            if (
                Game.mode == GameMode.league
                || League.phase == Phase.groups
                || League.IsOrg("CL")
                || League.IsOrg("EL")) groupAct = true; //cl,el
            League.PlayGroupsWeekMatches(League.phase, weekCount, organAct, groupAct);
            League.IncGroupsWeek(League.phase);

            //set statistics to especial players

            foreach (var player in Game.myTeam.friends)
            {
                // The match totals are added to the season records of each player in
                // `Game.myTeam.friends`.
                player.info.data.stats.matchCount++;
                player.info.data.stats.goal += player.stats.goal;
                player.info.data.stats.assist += player.stats.assist;
            }
        
            //save game values
            Game.gameCount++;
            Game.match.durum = 1;
            Game.match.skor1 = Game.homeTeam.stats.score;
            Game.match.skor2 = Game.awayTeam.stats.score;
            League.score = 0;


            GameData.Save();
        }
        else if (Game.mode == GameMode.friendly)
        {
            Game.match.durum = 1;
            Game.match.skor1 = Game.homeTeam.stats.score;
            Game.match.skor2 = Game.awayTeam.stats.score;
            if (Game.match.team1.tur == TeamType.club)
            {
                FMGameData.current.club_score = 0;
                FMGameData.current.club_team_id = Game.myTeam.data.id;
                FMGameData.current.club_match = Game.match;
            }
            else if (Game.match.team1.tur == TeamType.national)
            {
                FMGameData.current.nat_score = 0;
                FMGameData.current.nat_team_id = Game.myTeam.data.id;
                FMGameData.current.nat_match = Game.match;
            }

            FMGameData.Save();
        }
    }
    #endregion
}
