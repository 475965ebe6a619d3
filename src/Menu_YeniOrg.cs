/*
 * Lists organisations in a grid for the chosen tab. A row click stores the organisation and its
 * teams, sorted by name, in public fields and clears any picked team. It then opens the team
 * picker for tab 0 or the cup start menu for any other tab. Back returns to the main menu on the
 * same tab.
 */
using System.Collections.Generic;
using Bitverse.Unity.Gui;

public class Menu_YeniOrg : BaseGUIMenu
{
    public static Menu_YeniOrg current;
    public GridController grid;

    /// <summary>
    /// Filled by a row click for the menu opened next.
    /// </summary>
    public DataOrg mOrg;
    public List<DataTeam> mTeams;
    public DataTeam mTeam;

    /// <summary>
    /// Remembers the tab so that a row click and back both route by it.
    /// </summary>
    int _menuId;

    protected override void OnAwake()
    {
        current = this;
        Close();
    }

    protected override void OnStart()
    {
        grid.RowMouseClick = Row_MouseClick;
    }

    protected override void OnShow()
    {
        NavBar.Show(this, NavButton.back, "back", "next");
        NavBar.SetTitle("Select Organization");
    }

    // tab 0: the club leagues, tab 1: the cups
    public override bool OnMenuClick(int id)
    {
        _menuId = id;
        DataTable table = new DataTable();
        foreach (DataOrg org in DataManager.CreateOrgs())
        {
            // Tab 0 takes club organisations with num 1; any other id takes national-team
            // organisations.
            if (id == 0 ? org.takim_tur == TeamType.club && org.num == 1 : org.takim_tur == TeamType.national)
            {
                var row = table.NewRow();
                row["org"] = org;
                row["logo"] = org.logo;
                row["ad"] = org.ad;
            }
        }
        grid.BindTable(table);
        return true;
    }

    void Row_MouseClick(object sender, MouseEventArgs e)
    {
        mOrg = (sender as GridRow).items["org"] as DataOrg;
        mTeams = DataManager.CreateTeams(mOrg);
        mTeams.Sort((x, y) => x.ad.CompareTo(y.ad));
        // Cleared so that no team picked on an earlier visit stays selected.
        mTeam = null;
        Menu.Show(_menuId == 0 ? (BaseGUIMenu)Menu_TakimSec.current : Menu_KupaBaslat.current);
    }

    public override void OnBackClick()
    {
        Menu.Show(Menu_Ana.current, _menuId);
    }
}
