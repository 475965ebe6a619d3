/*
 * Builds the two menu scenes in code, without scene files. BuildInit only creates the Init object.
 * BuildMenu creates the JQ and Purchaser objects and a "menu" BitStage; under the stage it puts
 * the Menu, Loading and Dialog windows, and under Menu's transform (the shell) every other screen.
 * Each screen comes from Screen: a GameObject that is inactive before any component is added, a
 * control component, the screen component, and any null GridController fields filled by
 * reflection. Children and field values are set while the screen is still inactive, then Wake
 * activates it. Unity defers Awake and OnEnable on inactive objects, so the screen's startup code
 * sees the finished tree.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Bitverse.Unity.Gui;
using UnityEngine;

// The scenes `_init` and `_menu`: the objects the game's code looks up, with the values the scene holds.
// Null public fields get blank objects when a component is added; a screen is built inactive, given
// what must hold more than a blank, and then woken.
public static class MenuScenes
{
    public static void BuildInit()
    {
        new GameObject("Init").AddComponent<Init>();
    }

    public static void BuildMenu()
    {
        // Root objects, outside the stage, so they are not part of GameHost's control listing.
        new GameObject("JQ").AddComponent<JQ>();
        new GameObject("Purchaser").AddComponent<Purchaser>();
        BitStage stage = new GameObject("menu").AddComponent<BitStage>();

        // Menu is a window directly under the stage, and its transform becomes the shell that
        // holds most later screens.
        Menu menu = Screen<Menu>(stage.transform, null, typeof(BitWindow));
        menu.gameObject.AddComponent<AudioSource>();
        // Six blank textures each side, named stars_l0 to stars_l5 and stars_r0 to stars_r5.
        menu.starsL = Textures("stars_l", 6);
        menu.starsR = Textures("stars_r", 6);
        // Moves the title label into the title panel and the sound and settings buttons into the
        // settings panel before Wake, so the tree is complete when Menu starts.
        menu.lbl_title.Parent = menu.pnl_title;
        menu.btn_sound.Parent = menu.pnl_settings;
        menu.btn_settings.Parent = menu.pnl_settings;
        // Adds a "_btn" group with a "text" label and an "icon" picture, and a "_line" group, to
        // the buttons panel, plus a "score" group with a "text" label directly under the menu.
        BitGroup btn = Add<BitGroup>(menu.pnl_buttons.transform, "_btn");
        Add<BitLabel>(btn.transform, "text");
        Add<BitPicture>(btn.transform, "icon");
        Add<BitGroup>(menu.pnl_buttons.transform, "_line");
        Add<BitLabel>(Add<BitGroup>(menu.transform, "score").transform, "text");
        Wake(menu);
        Transform shell = menu.transform;

        // The nav bar lives in the shell, and its icon and text are grouped under a "title" group.
        NavBar nav = Screen<NavBar>(shell);
        BitGroup title = Add<BitGroup>(nav.transform, "title");
        nav.title_icon.Parent = title;
        nav.title_text.Parent = title;
        Wake(nav);
        // Loading and Dialog sit beside Menu under the stage, each with a BitWindow control, not
        // inside the shell.
        Wake(Screen<Loading>(stage.transform, null, typeof(BitWindow)));
        Wake(Screen<Dialog>(stage.transform, null, typeof(BitWindow)));

        // the players screen holds the formations (Menu_Taktik) and the tactics board
        Menu_Oyuncular players = Screen<Menu_Oyuncular>(shell);
        // Both player grids get the same seven label cells in their row templates.
        Cells(players.grid1, "num", "mevki", "ad", "guc", "mac", "asist", "gol");
        Cells(players.grid2, "num", "mevki", "ad", "guc", "mac", "asist", "gol");
        // Menu_Taktik shares the players screen's GameObject, so Grids creates its null grids
        // under that transform. Its grid rows have a "key" and a "value" cell, and the key label
        // is hidden in the template.
        Menu_Taktik taktik = Grids(players.gameObject.AddComponent<Menu_Taktik>());
        Cells(taktik.grid, "key", "value").rowTemplate.FindControl("key").Visible = false;
        // The tactics board must be added before the players screen is woken.
        Board(players.transform);
        Wake(players);

        Menu_PuanDurumu standings = Screen<Menu_PuanDurumu>(shell);
        Cells(standings.grid_standing1, "num", "ad", "o", "g", "b", "m", "a", "y", "av", "p");
        Cells(standings.grid_standing2, "num", "ad", "o", "g", "b", "m", "a", "y", "av", "p");
        Cells(standings.grid_allFixture, "ad1", "skor", "ad2");
        Cells(standings.grid_teamFixture, "hafta", "ad1", "skor", "ad2");
        // the fixtures sit in "panel fixture" (the season end hides it); the CL/EL buttons show their cup's name
        Transform fixture = Add<BitGroup>(standings.transform, "panel fixture").transform;
        foreach (Component c in new Component[] { standings.btn_allFixture, standings.btn_teamFixture, standings.grid_allFixture, standings.grid_teamFixture })
            c.transform.SetParent(fixture, false);
        Add<BitGroup>(fixture, "btn back");
        Add<BitGroup>(fixture, "btn next");
        // Two cup groups under panelOrg, each with a "text" label holding the cup's name.
        Add<BitLabel>(Add<BitGroup>(standings.panelOrg.transform, "org1").transform, "text").Text = "CHAMPIONS LEAGUE";
        Add<BitLabel>(Add<BitGroup>(standings.panelOrg.transform, "org2").transform, "text").Text = "EUROPA LEAGUE";
        Wake(standings);

        Menu_Gruplar groups = Screen<Menu_Gruplar>(shell);
        // Three panels, in this order: "my group", "all groups" and "all matches". The standing
        // grid moves into the first, and each panel gets eight grids named week1 to week8, group1
        // to group8 and matches1 to matches8.
        groups.panels = new BitControl[] { Add<BitGroup>(groups.transform, "my group"), Add<BitGroup>(groups.transform, "all groups"), Add<BitGroup>(groups.transform, "all matches") };
        groups.grid_standing.transform.SetParent(groups.panels[0].transform, false);
        Cells(groups.grid_standing, "ad", "o", "g", "b", "m", "a", "y", "av", "p");
        groups.grid_weeks = Grids(groups.panels[0], "week", 8, "ad1", "skor", "ad2");
        groups.grid_groups = Grids(groups.panels[1], "group", 8, "ad", "o", "g", "b", "m", "a", "y", "av", "p");
        groups.grid_matches = Grids(groups.panels[2], "matches", 8, "ad1", "skor", "ad2");
        Wake(groups);

        Menu_Raundlar rounds = Screen<Menu_Raundlar>(shell);
        // One button per phase, named btn0 to btn5, each with a "text" label holding the phase
        // name; the button array has the same length as the phase list.
        string[] phases = { "PLAY-OFF 1", "PLAY-OFF 2", "ROUND OF 16", "QUARTER FINALS", "SEMI FINALS", "FINAL" };
        rounds.buttons = new BitControl[phases.Length];
        for (int i = 0; i < phases.Length; i++)
        {
            rounds.buttons[i] = Add<BitButton>(rounds.panelButtons.transform, "btn" + i);
            Add<BitLabel>(rounds.buttons[i].transform, "text").Text = phases[i];
        }
        Cells(rounds.matches1, "ad1", "skor", "ad2");
        Cells(rounds.matches2, "ad1", "skor", "ad2");
        Add<BitLabel>(rounds.transform, "eleminated").Text = "ELIMINATED";
        Wake(rounds);

        // Wake returns the screen, so Tabs can add the tab MenuItem and the flag can be set on the
        // same expression, after activation.
        Tabs(Wake(Screen<Menu_Lig>(shell)), "Standings", "Players").showSettings = true;
        Tabs(Wake(Screen<Menu_Turnuva>(shell)), "Players", "Play-offs", "Groups", "Rounds").showSettings = true;

        // Three stars and three glares, named star0 to star2 and glare0 to glare2, and six blank
        // cup textures named cup0 to cup5.
        Menu_SezonSonu champion = Screen<Menu_SezonSonu>(shell);
        champion.stars = new List<BitControl>();
        champion.glares = new List<BitControl>();
        for (int i = 0; i < 3; i++)
        {
            champion.stars.Add(Add<BitPicture>(champion.transform, "star" + i));
            champion.glares.Add(Add<BitPicture>(champion.transform, "glare" + i));
        }
        champion.cups = new List<Texture2D>(Textures("cup", 6));
        Wake(champion);

        Menu_Ana main = Screen<Menu_Ana>(shell);
        main.showSettings = true;
        // Two row templates that share the name "row"; only the second gets the five label cells.
        main.rowTemplates = new BitGroup[] { Add<BitGroup>(main.transform, "row"), Add<BitGroup>(main.transform, "row") };
        foreach (string cell in new[] { "info", "puan", "skor", "t1_ad", "t2_ad" })
            Add<BitLabel>(main.rowTemplates[1].transform, cell);
        Tabs(Wake(main), "Leagues", "Cups", "Matches", "Shop");

        // The second argument becomes the screen's titleText; screens built without one keep their
        // own title.
        Menu_Ayarlar settings = Screen<Menu_Ayarlar>(shell, "Settings");
        // The four n buttons show "+" and the four b buttons show "-".
        foreach (BitButton b in new[] { settings.btn_n1, settings.btn_n2, settings.btn_n3, settings.btn_n4 }) b.Text = "+";
        foreach (BitButton b in new[] { settings.btn_b1, settings.btn_b2, settings.btn_b3, settings.btn_b4 }) b.Text = "-";
        // The settings screen is woken and then its control is hidden, so it starts out of view.
        Wake(settings).control.Visible = false;
        Wake(Screen<Menu_Shop>(shell, "Shop"));

        Menu_YeniOrg org = Screen<Menu_YeniOrg>(shell, "New");
        Cells(org.grid, "ad");
        Tabs(Wake(org), "League", "Cup");
        Menu_TakimSec team = Screen<Menu_TakimSec>(shell, "Select Your Team");
        Cells(team.grid, "ad");
        Wake(team);
        Wake(Screen<Menu_LigBaslat>(shell, "Season"));
        Menu_KupaBaslat cup = Screen<Menu_KupaBaslat>(shell, "Select Your Team");
        Cells(cup.grid, "ad");
        Wake(cup);
        Wake(Screen<Menu_TurnuvaBaslat>(shell, "Qualified"));

        Menu_HaftaMaclar week = Screen<Menu_HaftaMaclar>(shell, "Matches");
        Cells(week.grid, "ad1", "skor", "ad2");
        Wake(week);
        Menu_HaftaSonuc results = Screen<Menu_HaftaSonuc>(shell, "Results");
        Cells(results.grid, "ad1", "skor", "ad2");
        Wake(results);

        Menu_HizliMac quick = Screen<Menu_HizliMac>(shell, "Quick Match");
        Cells(quick.grid1, "ad", "ulke");
        Cells(quick.grid2, "ad", "ulke");
        Tabs(Wake(quick), "Clubs", "National Teams");

        // the players shown at match start are 3D models in "_objects", which GameLoader removes
        Menu_MacBaslat start = Screen<Menu_MacBaslat>(shell);
        // A separate root for the 3D models, outside the stage and the control tree.
        Transform models = new GameObject("_objects").transform;
        // Each model is an Animation with blank clips named "start1"/"idle1" or "start2"/"idle2",
        // plus a ModelPlayer on the same object.
        start.player1 = Model(models, "player1", "start1", "idle1");
        start.player2 = Model(models, "player2", "start2", "idle2");
        Wake(start);
    }

    /// <summary>
    /// Creates a named child GameObject with one component; SetParent with false keeps local
    /// coordinates instead of world ones.
    /// </summary>
    static T Add<T>(Transform parent, string name) where T : Component
    {
        GameObject g = new GameObject(name);
        g.transform.SetParent(parent, false);
        return g.AddComponent<T>();
    }

    /// <summary>
    /// The GameObject is named after the screen type and made inactive before any component is
    /// added, so no component starts until Wake. The control type defaults to BitGroup.
    /// </summary>
    static T Screen<T>(Transform parent, string title = null, Type control = null) where T : BaseGUIMenu
    {
        GameObject g = new GameObject(typeof(T).Name);
        g.SetActive(false);
        g.transform.SetParent(parent, false);
        g.AddComponent(control ?? typeof(BitGroup));
        T screen = Grids(g.AddComponent<T>());
        if (title != null) screen.titleText = title;
        return screen;
    }

    // the screen's grids: groups of the scene, a row template in each
    static T Grids<T>(T screen) where T : BaseGUIMenu
    {
        foreach (FieldInfo f in screen.GetType().GetFields())
            if (f.FieldType == typeof(GridController) && f.GetValue(screen) == null)
                f.SetValue(screen, Grid(screen.transform, f.Name));
        return screen;
    }

    /// <summary>
    /// Activating the GameObject is what starts the components added while it was inactive; the
    /// same component is returned so calls can be chained.
    /// </summary>
    static T Wake<T>(T c) where T : Component
    {
        c.gameObject.SetActive(true);
        return c;
    }

    static T Tabs<T>(T screen, params string[] labels) where T : BaseGUIMenu
    {
        screen.gameObject.AddComponent<MenuItem>().buttons = labels;
        return screen;
    }

    /// <summary>
    /// Builds a BitGroup with a GridController and names its row template "row".
    /// </summary>
    static GridController Grid(Transform parent, string name)
    {
        GridController grid = Add<BitGroup>(parent, name).gameObject.AddComponent<GridController>();
        grid.rowTemplate.name = "row";
        return grid;
    }

    static GridController Cells(GridController grid, params string[] cells)
    {
        foreach (string cell in cells)
            Add<BitLabel>(grid.rowTemplate.transform, cell);
        return grid;
    }

    /// <summary>
    /// Makes count grids named name1 to nameN with the same cells; "week" and 8 give week1 to
    /// week8.
    /// </summary>
    static GridController[] Grids(BitControl parent, string name, int count, params string[] cells)
    {
        GridController[] grids = new GridController[count];
        for (int i = 0; i < count; i++)
            grids[i] = Cells(Grid(parent.transform, name + (i + 1)), cells);
        return grids;
    }

    /// <summary>
    /// Blank textures named name0 to name(count-1): "cup" and 6 give cup0 to cup5.
    /// </summary>
    public static Texture2D[] Textures(string name, int count)
    {
        Texture2D[] list = new Texture2D[count];
        for (int i = 0; i < count; i++)
            list[i] = new Texture2D { name = name + i };
        return list;
    }

    // the tactics board: the area, its zones and levels, and the circles a player may take (data/taktik.json)
    static void Board(Transform parent)
    {
        GameObject g = new GameObject("TacticsEditor");
        g.transform.SetParent(parent, false);
        g.AddComponent<BitGroup>().Location = new Point(600, 100);
        BitGroup area = null;
        foreach (Dictionary<string, object> row in new DataTable(Resources.Load<TextAsset>("data/taktik").text).rows)
        {
            string n = row["n"].ToString();
            BitControl c = n == "area" ? Add<BitGroup>(g.transform, n) : n == "circle" ? Add<BitPicture>(area.transform, n) : (BitControl)Add<BitSprite>(area.transform, n);
            if (n == "area") area = (BitGroup)c;
            // Every row needs x, y, w and h; "c" is optional and is turned into a color by
            // Trans.MakeColor.
            c.Location = new Point(GetFloat(row, "x"), GetFloat(row, "y"));
            c.Size = new Size(GetFloat(row, "w"), GetFloat(row, "h"));
            if (row.ContainsKey("c")) c.SetColor(Trans.MakeColor(Convert.ToInt32(row["c"])));
        }
        // The handler object sits at the scene root, not under the board, and reaches the editor
        // only through handlerObject.
        GameObject handler = new GameObject("handler");
        handler.AddComponent<BitGroup>();
        handler.AddComponent<TacticsEditorHandler>();
        g.AddComponent<TacticsEditor>().handlerObject = handler;
    }

    static float GetFloat(Dictionary<string, object> row, string key)
    {
        return Convert.ToSingle(row[key]);
    }

    static ModelPlayer Model(Transform parent, string name, params string[] clips)
    {
        Animation anim = Add<Animation>(parent, name);
        foreach (string clip in clips)
            anim.AddClip(new AnimationClip { name = clip }, clip);
        return anim.gameObject.AddComponent<ModelPlayer>();
    }
}
