/*
 * Builds the match UI in code after GameScene has made the controller and the loader. Three new
 * stages replace whatever the loader held, and only the game stage stays visible. The HUD labels
 * are looked up by name under the top control and kept on the controller, followed by the event
 * icons, bars, menus and input. Each UI piece is a named child with a BitGroup plus its own
 * component. The touch pad is built inactive so its button list is filled before it wakes.
 */
using System.Collections.Generic;
using UnityEngine;
using Bitverse.Unity.Gui;

// The in-match UI of the `game` scene: stages, camera "eye", HUD, bars, menus and input, as the scene held them
public static class GameUiScene
{
    public static void Build(GameController controller, GameLoader loader)
    {
        // MakeStage still receives the loader's old stage, because the loader fields are only
        // reassigned below.
        BitStage game = MakeStage("stageGame", loader.stageGame);
        BitStage settings = MakeStage("stageSettings", loader.stageSettings);
        BitStage replay = MakeStage("stageReplay", loader.stageReplay);
        loader.stageGame = game;
        loader.stageSettings = settings;
        loader.stageReplay = replay;
        settings.Visible = false;
        replay.Visible = false;

        GameObject eye = new GameObject("eye");
        eye.AddComponent<Camera>();
        eye.AddComponent<CameraController>();

        // The five HUD labels are fetched by name from under `top` and stored on the controller.
        BitControl top = Add<OyunUstMenu>(game, "top").GetComponent<BitControl>();
        controller.homeTeamName = Label(top, "homeTeamName");
        controller.score = Label(top, "score");
        controller.awayTeamName = Label(top, "awayTeamName");
        controller.time = Label(top, "time");
        controller.region = Label(top, "region");

        EventController ec = Add<EventController>(game, "event");
        ec.icons = new List<Texture>();
        // Icons are added in this fixed order, which gives each name its list index.
        foreach (string n in new[] { "ycard", "rcard", "yrcard", "whistle", "corner", "offside", "icon_ball" })
            ec.icons.Add(new Texture2D { name = n });
        // The replay banner is moved under the game stage itself; SetParent with false keeps its
        // local layout.
        ec.replayAnim.transform.SetParent(game.transform, false);
        ec.replayAnim.Text = "REPLAY";
        ec.goalAnim.Text = "GOAL!";

        // Only the two bars get explicit sizes: 400×20 and 200×16.
        Add<PositionIndicatorController>(game, "events").GetComponent<BitControl>().Size = new Size(400, 20);
        Add<ShotBar>(game, "shotBar").GetComponent<BitControl>().Size = new Size(200, 16);
        Add<MacSonu>(game, "macSonu");
        Add<OyunAltMenu>(game, "bottom");
        Add<Joystick>(game, "joystick");
        Add<ReplayMenu>(replay, "replayMenu");

        // All three input components share one object outside the stages.
        GameObject input = new GameObject("input");
        input.AddComponent<KeyboardController>();
        input.AddComponent<UIController>();
        input.AddComponent<UIController2>();

        // the touch pad's buttons are set before it wakes, as the scene held them
        GameObject pad = new GameObject("touchPad");
        pad.transform.SetParent(game.transform, false);
        // Deactivated before TouchPadController is added, so Unity holds back its Awake until
        // SetActive(true), which comes after tp.buttons is assigned.
        pad.SetActive(false);
        pad.AddComponent<BitGroup>();
        TouchPadController tp = pad.AddComponent<TouchPadController>();
        List<BitControl> buttons = new List<BitControl>();
        // The seven names in this order become the buttons array, which fixes each button's index.
        foreach (string n in new[] { "sprint", "shot", "pass", "through", "press", "dash", "select" })
            buttons.Add(tp.panel.GetControlInChildren<BitButton>(n));
        tp.buttons = buttons.ToArray();
        pad.SetActive(true);
    }

    static BitStage MakeStage(string name, BitStage blank)
    {
        // A null blank is allowed; then only the new stage is made.
        if (blank != null) Object.Destroy(blank.gameObject);
        return new GameObject(name).AddComponent<BitStage>();
    }

    /// <summary>
    /// Every control made here gets a BitGroup before T is added.
    /// </summary>
    static T Add<T>(BitControl parent, string name) where T : Component
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        go.AddComponent<BitGroup>();
        return go.AddComponent<T>();
    }

    static BitLabel Label(BitControl parent, string name)
    {
        return parent.GetControlInChildren<BitLabel>(name);
    }
}
