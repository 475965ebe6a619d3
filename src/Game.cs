/*
 * Keeps one match's global state in static fields: platform, pause flag, network endpoints and
 * sockets, teams, ball, weather and counters. Call Initialize once at startup to set the platform
 * flag, and Reset before each match to clear the pause flag and per-match counters. Pause and
 * Resume move the ball, the camera and every player of homeTeam and awayTeam into and out of
 * replay. They need ball and both teams to be assigned first. The server and client helpers each
 * open two TCP channels: one on port and one on 4425.
 */
using UnityEngine;

public static class Game
{
    private static bool _isPC;
    private static bool _isPause;
    private static bool _isInitialized;
    
    public static int  port;
    public static string hostIp;
    public static string clientIp;
    public static TCPServer server;
    public static TCPServer serverCmd;
    public static TCPClient client;
    public static TCPClient clientCmd;

    public static NetworkMode network;

    public static bool isPause { get { return _isPause; } }
    public static bool is3D { get { return Settings.current.engine == EngineMode.d3; } }
    public static bool is2D { get { return Settings.current.engine == EngineMode.d2; } }
    /// <summary>
    /// Any platform outside the four checked in Initialize counts as mobile, including before
    /// Initialize runs, since _isPC defaults to false.
    /// </summary>
    public static bool isMobile { get { return !_isPC; } }
    public static bool isPC { get { return   _isPC;  } }
    public static bool isInitialized { get { return _isInitialized; } }

    public static int gameCount;

    public static int havaDerece;
    public static Weather havaDurum;

	public static Object footShadowPref;

    public static GameController controller;
    public static GameSystem system;
    public static BaseBall ball;

    public static GameMode mode;
    
    public static DataMatch match;
    public static BaseTeam myTeam;
    public static BaseTeam rivalTeam;
    public static BaseTeam homeTeam;
    public static BaseTeam awayTeam;

    public static bool startGame;
    public static bool isTesting;

    public static int playerChangeCount;
    public static int lastPlayerChangeCount;

    public static bool IsClientMode()
    {
        return mode == GameMode.multiPlayer && network == NetworkMode.client;
    }

    public static bool IsServerMode()
    {
        return mode == GameMode.multiPlayer && network == NetworkMode.server;
    }

    public static void Initialize()
    {
        _isInitialized  = true;
        _isPC = Application.platform == RuntimePlatform.WindowsPlayer ||
                Application.platform == RuntimePlatform.WindowsEditor ||
                Application.platform == RuntimePlatform.OSXPlayer ||
                Application.platform == RuntimePlatform.OSXEditor;
    }
    
	public static void Reset()
	{
        // _isInitialized and the network objects are left untouched, so a Reset between matches
        // keeps the connection.
        _isPause = false;  
        startGame = false;
        playerChangeCount = 0;
        lastPlayerChangeCount = 0;
	}

    public static void Pause()
    {
        // The guard makes repeated Pause calls harmless, so players are never sent OnStartReplay
        // twice.
        if (isPause) return;

        ball.OnStartReplay();
        CameraController.current.OnStartReplay();

        foreach (BasePlayer player in homeTeam.friends)
        {
            player.OnStartReplay();
            // Animation is stopped only here, and Resume does not restart it.
            player.mAnimation.Stop();
        }

        foreach (BasePlayer player in awayTeam.friends)
        {
            player.OnStartReplay();
            player.mAnimation.Stop();
        }

        // The flag is set only after every object is switched, so an exception above leaves the
        // game unpaused.
        _isPause = true;
    }
      
    public static void Resume()
    {
        if (!isPause) return;
                
        ball.OnStopReplay();
        CameraController.current.OnStopReplay();

        foreach (BasePlayer player in homeTeam.friends)
        {
            player.OnStopReplay();
        }

        foreach (BasePlayer player in awayTeam.friends)
        {
            player.OnStopReplay();
        }

        _isPause = false;  
    }

	public static void CreateSnowShadow(Vector3 position)
	{
		GameObject spaceObj = Object.Instantiate(footShadowPref) as GameObject;
		// The height is forced to 0.025 whatever y was passed, which keeps the shadow just above
		// ground level.
		position.y = 0.025f;
		spaceObj.transform.position = position;
	}
    
    public static void ServerStart()
    {
        server = new TCPServer();
        server.Start(port);

        serverCmd = new TCPServer();
        // The command channel uses fixed port 4425, which ClientStart also connects to through
        // clientCmd.
        serverCmd.Start(4425);
    }

    public static void ServerStop()
    {
        // This requires ServerStart to have run, because server and serverCmd start out null.
        server.Stop();
        serverCmd.Stop();
    }

    public static void ClientStart()
    {
        client = new TCPClient();
        client.Connect(Game.hostIp, Game.port);

        clientCmd = new TCPClient();
        clientCmd.Connect(Game.hostIp, 4425);
    }

    public static void ClientStop()
    {
        client.Disconnect();
        clientCmd.Disconnect();
    }
}
