using System.Collections.Generic;
using UnityEngine;

// The user's formation and line-up, saved per team as "tactics_<teamId>"
[System.Serializable]
public class Tactics
{
    [System.NonSerialized]
    public static Tactics current;

    public int team_id;
    public Formation activeFormation = Formation.x_4_4_2;
    public List<int> players = new List<int>(); // line-up: player ids by formation slot

    // slot centres on the tactics board (data/taktik.json circles): keeper, defence, midfield, attack
    static Vector2[][] _formations =
    {
        new[] { V(155, 385), V(65, 335), V(125, 335), V(185, 335), V(245, 335), V(65, 250), V(125, 250), V(155, 290), V(185, 250), V(245, 250), V(155, 175) }, // 4-5-1
        new[] { V(155, 385), V(65, 335), V(125, 335), V(185, 335), V(245, 335), V(65, 250), V(125, 250), V(185, 250), V(245, 250), V(125, 175), V(185, 175) }, // 4-4-2
        new[] { V(155, 385), V(65, 335), V(125, 335), V(185, 335), V(245, 335), V(125, 250), V(155, 290), V(185, 250), V(65, 185), V(155, 175), V(245, 185) }, // 4-3-3
        new[] { V(155, 385), V(125, 335), V(155, 335), V(185, 335), V(65, 250), V(125, 250), V(155, 290), V(185, 250), V(245, 250), V(125, 175), V(185, 175) }, // 3-5-2
        new[] { V(155, 385), V(125, 335), V(155, 335), V(185, 335), V(65, 250), V(125, 250), V(185, 250), V(245, 250), V(65, 185), V(155, 175), V(245, 185) }, // 3-4-3
    };

    static Vector2 V(float x, float y)
    {
        return new Vector2(x, y);
    }

    static TacticalPoint[] Points(Formation formation)
    {
        Vector2[] slots = _formations[(int)formation];
        TacticalPoint[] points = new TacticalPoint[slots.Length];
        for (int i = 0; i < slots.Length; i++)
            points[i] = TacticsEditor.GetNearPoint(slots[i]);
        return points;
    }

    // fills the empty slots from the free players: same position first, then same line, then anyone; the best first
    static void Fit(Player[] ace, TacticalPoint[] points, List<Player> free)
    {
        foreach (Player p in ace) free.Remove(p);
        for (int pass = 0; pass < 3; pass++)
        {
            for (int i = 0; i < ace.Length; i++)
            {
                if (ace[i] != null) continue;
                foreach (Player p in free)
                {
                    bool fits = pass == 2 || (pass == 0 ? p.data.per.playPos[0] == points[i].position : p.data.per.mainPos == points[i].mainPosition);
                    if (fits && (ace[i] == null || p.data.per.quality > ace[i].data.per.quality))
                        ace[i] = p;
                }
                free.Remove(ace[i]);
            }
        }
    }

    // puts the line-up (ids by slot: kept in their slots, or refitted to a new formation) on the formation's
    // points, filling what is missing from the squad; the others become substitutes. Returns the line-up by slot.
    public static List<Player> Place(List<Player> squad, List<int> lineUp, bool keepSlots, Formation formation, bool moveEffect)
    {
        TacticalPoint[] points = Points(formation);
        Player[] ace = new Player[points.Length];
        List<Player> eleven = lineUp == null ? new List<Player>() : squad.FindAll(p => lineUp.Contains(p.id));
        for (int i = 0; keepSlots && i < lineUp.Count && i < ace.Length; i++)
            ace[i] = eleven.Find(x => x.id == lineUp[i]);
        Fit(ace, points, eleven);
        Fit(ace, points, new List<Player>(squad));
        foreach (Player p in squad)
            p.point = null;
        for (int i = 0; i < ace.Length; i++)
            if (ace[i] != null) ace[i].point = points[i];
        foreach (Player p in squad)
            if (p.tacticsHandler != null) p.tacticsHandler.FocusPoint(p.point, moveEffect);
        return new List<Player>(ace);
    }

    // the players on the current formation's points, by slot
    public static List<Player> GetLineUp(List<Player> squad)
    {
        List<Player> list = new List<Player>();
        foreach (TacticalPoint point in Points(current.activeFormation))
        {
            Player p = squad.Find(x => x.GetTacticalPoint() == point);
            if (p != null) list.Add(p);
        }
        return list;
    }

    static List<int> Ids(List<Player> list)
    {
        return list.ConvertAll(x => x == null ? 0 : x.id);
    }

    public static void SelectFormation(Formation formation, bool moveEffect)
    {
        bool keepSlots = formation == current.activeFormation;
        current.activeFormation = formation;
        current.players = Ids(Place(User.players, current.players, keepSlots, formation, moveEffect));
    }

    public static void Load(int teamId)
    {
        current = DataFile.LoadClass<Tactics>("tactics_" + teamId);
        if (current == null)
        {
            current = new Tactics();
            current.team_id = teamId;
        }
        SelectFormation(current.activeFormation, false);
    }

    public static void Save()
    {
        current.players = Ids(GetLineUp(User.players));
        DataFile.SaveClass("tactics_" + current.team_id, current);
    }
}
