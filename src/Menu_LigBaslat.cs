/*
 * League start screen: it shows the week count for a half season and a full season, based on the
 * organisation's team count. Either button sets _period to 1 or 2 and runs DoStart after a loading
 * screen. DoStart first narrows the team list for the "MXL" organisation, then clears that
 * organisation's stored file, sets up the user's team and tactics, and creates the league group
 * with the chosen period. It then saves, resets the related menus' first-show state and opens the
 * league hub.
 */
using System.Collections.Generic;
using Bitverse.Unity.Gui;

public class Menu_LigBaslat : BaseGUIMenu
{
    public static Menu_LigBaslat current;
    public BitControl btn_hs;
    public BitControl btn_fs;

    int _period;

    protected override void OnAwake()
    {
        current = this;
        Close();
    }

    protected override void OnStart()
    {
        btn_hs.MouseClick += Btn_HS_Click;
        btn_fs.MouseClick += Btn_FS_Click;
    }

    protected override void OnShow()
    {
        NavBar.Show(this, NavButton.back, "back", "next");
        NavBar.SetTitle(Menu_YeniOrg.current.mOrg.ad, Menu_YeniOrg.current.mOrg.flag);

        // Each team plays every other team home and away: 18 teams give 34 weeks, and the
        // half-season button shows 17.
        var week = Menu_YeniOrg.current.mOrg.takim_say * 2 - 2;
        btn_fs.FindControl("week").Text = "Week Count : " + week;
        btn_hs.FindControl("week").Text = "Week Count : " + (week / 2);
    }

    //----------------------------------------------------------//
    void Btn_HS_Click(object sender, MouseEventArgs e)
    {
        // 1 means the half season; it is passed to CreateGroup as the period.
        _period = 1;
        Loading.Show("Loading...", 2.0f, DoStart, true);
    }

    void Btn_FS_Click(object sender, MouseEventArgs e)
    {
        _period = 2;
        Loading.Show("Loading...", 2.0f, DoStart, true);
    }

    public override void OnBackClick()
    {
        Menu.Show(Menu_TakimSec.current, 0);
    }

    void DoStart()
    {
        // For this organisation only, the group is cut down to teamCount teams before the league
        // is created.
        if (Menu_YeniOrg.current.mOrg.kod == "MXL")
            SelectMixedTeams(Menu_YeniOrg.current.mOrg.takim_say);

        DataFile.DeleteFile("game_" + Menu_YeniOrg.current.mOrg.id + "_2");
        Game.gameCount = 0;

        User.SetupTeam(Menu_YeniOrg.current.mTeam);
        TacticsEditor.LoadPlayerHandlers(User.players);
        Tactics.Load(Menu_YeniOrg.current.mTeam.id);

        // The league is set up after the user's team, so the group is built from the final mTeams
        // list.
        League.SetValues(Phase.none, 0, false, false);
        League.Initialize(null, Menu_YeniOrg.current.mOrg);
        League.CreateGroup(Phase.none, Menu_YeniOrg.current.mTeams, _period);
        GameData.Save();

        Menu_Taktik.current.ResetFirstShow();
        Menu_Ana.current.ResetFirstShow();
        Menu_Oyuncular.current.ResetFirstShow();
        // Resetting first-show state makes Menu_Lig refresh its group stats when it next opens.
        Menu_Lig.current.ResetFirstShow();

        Menu.Show(Menu_Lig.current, 0);
    }

    void SelectMixedTeams(int teamCount)
    {
        var teams = new List<DataTeam>();
        teams.Add(Menu_YeniOrg.current.mTeam);
        // The user's team is taken out of the pool first so the random draws cannot pick it again.
        Menu_YeniOrg.current.mTeams.Remove(Menu_YeniOrg.current.mTeam);

        for (int i = 0; i < teamCount - 1; i++)
        {
            // Each drawn team is removed from the pool, so no team is drawn twice; this fills
            // teamCount - 1 places next to the user's team.
            var team = Geom.SelectRandomObject(Menu_YeniOrg.current.mTeams.ToArray()) as DataTeam;
            teams.Add(team);
            Menu_YeniOrg.current.mTeams.Remove(team);
        }

        // bu setile grup takimlari sadece bizim onceden belirlediklerimiz olacak
        Menu_YeniOrg.current.mTeams = teams;
    }
}
