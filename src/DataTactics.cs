/*
 * Holds one team's tactic: eight integer settings, six on/off switches, and eleven player ids
 * paired with eleven tactical position ids. The JSON constructor fills these from flat keys, and
 * SetupPoints then turns the position ids into TacticalPoint objects taken from
 * TacticsEditor.points, so it has to run after the ids are loaded and after that table exists.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;

[System.Serializable]
public class DataTactics
{
    public int id;
    public int team_id;

    //Taktik Bilgileri
    public int mentality;
    public int defenceLine;
    public int converge;
    public int passDirection;
    public int passDistance;
    public int tempo;
    public int press;
    public int freekickDistance;

    public bool useCounterAttack;
    public bool useForwardPassing;
    public bool useLongTanc;
    public bool useShortCorner;
    public bool useLongGoalShot;
    public bool useOffsideTactic;

    /// <summary>
    /// Neither constructor sets these two, so they stay null until other code assigns them.
    /// </summary>
    public Player  penaltyUser;
    public Player  freekickUser;

    public List<int> pointIdList;
    public List<int> playerIdList; 
       
    public List<TacticalPoint> points;

	public DataTactics()
    {
        playerIdList = new List<int>();
        pointIdList  = new List<int>();
        points       = new List<TacticalPoint>();
    }

    /// <summary>
    /// Keys are read by exact name. Lineup slot i comes from "player"+i and "pos"+i, so "player0"
    /// and "pos0" both land at index 0 of their lists.
    /// </summary>
    public DataTactics(JSONNode data)
    {
        this.id                  = data["id"].AsInt;
        this.team_id             = data["team_id"].AsInt;

        this.converge            = data["converge"].AsInt;
        this.defenceLine         = data["defenceLine"].AsInt;
        this.freekickDistance    = data["freekickDistance"].AsInt;
        this.mentality           = data["mentality"].AsInt; 
        this.passDirection       = data["passDirection"].AsInt;
        this.passDistance        = data["passDistance"].AsInt; 
        this.press               = data["press"].AsInt; 
        this.tempo               = data["tempo"].AsInt;

        this.useCounterAttack    = data["useCounterAttack"].AsBool;
        this.useForwardPassing   = data["useForwardPassing"].AsBool;
        this.useLongGoalShot     = data["useLongGoalShot"].AsBool;
        this.useLongTanc         = data["useLongTanc"].AsBool;
        this.useShortCorner      = data["useShortCorner"].AsBool;

        this.useOffsideTactic    = data["useOffsideTactic"].AsBool;

        playerIdList = new List<int>();
        pointIdList  = new List<int>();

        for (int i = 0; i < 11; i++)
        {
            this.playerIdList.Add( data["player"+i].AsInt );
            this.pointIdList.Add( data["pos"+i].AsInt );
        }        
    }

    /// <summary>
    /// Builds a fresh list on each call, so a second call replaces entries rather than duplicating
    /// them. Each id must be a valid index into TacticsEditor.points. The JSON constructor never
    /// assigns points, so points stays null until this runs.
    /// </summary>
    public void SetupPoints()
    {
        points = new List<TacticalPoint>();
        foreach (int pointId in pointIdList)
        {
            points.Add(TacticsEditor.points[ pointId ]);
        }
    }    
}
