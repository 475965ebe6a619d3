/*
 * Plays a quick match through the host and checks replay and pause. It compares the ball and
 * player positions, and the clock text, before and after each action. Places lists the ball first,
 * then each player in system order. Moved reports the largest single displacement between two such
 * lists.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// replay and pause in a quick match played through the host
public class ReplayTests
{
    static void QuickMatch()
    {
        TestHost.Start();
        TestHost.QuickMatch();
        TestHost.KickOff();
    }

    static List<Vector3> Places()
    {
        List<Vector3> list = new List<Vector3> { Game.ball.position };
        foreach (BasePlayer p in Game.system.players) list.Add(p.position);
        return list;
    }

    static float Moved(List<Vector3> a, List<Vector3> b)
    {
        float d = 0;
        // Only the largest distance counts, so one object moving more than 1 unit is enough to
        // pass the replay check. The loop indexes b by a's count.
        for (int i = 0; i < a.Count; i++) d = Mathf.Max(d, Vector3.Distance(a[i], b[i]));
        return d;
    }

    [Fact]
    public void ReplayPutsBallAndPlayersBack()
    {
        QuickMatch();
        TestHost.Do("wait 5");
        // Waits at most 500 steps of 0.02 s (10 s) for the replay button to appear.
        for (int i = 0; i < 500 && !OyunUstMenu.current.btn_tekrar.IsShown; i++) GameHost.Run(0.02f);
        List<Vector3> before = Places();
        string time = Game.controller.time.Text;

        string screen = TestHost.Do("click btn_tekrar");
        Assert.True(Game.system.recorder.isReplay);
        Assert.Contains("stageGame/replayAnim: REPLAY", screen);
        // Starting the replay must move something by more than 1 unit, while the match clock stays
        // frozen.
        Assert.True(Moved(before, Places()) > 1f);
        Assert.Equal(time, Game.controller.time.Text);

        // stopped midway: everything back where it was
        Assert.True(GameHost.Find("btn_stop").PerformClick());
        Assert.False(Game.system.recorder.isReplay);
        // Stopping midway must restore every position to within 0.01.
        Assert.True(Moved(before, Places()) < 0.01f);

        // run to its end: play goes on
        TestHost.Do("click btn_tekrar");
        // Waits at most 1000 steps of 0.02 s (20 s) for the replay to finish by itself.
        for (int i = 0; i < 1000 && ReplayMenu.current.isStarting; i++) GameHost.Run(0.02f);
        Assert.False(Game.system.recorder.isReplay);
        Assert.DoesNotContain("replayAnim", TestHost.Do("wait 1"));
        Assert.NotEqual(time, Game.controller.time.Text);
    }

    [Fact]
    public void PauseStopsTheClock()
    {
        QuickMatch();
        TestHost.Do("key Return");
        Assert.True(Game.isPause);
        string time = Game.controller.time.Text;
        List<Vector3> places = Places();
        TestHost.Do("wait 3");
        Assert.Equal(time, Game.controller.time.Text);
        Assert.True(Moved(places, Places()) < 0.01f);

        TestHost.Do("key Return");
        Assert.False(Game.isPause);
        TestHost.Do("wait 2");
        Assert.NotEqual(time, Game.controller.time.Text);
    }
}
