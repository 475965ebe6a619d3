/*
 * Registers four named scene builders with SceneManager, each creating its scene's objects in
 * code. Both pitch builders share one routine that makes a root with a terrain renderer; the snowy
 * one adds an empty child. The `game` builder creates the controller and the loader, then fills
 * loader fields with renderers that start switched off, textures, the ball, two player prefabs and
 * every zone rectangle. It ends by handing the controller and loader to GameUiScene.Build.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

// The match scenes: the stadium, the pitch (plain or snowy) and `game` with the controller, the loader,
// the ball, the player prefabs and the pitch zones (goal lines x=±55, posts y=±3.8, touch lines y=±32.5)
public static class GameScene
{
    public static void Register()
    {
        SceneManager.Register("stad", delegate { new GameObject("_stad"); });
        // Both pitch scenes use one builder and differ only in the flag.
        SceneManager.Register("saha", delegate { Pitch(false); });
        SceneManager.Register("saha2", delegate { Pitch(true); });
        SceneManager.Register("game", BuildGame);
    }

    /// <summary>
    /// Snow adds only an empty `snow` child beside the terrain.
    /// </summary>
    static void Pitch(bool snow)
    {
        GameObject root = new GameObject("_saha");
        Child(root.transform, "Terrain").AddComponent<MeshRenderer>();
        if (snow) Child(root.transform, "snow");
    }

    /// <summary>
    /// Order matters: the controller and loader must exist before their fields are filled, and
    /// GameUiScene.Build runs last because it writes labels into the controller and stages into the
    /// loader.
    /// </summary>
    static void BuildGame()
    {
        GameObject gc = new GameObject("GameController");
        gc.AddComponent<ViewerController>();
        GameController controller = gc.AddComponent<GameController>();
        // The offside line, the two fall points and the grass logo each get a MeshRenderer that is
        // disabled, so they draw nothing until it is enabled.
        controller.offsideLine.gameObject.AddComponent<MeshRenderer>().enabled = false;

        GameLoader loader = new GameObject("GameLoader").AddComponent<GameLoader>();
        loader.fallPoint1.gameObject.AddComponent<MeshRenderer>().enabled = false;
        loader.fallPoint2.gameObject.AddComponent<MeshRenderer>().enabled = false;
        loader.grassLogo.gameObject.AddComponent<MeshRenderer>().enabled = false;
        // An empty array rather than null, so no line renderers are set.
        loader.lines = new LineRenderer[0];
        loader.ballSkins = MenuScenes.Textures("ball", 2);
        loader.grassSkins = MenuScenes.Textures("grass", 2);
        loader.faces = MenuScenes.Textures("face", 3);
        loader.ball = Ball();

        // prefabs sit under an inactive holder; their copies wake as they are made
        GameObject prefabs = new GameObject("_prefabs");
        prefabs.SetActive(false);
        // BasePlayer is added inside PlayerPrefab under the already inactive holder, so Unity does
        // not run its Awake on these templates.
        loader.playerPref1 = PlayerPrefab(prefabs.transform, "player3d");
        loader.playerPref2d = PlayerPrefab(prefabs.transform, "player2d");
        // The foot shadow template is only an empty child of the holder.
        loader.footShadowPref = Child(prefabs.transform, "footShadow");

        // The pitch runs from goal line to goal line in x and touch line to touch line in y; the
        // two `tanc area` strips are the 17.5-wide bands beyond each touch line out to y=±50.
        Zone(loader.gameAreas, "game area", -55f, 55f, -32.5f, 32.5f);
        Zone(loader.gameAreas, "tanc area 1", -55f, 55f, 32.5f, 50f);
        Zone(loader.gameAreas, "tanc area 2", -55f, 55f, -50f, -32.5f);
        // the team zones are in the team's own frame: its goal at x=-55
        Zone(loader.gameAreas, "goal area", -55f, -49.5f, -9.16f, 9.16f);
        Zone(loader.gameAreas, "penalty area", -55f, -38.5f, -20.16f, 20.16f);
        // A strip 3.15 deep and 14.6 wide, lying just outside the penalty area.
        Zone(loader.gameAreas, "penalty arc area", -38.5f, -35.35f, -7.3f, 7.3f);
        Zone(loader.gameAreas, "shot area", -55f, -40f, -12f, 12f);
        // Target area: 1.5 behind the goal line, between the posts at y=±3.8. Out area: the 5-wide
        // strip behind that line across the whole y range.
        Zone(loader.gameAreas, "target area", -56.5f, -55f, -3.8f, 3.8f);
        Zone(loader.gameAreas, "out area", -60f, -55f, -50f, 50f);
        // Eight equal bands 13.75 wide (8 × 13.75 = 110) from x=55 back to x=-55: level 0 spans
        // 41.25..55 and level 7 spans -55..-41.25, each across y=±50.
        for (int i = 0; i < 8; i++)
            Zone(loader.defensiveAreas, "level " + i, 55f - 13.75f * (i + 1), 55f - 13.75f * i, -50f, 50f);
        // Seven lanes across y that meet edge to edge from +50 down to -50. Each covers x from -60
        // to 60, and they are symmetric about the middle lane of half-width 4.5.
        Zone(loader.wingAreas, "left out", -60f, 60f, 22f, 50f);
        Zone(loader.wingAreas, "left in", -60f, 60f, 13f, 22f);
        Zone(loader.wingAreas, "middle left", -60f, 60f, 4.5f, 13f);
        Zone(loader.wingAreas, "middle", -60f, 60f, -4.5f, 4.5f);
        Zone(loader.wingAreas, "middle right", -60f, 60f, -13f, -4.5f);
        Zone(loader.wingAreas, "right in", -60f, 60f, -22f, -13f);
        Zone(loader.wingAreas, "right out", -60f, 60f, -50f, -22f);

        // Must come last: it stores the HUD labels on the controller and replaces the loader's
        // stages.
        GameUiScene.Build(controller, loader);
    }

    /// <summary>
    /// SetParent with worldPositionStays false puts the child at its parent's local origin instead
    /// of keeping a world position.
    /// </summary>
    static GameObject Child(Transform parent, string name)
    {
        GameObject g = new GameObject(name);
        g.transform.SetParent(parent, false);
        return g;
    }

    /// <summary>
    /// Corners go (x1,y1), (x2,y1), (x2,y2), (x1,y2). Every call here passes x1&lt;x2 and y1&lt;y2,
    /// so each rectangle winds counter-clockwise.
    /// </summary>
    static void Zone(Transform parent, string name, float x1, float x2, float y1, float y2)
    {
        Child(parent, name).AddComponent<RealTimeZone>().Points =
            new[] { new Vector2(x1, y1), new Vector2(x2, y1), new Vector2(x2, y2), new Vector2(x1, y2) };
    }

    // the ball's own body and collider (the blank children made for those fields go)
    static BaseBall Ball()
    {
        GameObject go = new GameObject("ball");
        Rigidbody rb = go.AddComponent<Rigidbody>();
        SphereCollider col = go.AddComponent<SphereCollider>();
        go.AddComponent<AudioSource>();
        BaseBall ball = go.AddComponent<BaseBall>();
        // These two Destroy calls must come before the fields are reassigned below; afterwards the
        // fields name the ball's own components, and destroying their gameObject would remove the
        // ball.
        Object.Destroy(ball.mRigidbody.gameObject);
        Object.Destroy(ball.mCollider.gameObject);
        ball.mRigidbody = rb;
        ball.mCollider = col;
        // The clips are created empty and only given names.
        ball.shots = new[] { new AudioClip { name = "shot1" }, new AudioClip { name = "shot2" } };
        ball.skin.gameObject.AddComponent<MeshRenderer>();
        // The ball starts on the centre spot at minHeight and is kinematic, so physics does not
        // move it until isKinematic is turned off.
        ball.position = new Vector3(0f, ball.minHeight, 0f);
        rb.isKinematic = true;
        return ball;
    }

    // a player: the body with its materials, the head, the ball point at the feet, the animation, the number
    static GameObject PlayerPrefab(Transform holder, string name)
    {
        GameObject go = Child(holder, name);
        BasePlayer p = go.AddComponent<BasePlayer>();
        // The order of the five materials sets the body's material slots 0 to 4.
        MeshRenderer body = Child(go.transform, "body").AddComponent<MeshRenderer>();
        body.sharedMaterials = new[] { Mat("uniform"), Mat("socks"), Mat("skin"), Mat("hand"), Mat("shoe") };
        // The ball point sits 0.55 ahead and 0.22 up; the head is 1.7 up.
        p.objBall.localPosition = new Vector3(0f, 0.22f, 0.55f);
        p.head.localPosition = new Vector3(0f, 1.7f, 0f);
        return go;
    }

    static Material Mat(string name)
    {
        Material m = new Material();
        m.name = name;
        return m;
    }
}
