/*
 * Drives the main menu screen. On start it restores tactics and decides which screen to open from
 * the shop flag and Game.mode, and on its first show it loads the saved games. Saved games come as
 * pairs of files per slot and are split into league and cup lists. Tabs 0 to 2 fill the grid with
 * those lists or with the last club and national match. Picking a saved slot loads that game,
 * clears the first-show state of the dependent menus and opens the league or tournament screen.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Bitverse.Unity.Gui;

public class Menu_Ana : BaseGUIMenu
{
    public static Menu_Ana current;
    public BitControl btn_new;
    public GridController grid;
    public BitGroup[] rowTemplates;
    /// <summary>
    /// Last tab id from OnMenuClick; Btn_NewClick uses it to decide what the "new" button opens.
    /// </summary>
    private int _menuId;
    private List<GameData[]> _leagueGames;
    private List<GameData[]> _cupGames;
    private GameData _selGame;

    /// <summary>
    /// Beyond registering itself and starting hidden, it forces landscape orientation.
    /// </summary>
    protected override void OnAwake()
    {
        current = this;
        Close();
        Screen.orientation = ScreenOrientation.LandscapeLeft;
    }

    protected override void OnStart()
    {
        AddClick(btn_new, Btn_NewClick);
        foreach (BitGroup bitGroup in rowTemplates)
        {
            bitGroup.Visible = false;
        }
        // Player handlers and the active formation are reloaded only when returning from a league
        // or tournament game.
        if (Game.mode == GameMode.league || Game.mode == GameMode.tournament)
        {
            TacticsEditor.LoadPlayerHandlers(User.players);
            Tactics.SelectFormation(Tactics.current.activeFormation, false);
        }
        // The shop flag wins over any mode. A friendly returns to the quick-match menu on tab 0
        // when team1 is a club and tab 1 otherwise.
        if (ShopData.current.showMenu)
        {
            Menu.Show(Menu_Shop.current, 0);
        }
        else if (Game.mode == GameMode.none)
        {
            Menu.Show(this, 0);
        }
        else if (Game.mode == GameMode.league)
        {
            Menu.Show(Menu_HaftaSonuc.current, 0);
        }
        else if (Game.mode == GameMode.tournament)
        {
            Menu.Show(Menu_Turnuva.current, 0);
        }
        else if (Game.mode == GameMode.friendly)
        {
            Menu.Show(Menu_HizliMac.current, (Game.match.team1.tur == TeamType.club) ? 0 : 1);
        }
        // Resetting the mode means a later start opens this menu unless a game sets the mode
        // again.
        Game.mode = GameMode.none;
    }

    protected override void OnShow()
    {
        NavBar.Hide();
        Menu.HideScore();
        // The saved games are read only once; StartGame calls ResetFirstShow, so they are read
        // again on the next show after a game is started.
        if (isFirstShow)
        {
            LoadGames();
            Loading.Hide();
        }
    }

    /// <summary>
    /// Always returns true, so MenuItem always accepts the tab change. Id 3 opens the shop instead
    /// of filling the grid, but is still stored in _menuId.
    /// </summary>
    public override bool OnMenuClick(int id)
    {
        if (id == 0)
        {
            ShowGames(_leagueGames);
            btn_new.FindControl("text").Text = "NEW LEAGUE";
        }
        else if (id == 1)
        {
            ShowGames(_cupGames);
            btn_new.FindControl("text").Text = "NEW CUP";
        }
        else if (id == 2)
        {
            ShowMatches();
            btn_new.FindControl("text").Text = "NEW MATCH";
        }
        else if (id == 3)
        {
            Menu.Show(Menu_Shop.current, 0);
        }
        _menuId = id;
        return true;
    }

    /// <summary>
    /// Ids 0 and 1 are passed on as the new-game menu's tab, and id 2 opens the quick-match menu;
    /// id 3 has no action.
    /// </summary>
    private void Btn_NewClick(object sender, MouseEventArgs e)
    {
        if (_menuId < 2)
        {
            Menu.Show(Menu_YeniOrg.current, _menuId);
        }
        else if (_menuId == 2)
        {
            Menu.Show(Menu_HizliMac.current, 0);
        }
    }

    /// <summary>
    /// Checks slots 1 through 24, skipping 4. Each slot pairs a main file with a "_2" file, and it
    /// is kept only when the main file exists with fileVersion 1. Club games with org num 1 go to
    /// the league list and national games to the cup list; any other kind is dropped, and the "_2"
    /// entry may be null.
    /// </summary>
    private void LoadGames()
    {
        FMGameData.Load();
        _leagueGames = new List<GameData[]>();
        _cupGames = new List<GameData[]>();
        for (int i = 1; i < 25; i++)
        {
            if (i == 4)
            {
                continue;
            }
            GameData[] array = new GameData[2];
            array[0] = GetGameData("game_" + i);
            array[1] = GetGameData("game_" + i + "_2");
            if (array[0] != null && array[0].fileVersion == 1)
            {
                if (array[0].org.takim_tur == TeamType.club && array[0].org.num == 1)
                {
                    _leagueGames.Add(array);
                }
                else if (array[0].org.takim_tur == TeamType.national)
                {
                    _cupGames.Add(array);
                }
            }
        }
        Debug.Log("Oyun verileri ilk kez alındı");
    }

    /// <summary>
    /// Allows 70 units per row plus one extra row; for example 3 rows give a height of 280.
    /// </summary>
    private void UpdateRowSize()
    {
        grid.control.Size = new Size(grid.control.Size.Width, (float)(70 * (grid.rows.Count + 1)));
    }

    /// <summary>
    /// Returns null when the file cannot be loaded; otherwise the org and team objects are rebuilt
    /// from their stored ids.
    /// </summary>
    private GameData GetGameData(string fileName)
    {
        GameData gameData = DataFile.LoadClass<GameData>(fileName);
        if (gameData == null)
        {
            return null;
        }
        gameData.org = DataManager.CreateOrg(gameData.org_id);
        gameData.team = DataManager.CreateTeam(gameData.team_id);
        return gameData;
    }

    /// <summary>
    /// Uses the first row template and NewRowAdded to fill each row from its game pair.
    /// </summary>
    private void ShowGames(List<GameData[]> games)
    {
        DataTable dataTable = new DataTable();
        foreach (GameData[] game in games)
        {
            Dictionary<string, object> dictionary = dataTable.NewRow();
            dictionary["game1"] = game[0];
            dictionary["game2"] = game[1];
        }
        grid.rowTemplate = rowTemplates[0];
        grid.NewRowAdded = NewRowAdded;
        grid.BindTable(dataTable);
        UpdateRowSize();
    }

    /// <summary>
    /// A match is listed only when its durum equals 1, and the club match is also skipped when
    /// either team's ulke is "de". These rows are complete dictionaries, so no NewRowAdded handler
    /// is set.
    /// </summary>
    private void ShowMatches()
    {
        DataTable dataTable = new DataTable();
        DataMatch club_match = FMGameData.current.club_match;
        DataMatch nat_match = FMGameData.current.nat_match;
        if (club_match.durum == 1)
        {
            club_match.team1 = DataManager.CreateTeam(club_match.t1_id);
            club_match.team2 = DataManager.CreateTeam(club_match.t2_id);
            if (club_match.team1.ulke != "de" && club_match.team2.ulke != "de")
            {
                dataTable.AddRow(CreateMatchRow(club_match, FMGameData.current.club_score, FMGameData.current.club_team_id, TeamType.club));
            }
        }
        if (nat_match.durum == 1)
        {
            dataTable.AddRow(CreateMatchRow(nat_match, FMGameData.current.nat_score, FMGameData.current.nat_team_id, TeamType.national));
        }
        grid.rowTemplate = rowTemplates[1];
        grid.NewRowAdded = null;
        grid.BindTable(dataTable);
        UpdateRowSize();
    }

    /// <summary>
    /// A " *" marks whichever side matches teamId; if it matches neither id, team2 is marked.
    /// </summary>
    private Dictionary<string, object> CreateMatchRow(DataMatch m, int score, int teamId, TeamType type)
    {
        Dictionary<string, object> dictionary = new Dictionary<string, object>();
        m.team1 = DataManager.CreateTeam(m.t1_id);
        m.team2 = DataManager.CreateTeam(m.t2_id);
        dictionary.Add("info", "LAST MATCH  " + ((type == TeamType.club) ? "(Club)" : "(Nat)"));
        dictionary.Add("puan", "XP " + score);
        dictionary.Add("skor", m.Score("-"));
        dictionary.Add("t1_ad", m.team1.ad.ToUpper());
        dictionary.Add("t1_logo", m.team1.logo);
        dictionary.Add("t2_ad", m.team2.ad.ToUpper());
        dictionary.Add("t2_logo", m.team2.logo);
        if (teamId == m.t1_id)
        {
            dictionary["t1_ad"] = dictionary["t1_ad"] + " *";
        }
        else
        {
            dictionary["t2_ad"] = dictionary["t2_ad"] + " *";
        }
        return dictionary;
    }

    /// <summary>
    /// game1 is non-null for every row because LoadGames keeps only pairs whose main file loaded,
    /// while game2 may be null.
    /// </summary>
    private void NewRowAdded(object sender, GridRow row)
    {
        GameData gameData = row.items["game1"] as GameData;
        GameData gameData2 = row.items["game2"] as GameData;
        row["t_logo"].Image = gameData.team.logo;
        row["t_ad"].Text = gameData.team.ad.ToUpper();
        LoadRowValues(row["org1"], gameData);
        LoadRowValues(row["org2"], gameData2);
    }

    /// <summary>
    /// A missing game leaves a dimmed slot with all its fields hidden. Otherwise the week is raised
    /// to at least 1 on the game object itself, and the phase becomes a label. For example, phase
    /// none with week 0 and weekCount 34 shows "Week   1 / 34". The game is stored in Data so
    /// Org_Click can recover it.
    /// </summary>
    private void LoadRowValues(BitControl c, GameData game)
    {
        if (game == null)
        {
            c.SetColor(Trans.MakeColorOne(60, 255));
            c.FindControl("o_logo").Visible = false;
            c.FindControl("o_ad").Visible = false;
            c.FindControl("o_asama").Visible = false;
            c.FindControl("o_puan").Visible = false;
        }
        else
        {
            string text = string.Empty;
            if (game.week < 1)
            {
                game.week = 1;
            }
            if (game.phase == Phase.none)
            {
                text = "Week   " + game.week + " / " + game.weekCount;
            }
            else if (game.phase == Phase.playoff1 || game.phase == Phase.playoff2)
            {
                text = "Play-offs";
            }
            else if (game.phase == Phase.groups)
            {
                text = "Groups";
            }
            else if (game.phase == Phase.roundOf16)
            {
                text = "Round of 16";
            }
            else if (game.phase == Phase.quarterFinals)
            {
                text = "Quarter Finals";
            }
            else if (game.phase == Phase.semiFinals)
            {
                text = "Semi Finals";
            }
            else if (game.phase == Phase.final)
            {
                text = "Final";
            }
            c.Data = game;
            c.FindControl("o_logo").Image = game.org.icon;
            c.FindControl("o_ad").Text = game.org.ad;
            c.FindControl("o_asama").Text = text;
            c.FindControl("o_puan").Text = "XP " + game.score;
            c.MouseClick += Org_Click;
        }
    }

    /// <summary>
    /// The selection is kept in a field so the delayed Loading callback starts the game that was
    /// clicked.
    /// </summary>
    private void Org_Click(object sender, MouseEventArgs e)
    {
        _selGame = ((sender as BitControl).Data as GameData);
        Loading.Show("Loading...", 0.25f, delegate
        {
            StartGame(_selGame);
        });
    }

    /// <summary>
    /// First-show resets make the player menu and the target menus reload for the new game. Club
    /// games with org num 1 open the league menu; all others open the tournament menu after its
    /// groups menu is also reset.
    /// </summary>
    public void StartGame(GameData game)
    {
        Game.gameCount = 0;
        GameData.Load(game);
        ResetFirstShow();
        Menu_Oyuncular.current.ResetFirstShow();
        if (game.org.takim_tur == TeamType.club && game.org.num == 1)
        {
            Menu_Lig.current.ResetFirstShow();
            Menu.Show(Menu_Lig.current, 0);
        }
        else
        {
            Menu_Turnuva.current.ResetFirstShow();
            Menu_Gruplar.current.ResetFirstShow();
            Menu.Show(Menu_Turnuva.current, 0);
        }
    }
}
