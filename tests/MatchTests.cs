/*
 * The tests drive the match engine by hand. Each one starts through TestHost, stops normal play by
 * taking the ball from every player, places players or the ball, and then advances the engine with
 * Runtime.Step by GameHost.Frame or with GameHost.Run. The checks read the static Game,
 * Game.system and GameController state: the game state, the side and point of the last event,
 * scores, the clock and player targets. Each test calls TestHost.Start first, directly or through
 * StartMatch, so state set by an earlier test does not carry over. On the pitch, x runs between
 * the goals, which lie near x = ±55, and y runs across the pitch, which stays within about ±33.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// the match engine's rules, on a quick match started through the host
public class MatchTests
{
    /// <summary>
    /// The length is written after QuickMatch and before KickOff, so the match that then starts
    /// uses it: with a length of 1 the half-time test sees a first half of 30 s of play.
    /// </summary>
    static void StartMatch(int minutes = 3)
    {
        TestHost.Start();
        TestHost.QuickMatch();
        Settings.current.gameTime = minutes;
        TestHost.KickOff();
    }

    // the ball, touched last by `last`, is at (x, h, y) moving on; one frame is played
    static void BallAt(float x, float y, float h, BasePlayer last)
    {
        // An earlier BallAt may have left the game in Out or Goal; play is resumed first so that
        // this frame can report a new event.
        Game.system.GameContinue();
        // With no owner, the ball moves only under its rigidbody, and the velocity set below takes
        // effect.
        foreach (BasePlayer p in Game.system.players) p.DropBall(Vector2.zero);
        BaseBall b = Game.ball;
        b.mRigidbody.isKinematic = false;
        // Height goes in the Vector3's y, and the pitch's y goes in z.
        b.position = new Vector3(x, h, y);
        // The velocity points away from the centre: for x = 55.5 and y = 2 it is (3, 0, 1), which
        // carries the ball further past the goal line.
        b.mRigidbody.velocity = new Vector3(Mathf.Sign(x) * 3f, 0f, Mathf.Sign(y) * 1f);
        // The side that touched the ball last decides which restart follows and who takes it.
        b.shotInf.lastTouch = last;
        Runtime.Step(GameHost.Frame);
    }

    static BasePlayer Outfield(BaseTeam t)
    {
        // This gives the first player in list order who is not the goalkeeper.
        return t.friends.Find(p => !p.isGkPlayer);
    }

    [Fact]
    public void GoalOnlyBetweenThePostsAndUnderTheBar()
    {
        StartMatch();
        BaseTeam home = Game.homeTeam, away = Game.awayTeam;
        // In the first period the away side defends the goal at positive x, so balls at x = 55.5
        // test the goal the home side attacks.
        Assert.True(away.zone.goalCentre.x > 0);

        // At y = 5 the ball is wide of the posts, and at a height of 3 it is over the bar; both
        // give Out, and the score stays 0.
        BallAt(55.5f, 5f, 0.3f, Outfield(home));
        Assert.Equal(GameState.Out, Game.system.state);
        BallAt(55.5f, 2f, 3f, Outfield(home));
        Assert.Equal(GameState.Out, Game.system.state);
        Assert.Equal(0, home.stats.score);

        BallAt(55.5f, 2f, 0.5f, Outfield(home));
        Assert.Equal(GameState.Goal, Game.system.state);
        Assert.Equal(1, home.stats.score);
        // After the goal, the event names the side that conceded it.
        Assert.Equal(away, Game.system.lastEvent.userTeam);
        ViewerController viewer = GameController.current.viewer;
        // The goal sound is found among the viewer's audio sources by its clip.
        Assert.Contains(viewer.GetComponents<AudioSource>(), a => a.isPlaying && a.clip == viewer.homeGoalSound);
    }

    // a kick key held while the side loses the ball: the charge ends, no kick goes off when the ball comes back
    static void ChargeEnds(BasePlayer mine, BasePlayer rival, System.Action<bool> passKey)
    {
        // The two players start 50 apart, so the rival cannot reach the ball by running.
        mine.Place(new Vector2(0f, -25f));
        rival.Place(new Vector2(0f, 25f));
        // taken by a rival, or loose
        foreach (bool taken in new[] { true, false })
        {
            mine.TakeBall(false);
            passKey(true);
            // With the pass key held for 0.1 s, the shot bar appears, which shows that a kick is
            // charging.
            GameHost.Run(0.1f);
            Assert.True(ShotBar.current.GetNetworkData().visible);
            // The player is kept from touching the ball for half a second, so the dropped ball
            // cannot return to him in the next frames.
            mine.noTouchUntil = Time.time + 0.5f;
            mine.DropBall(new Vector2(0f, 25f));
            if (taken) rival.TakeBall(false);
            // One frame with the ball gone must already hide the bar.
            Runtime.Step(GameHost.Frame);
            Assert.False(ShotBar.current.GetNetworkData().visible);
            passKey(false);
            // The key is released while the ball is away, so the release is seen before the ball
            // comes back.
            Runtime.Step(GameHost.Frame);
            if (taken) rival.DropBall(Vector2.zero);
            mine.TakeBall(false);
            // For 15 frames after the player regains the ball, the earlier charge must not fire a
            // kick.
            for (int i = 0; i < 15; i++)
            {
                Runtime.Step(GameHost.Frame);
                Assert.False(mine.isBallShooting);
            }
        }
    }

    [Fact]
    public void ChargeEndsWhenTheBallIsLost()
    {
        StartMatch();
        BasePlayer mine = Outfield(Game.myTeam), rival = Outfield(Game.myTeam.rivalTeam);
        Game.system.GameContinue();
        foreach (BasePlayer p in Game.system.players) p.DropBall(Vector2.zero);
        // nobody else to win the ball back
        Game.myTeam.friends.RemoveAll(x => x != mine);
        Game.myTeam.rivalTeam.friends.RemoveAll(x => x != rival);
        // S is the pass key, as InMatchTests shows.
        ChargeEnds(mine, rival, down => Input.SetKey(KeyCode.S, down));
        // the other side as a network client plays it: the server hands its input on each frame
        Game.mode = GameMode.multiPlayer;
        Game.network = NetworkMode.server;
        // The private instance field inputPackage is reached by reflection; writing it stands for
        // the client input that the server received for that frame.
        System.Reflection.FieldInfo input = typeof(GameController).GetField("inputPackage", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
        // The roles are swapped: the rival's side now charges the kick through the package, and
        // the user's player is the one that takes the ball.
        ChargeEnds(rival, mine, down => input.SetValue(GameController.current, new InputPackage { activeKey = down ? JKey.pass : JKey.none }));
    }

    [Fact]
    public void ThrowInGoalKickOrCornerByLastTouch()
    {
        StartMatch();
        BaseTeam home = Game.homeTeam, away = Game.awayTeam;

        // At y = 33.5 the ball is over the touchline. The throw-in goes to the side that did not
        // touch it last, at the same x with y brought in to 32.2.
        BallAt(10f, 33.5f, 0.2f, Outfield(home));
        Assert.Equal(GameState.Tanc, Game.system.state);
        Assert.Equal(away, Game.system.lastEvent.userTeam);
        Assert.Equal(new Vector2(10f, 32.2f), Game.system.lastEvent.usePoint);

        // A home attacker sent the ball over the far goal line, so Out is given to the away side.
        BallAt(55.5f, 10f, 0.2f, Outfield(home));
        Assert.Equal(GameState.Out, Game.system.state);
        Assert.Equal(away, Game.system.lastEvent.userTeam);

        // The away side touched the ball last before it crossed its own goal line, so home gets a
        // corner on the y > 0 side, where the ball went out.
        BallAt(55.5f, 10f, 0.2f, Outfield(away));
        Assert.Equal(GameState.Corner, Game.system.state);
        Assert.Equal(home, Game.system.lastEvent.userTeam);
        Assert.Equal(new Vector2(54.4f, 31.8f), Game.system.lastEvent.usePoint);

        // the user's side: its taker waits for the user's key, a tap as the host types it takes it, play goes on
        Assert.Equal(Game.myTeam, home);
        BasePlayer taker = Game.ball.owner;
        // The loop waits up to 500 frames for the taker to be ready for the key.
        for (int i = 0; i < 500 && !taker.cmd.waitingUserKey; i++) Runtime.Step(GameHost.Frame);
        Assert.True(taker.cmd.waitingUserKey);

        // "key S" goes through the host's command parser, as a user's tap would.
        TestHost.Do("key S");
        GameHost.Run(0.5f);
        Assert.Equal(GameState.Continue, Game.system.state);
        Assert.Equal(taker, Game.ball.shotInf.shotOwner);
    }

    [Fact]
    public void HalfAndFullTimeByTheClock()
    {
        StartMatch(1);
        GameSystem s = Game.system;
        // a 1 minute match: the first half is 30 s of play
        float played = 0f;
        // The 6000-frame cap ends the loop if half time never comes; only frames played in
        // Continue are counted.
        for (int i = 0; i < 6000 && s.state != GameState.HalfTime; i++)
        {
            if (s.state == GameState.Continue) played += GameHost.Frame;
            Runtime.Step(GameHost.Frame);
        }
        Assert.Equal(GameState.HalfTime, s.state);
        Assert.InRange(played, 29.5f, 30.5f);
        // The clock is scaled to 90 minutes: 30 s of play shows 45:00, which is 1.5 game minutes
        // per real second in a 1-minute match.
        Assert.Equal("45:00", s.GetTime());
        Assert.Equal(45, s.minute);

        // the second half waits for the half-time screen's button
        GameHost.Run(20f);
        Assert.Equal(GameState.HalfTime, s.state);
        TestHost.Do("click btn_devam");
        Assert.Equal(2, s.period);
        // The sides have changed ends: the home side now defends positive x.
        Assert.True(Game.homeTeam.zone.goalCentre.x > 0);
        for (int i = 0; i < 6000 && s.state != GameState.FullTime; i++) Runtime.Step(GameHost.Frame);
        Assert.Equal(GameState.FullTime, s.state);
        Assert.Equal("90:00", s.GetTime());
    }

    // a cup tie level on aggregate: extra time, then the golden goal ends it
    [Fact]
    public void LevelKnockoutTieGoesToGoldenGoal()
    {
        TestHost.Start();
        TestHost.NewCup("Copa America 2016", "Argentina");
        // Only the first leg is saved here; the second leg is played below.
        TestHost.SaveTie(Phase.playoff1, new[] { 0 }, new[] { 1 });
        TestHost.Click("CUPS");
        TestHost.Click("Play-offs", "/org1");
        TestHost.Do("wait 3");
        // the second leg won 1-0 (debug key X): 1-1 on aggregate
        TestHost.Do("click NavBar/btn_next");
        TestHost.KickOff();
        TestHost.Do("key X");
        TestHost.WaitFor("btn_devam: EXTRA TIME");
        TestHost.Do("click btn_devam");
        // Period 3 is extra time.
        Assert.Equal(3, Game.system.period);

        // the user's side scores: the golden goal ends the match 2-0, the tie won
        TestHost.KickOff();
        // The sign of the rival goal's x picks the end the user's side attacks in this period; the
        // point matches the goal in GoalOnlyBetweenThePostsAndUnderTheBar.
        BallAt(Mathf.Sign(Game.myTeam.rivalZone.goalCentre.x) * 55.5f, 2f, 0.5f, Outfield(Game.myTeam));
        Assert.Equal(GameState.Goal, Game.system.state);
        TestHost.WaitFor("btn_devam: CONTINUE");
        // The goal ends the match at once, without waiting for the clock.
        Assert.Equal(GameState.FullTime, Game.system.state);
        Assert.Contains("NEXT MATCH", TestHost.Do("click btn_devam"));
        // The user's side may be listed as t1 or t2, so each score is read by side.
        bool home = Game.match.t1_id == User.team.id;
        Assert.Equal(2, home ? Game.match.skor1 : Game.match.skor2);
        Assert.Equal(0, home ? Game.match.skor2 : Game.match.skor1);
    }

    [Fact]
    public void TargetPlaceMovesWithBallAndDirection()
    {
        StartMatch();
        BaseTeam home = Game.homeTeam;
        BasePlayer p = home.friends.Find(x => x.isMainPos(MainPos.M));
        // The second argument is false in all four calls, so only the ball point differs between
        // them.
        home.pm.ComputeTargets(new Vector2(-20f, 0f), false);
        Vector2 back = p.pd.target;
        home.pm.ComputeTargets(new Vector2(20f, 0f), false);
        Vector2 up = p.pd.target;
        // Moving the ball from x = -20 to x = 20 has to pull the midfielder's target more than 10
        // further along x.
        Assert.True(up.x > back.x + 10f);

        home.pm.ComputeTargets(Vector2.zero, false);
        Vector2 left = p.pd.target;
        home.SetDirection(GD.right);
        home.pm.ComputeTargets(Vector2.zero, false);
        // After the direction is set to right, the same ball point gives the target mirrored
        // through the centre: (a, b) becomes (-a, -b).
        Assert.Equal(-left, p.pd.target);
    }

    [Fact]
    public void SideWithoutBallSendsPresserToOwner()
    {
        StartMatch();
        BaseTeam home = Game.homeTeam, away = Game.awayTeam;
        BasePlayer owner = Outfield(home);
        Game.system.GameContinue();
        foreach (BasePlayer p in Game.system.players) p.DropBall(Vector2.zero);
        owner.TakeBall(false);

        // One pass of the away side's loop must choose a presser.
        away.dm.Loop();
        BasePlayer presser = away.dm.press.activePlayer;
        Assert.NotNull(presser);
        Assert.False(presser.isGkPlayer);
        Assert.Equal(Dutys.makePress, presser.tactic.duty);
        // The presser is the first outfield player in the order ArrangePlayers gives for the
        // owner's position.
        Assert.Equal(away.ArrangePlayers(owner.position2d, null).Find(x => !x.isGkPlayer), presser);
        // One command step of 0.06 s sets the presser's target to within 1 of the owner.
        presser.cmd.Loop(0.06f);
        Assert.True(Vector2.Distance(presser.target, owner.position2d) < 1f);
    }

    [Fact]
    public void ZoneInAreaInsideAndOutside()
    {
        StartMatch();
        RealTimeZone pen = Trans.GetChild(GameLoader.current.gameAreas, "penalty area").GetComponent<RealTimeZone>();
        // (-50, 0) lies inside; (-30, 0) is too far from the goal line and (-50, 25) is too wide,
        // so both lie outside.
        Assert.True(pen.InArea(new Vector2(-50f, 0f)));
        Assert.False(pen.InArea(new Vector2(-30f, 0f)));
        Assert.False(pen.InArea(new Vector2(-50f, 25f)));
        // seen from the side whose goal is at x=+55
        Assert.True(Game.awayTeam.zone.penaltyArea.InArea(new Vector2(50f, 3f)));
        Assert.False(Game.awayTeam.zone.penaltyArea.InArea(new Vector2(-50f, 3f)));
        // The play area holds (54, 32) near the corner but not (56, 0), which is past the goal
        // line.
        Assert.True(Game.system.gameArea.InArea(new Vector2(54f, 32f)));
        Assert.False(Game.system.gameArea.InArea(new Vector2(56f, 0f)));
    }

    [Fact]
    public void PassReachesTheAimedTeamMate()
    {
        StartMatch();
        BaseTeam home = Game.homeTeam, away = Game.awayTeam;
        List<BasePlayer> mids = home.friends.FindAll(x => x.isMainPos(MainPos.M));
        BasePlayer passer = mids[0], receiver = mids[1];
        Game.system.GameContinue();
        foreach (BasePlayer p in Game.system.players) p.DropBall(Vector2.zero);
        // nobody else in the way
        home.friends.RemoveAll(x => x != passer && x != receiver);
        away.friends.Clear();
        passer.Place(new Vector2(0f, 0f));
        // The receiver stands about 19 away (18 along and 6 across), so the pass travels for
        // several frames.
        receiver.Place(new Vector2(18f, 6f));
        passer.TakeBall(false);
        passer.cmd.MakePass(receiver, receiver.position2d, ShotType.normalPass, false);

        bool reached = false;
        for (int i = 0; i < 200 && !reached; i++)
        {
            Runtime.Step(GameHost.Frame);
            // The pass counts as received only when the receiver owns the ball and is dribbling
            // it.
            reached = Game.ball.owner == receiver && receiver.isBallDribbling;
        }
        Assert.True(reached);
        // The passer stays recorded as the shot owner after the ball is taken.
        Assert.Equal(passer, Game.ball.shotInf.shotOwner);
    }

    [Fact]
    public void SpeedNeverPassesTheLimit()
    {
        StartMatch();
        Dictionary<BasePlayer, Vector2> last = new Dictionary<BasePlayer, Vector2>();
        for (int i = 0; i < 1500; i++)
        {
            Runtime.Step(GameHost.Frame);
            foreach (BasePlayer p in Game.system.players)
            {
                // A small tolerance allows for float rounding.
                Assert.True(p.speed <= p.pSpeed + 1e-4f);
                Vector2 was;
                // Frames outside Continue and frames with a physical animation are not checked,
                // since players may be moved further there.
                bool moving = Game.system.state == GameState.Continue && !p.IsPhysicalAnimPlaying();
                if (moving && last.TryGetValue(p, out was))
                    Assert.True(Vector2.Distance(was, p.position2d) <= p.pSpeed * GameHost.Frame + 1e-3f);
                if (moving) last[p] = p.position2d;
                else last.Remove(p);
            }
        }
    }
}
