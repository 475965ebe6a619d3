/*
 * Checks that the scene, input and shot bar packages survive a GetData/LoadData round trip, and
 * that a loopback server and client exchange scene and input over two channels and then close.
 * Scene and Keys build new objects on each call, so the expected values and the values read back
 * are always separate instances. Same compares them by walking their public fields through
 * reflection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Xunit;

public class NetworkTests
{
    static ScenePackage Scene()
    {
        var s = new ScenePackage { ballOwner = 4411, pressPlayer = 2915, isDribbling = true, shotType = ShotType.goalShot };
        s.state = new StatePackage { state = GameState.Corner, period = 2, minute = 67, time = 12.5f, score1 = 2, score2 = 1, isReplay = true };
        s.camera = new CameraPackage { position = new Vector3(1, 20, -30), eulerAngles = new Vector3(35, 90, 0), fieldOfView = 40 };
        s.ball = new BallPackage { speed = 18.5f, position = new Vector3(12, 0.11f, -3), glowEffect = true };
        // Twenty-two players with ids 4401 to 4422, each field derived from the id so that no two
        // match. For example, id 4402 gives bodyRotation 44020, anim (Anim)2, animSpeed 1100.5 and
        // position (2, -2), because (-4402) % 50 is -2.
        for (int i = 4401; i < 4423; i++)
            s.players.Add(new PlayerPackage { id = i, bodyRotation = i * 10, headRotation = i * 11, position = new Vector2(i % 100, -i % 50), animated = i % 2 == 0, anim = (Anim)(i % 5), animSpeed = i / 4f });
        return s;
    }

    // field for field, into the nested packages and the player list
    static void Same(object a, object b)
    {
        // Lists must have equal counts and are compared pairwise, so the player order matters.
        if (a is IList la)
        {
            var lb = (IList)b;
            Assert.Equal(la.Count, lb.Count);
            for (int i = 0; i < la.Count; i++) Same(la[i], lb[i]);
            return;
        }
        foreach (var f in a.GetType().GetFields())
        {
            object x = f.GetValue(a), y = f.GetValue(b);
            // Lists and fields whose type name ends in "Package" are compared recursively. All
            // other values, vectors included, go to Assert.Equal.
            if (x is IList || f.FieldType.Name.EndsWith("Package")) Same(x, y);
            else Assert.Equal(x, y);
        }
    }

    static InputPackage Keys()
    {
        return new InputPackage { activeKey = JKey.shot, direction = new Vector2(0.6f, -0.8f), isSprintKeyPress = true, isDashKeyPress = true };
    }

    [Fact]
    public void PackagesRoundTrip()
    {
        var s = new ScenePackage();
        s.LoadData(Scene().GetData());
        Same(Scene(), s);
        var i = new InputPackage();
        i.LoadData(Keys().GetData());
        Same(Keys(), i);
        var b = new ShotBarPackage();
        b.LoadData(new ShotBarPackage { visible = true, percent = 62.5f }.GetData());
        Assert.True(b.visible);
        Assert.Equal(62.5f, b.percent);
    }

    [Fact]
    public void LoopbackExchangeAndStop()
    {
        TestHost.Start();
        TestHost.QuickMatch("Barcelona", "Arsenal");
        while (Game.mode != GameMode.friendly) Runtime.Step(GameHost.Frame);
        // Binding to port 0 lets the OS pick a free port. The listener is stopped at once so the
        // game server can bind to that port.
        var l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        Game.port = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        Game.hostIp = "127.0.0.1";
        Game.mode = GameMode.multiPlayer;
        Game.network = NetworkMode.server;
        Game.ServerStart();
        // The wait is capped at 1000 frames, so the test fails instead of hanging if the server
        // never starts.
        for (int i = 0; i < 1000 && !Game.startGame; i++) Runtime.Step(GameHost.Frame);
        GameHost.Run(3);
        var threads = new List<Thread>();
        foreach (var server in new[] { Game.server, Game.serverCmd })
        {
            var run = server.OnExecute;
            // Each handler records the thread it runs on, once, so that both can be joined later.
            // The lock is needed because the two channels call in from different threads.
            server.OnExecute = h => { lock (threads) if (!threads.Contains(Thread.CurrentThread)) threads.Add(Thread.CurrentThread); run(h); };
        }
        Game.ClientStart();

        // the scene the server prepared after its last frame
        Game.client.manager.WriteString("scene_data");
        var got = new ScenePackage();
        got.LoadData(Game.client.manager.ReadBytes());
        var e = new ScenePackage();
        // The expected scene is the private packageData byte array that the server built, read
        // through reflection.
        e.LoadData((byte[])typeof(GameController).GetField("packageData", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(GameController.current));
        Same(e, got);
        Assert.Equal(Game.ball.owner.id, got.ballOwner);
        Assert.Equal(Game.system.minute, got.state.minute);
        Assert.Equal(22, got.players.Count);

        // the client's input reaches the server's UIController2
        Game.clientCmd.manager.WriteBytes(Keys().GetData());
        // The server answers the input with a shot bar package. Loading it shows the reply parses.
        new ShotBarPackage().LoadData(Game.clientCmd.manager.ReadBytes());
        // One frame lets the server apply the received input before it is checked.
        Runtime.Step(GameHost.Frame);
        Assert.Equal(Keys().direction, UIController2.current.direction);
        Assert.Equal(JKey.shot, UIController2.current.activeKey);

        // the server closes both channels: its threads end and the client's next read fails
        GameController.current.CloseNetwork();
        // Exactly one recorded thread per channel: the scene server and the command server.
        Assert.Equal(2, threads.Count);
        // Each thread must end within 2 seconds of CloseNetwork.
        foreach (var t in threads) Assert.True(t.Join(2000));
        Assert.ThrowsAny<Exception>(() => { Game.client.manager.WriteString("scene_data"); Game.client.manager.ReadBytes(); });
        Assert.ThrowsAny<Exception>(() => { Game.clientCmd.manager.WriteBytes(Keys().GetData()); Game.clientCmd.manager.ReadBytes(); });
        Game.ClientStop();
        Assert.False(Game.client.connected || Game.clientCmd.connected);
        // Nothing is listening on the port any more.
        Assert.Throws<SocketException>(() => new TcpClient().Connect("127.0.0.1", Game.port));
    }
}
