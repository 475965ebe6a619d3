/*
 * StartTournament stores its arguments and shows this menu, and OnShow fills in the cup's and the
 * team's logos and names. Next runs DoStart behind a loading screen. DoStart sets up the group
 * phase, draws the groups from a sorted list of teams and sets up the user's team and tactics. It
 * then saves, resets the first-show state of the related menus and opens Menu_Turnuva.
 */
using System.Collections.Generic;
using Bitverse.Unity.Gui;

// A cup reached from a league (CL/EL) or from won play-offs (the group stage): shown, then started
public class Menu_TurnuvaBaslat : BaseGUIMenu
{
    public static Menu_TurnuvaBaslat current;

    int _score;
    DataOrg _parentOrg;
    DataOrg _org;
    DataTeam _team;
    /// <summary>
    /// Ids of teams kept out of the draw besides the user's; null leaves none out.
    /// </summary>
    List<int> _ids;

    protected override void OnAwake()
    {
        current = this;
        Close();
    }

    public void StartTournament(int score, DataOrg parentOrg, DataOrg org, int teamId, List<int> ids)
    {
        _score = score;
        _parentOrg = parentOrg;
        _org = org;
        _team = DataManager.CreateTeam(teamId);
        _ids = ids;
        Menu.Show(this);
    }

    protected override void OnShow()
    {
        NavBar.Show(this, NavButton.backNext, "back", "start");
        NavBar.SetTitle(_org.ad, _org.flag);
        GetControl("org_logo").Image = _org.logo;
        GetControl("org_ad").Text = _org.ad.ToUpper();
        GetControl("takim_logo").Image = _team.logo;
        GetControl("takim_ad").Text = _team.ad.ToUpper();
    }

    public override void OnBackClick()
    {
        Menu.Show(Menu.lastMenu);
    }

    public override void OnNextClick()
    {
        Loading.Show("Loading...", 2.0f, DoStart, true);
    }

    void DoStart()
    {
        League.SetValues(Phase.groups, _score, false, false);
        League.Initialize(_parentOrg, _org);

        // groups of four, one team from each pot; the user's team in its pot (the last when it has none),
        // teams without a pot fill the places of the play-off losers
        _team.DefineOrg(_org.num);
        if (_team.torba == 0) _team.torba = 4;
        // The user's team is left out here because it is inserted separately below.
        List<DataTeam> teams = DataManager.CreateTeams(_org).FindAll(x => x.id != _team.id && (_ids == null || !_ids.Contains(x.id)));
        // Sorts by pot ascending, with potless teams (Pot gives 5) after pot 4, and by higher guc
        // first within a pot.
        teams.Sort((x, y) => Pot(x) != Pot(y) ? Pot(x) - Pot(y) : y.guc - x.guc);
        // Keeps at most takim_say - 1 teams so that, with the user's team, the total is takim_say.
        // For takim_say 32 the first 31 in sorted order stay and the tail is dropped.
        if (teams.Count > _org.takim_say - 1) teams.RemoveRange(_org.takim_say - 1, teams.Count - _org.takim_say + 1);
        // The user's team goes after the last team of its own pot, before the first higher pot, or
        // at the end when there is none.
        int at = teams.FindIndex(x => Pot(x) > _team.torba);
        teams.Insert(at < 0 ? teams.Count : at, _team);

        // Example: 32 teams make 8 groups. Slice p then covers sorted positions p*8 to p*8+7,
        // whatever torba those teams have. Teams past 4 * groupCount are never drawn.
        int groupCount = teams.Count / 4;
        List<DataTeam>[] groups = new List<DataTeam>[groupCount];
        for (int g = 0; g < groupCount; g++) groups[g] = new List<DataTeam>();
        for (int pot = 0; pot < 4; pot++)
        {
            // GetRange returns a new list, so Remove below leaves teams untouched.
            List<DataTeam> potTeams = teams.GetRange(pot * groupCount, groupCount);
            foreach (List<DataTeam> group in groups)
            {
                // Each group takes one random team from the slice, which is then removed, so no
                // team is drawn twice and every group gets one team per slice.
                DataTeam team = Geom.SelectRandomObject(potTeams) as DataTeam;
                potTeams.Remove(team);
                group.Add(team);
            }
        }
        foreach (List<DataTeam> group in groups)
            League.CreateGroup(Phase.groups, group, League.IsOrg("CL") || League.IsOrg("EL") ? 2 : 1);

        Game.gameCount = 0;
        User.SetupTeam(_team);
        TacticsEditor.LoadPlayerHandlers(User.players);
        Tactics.Load(_team.id);
        // Saving comes after the draw and the team setup.
        GameData.Save();

        Menu_Taktik.current.ResetFirstShow();
        Menu_Ana.current.ResetFirstShow();
        Menu_Oyuncular.current.ResetFirstShow();
        Menu_Turnuva.current.ResetFirstShow();
        Menu_Gruplar.current.ResetFirstShow();

        Menu.Show(Menu_Turnuva.current, 0);
    }

    static int Pot(DataTeam team)
    {
        // Potless teams sort after pot 4.
        return team.torba == 0 ? 5 : team.torba;
    }
}
