/*
 * Gives player command classes one base that holds the owning player and its PassingCommands.
 * Every shortcut property resolves through the owner and its team on each read, so the values
 * follow the team's current ball, zones, managers and game state. The owner's DefineTeam and
 * Initialize must have run before any shortcut is read.
 */
using System.Collections.Generic;
using UnityEngine;

public class BasePlayerCommands
{
    private BasePlayer _own;
    private PassingCommands _passingCmd;

    public BasePlayerCommands(BasePlayer player)
    {
        _own = player;
        // Each command object creates its own passing commands for the same player.
        _passingCmd = new PassingCommands(player);
    }

    public BasePlayer own
    {
        get { return _own; }
    }

    public PlayerData data
    {
        get { return _own.data; }
    }

    public PlayerTactics tactic
    {
        get { return _own.tactic; }
    }

    public PlayerPositionData pd
    {
        get { return _own.pd; }
    }

    public BallControl bc
    {
        get { return _own.ballControl; }
    }

    public GameSystem system
    {
        get { return _own.team.system; }
    }

    public BaseTeam team
    {
        get { return _own.team; }
    }

    public BaseTeam rivalTeam
    {
        get { return team.rivalTeam; }
    }

    public BaseBall ball
    {
        get { return team.ball; }
    }

    public List<BasePlayer> friends
    {
        get { return team.friends; }
    }

    public List<BasePlayer> rivals
    {
        get { return team.rivals; }
    }

    public PositionManager pm
    {
        get { return team.pm; }
    }

    public DutyManager dm
    {
        get { return team.dm; }
    }

    public TeamVectors vector
    {
        get { return team.vector; }
    }

    public TeamZones zone
    {
        get { return team.zone; }
    }

    public TeamZones rivalZone
    {
        get { return team.rivalTeam.zone; }
    }

    public PlayerPositionData attackPd
    {
        get { return team.pm.attackPD; }
    }

    public BallShotInfo shotInf
    {
        get { return team.ball.shotInf; }
    }

    public GameState gameState
    {
        get { return system.state; }
    }

    public EventInfo lastEvent
    {
        get { return system.lastEvent; }
    }

    public PassingCommands passingCmd
    {
        get { return _passingCmd; }
    }
}
