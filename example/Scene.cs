/*
 * Rebuilds the whole game world in code for a console run, with a UI root holding the menu, play,
 * pop-up, shop, achievement and leaderboard screens, and a camera and a manager object beside it.
 * Prefabs and sound clips are registered with Resources under the paths the scripts load. Every
 * button gets an onClick that calls a ButtonManager handler, found only when it is clicked. Names,
 * tags and collider sizes here must match the strings and numbers the scripts look up.
 */
using System;
using GooglePlayGames;
using UnityEngine;

/// <summary>
/// The engine's part: builds in code the scene and prefabs that the scripts look up, as the scene
/// file would hold them, and wires each button to its ButtonManager handler.
/// </summary>
public static class Scene {
    /// <summary>
    /// Parent of every screen.
    /// </summary>
    public static GameObject uiRoot;
    /// <summary>Where the pop-up panels wait beside the screen until moved or animated in.</summary>
    const float OFFSCREEN = 1280;

    /// <summary>Resets the engine and builds the scene, keeping the save and the leaderboard in dir.</summary>
    public static void Build(string dir) {
        Engine.Reset();
        PlayerPrefs.sFolder = dir;
        // Sets the folder where leaderboard.txt is read and written.
        PlayGamesPlatform.sFolder = dir;
        Application.platform = RuntimePlatform.Android;
        // Runs before any object that loads from Resources is added.
        BuildPrefabs();

        uiRoot = Obj("UI Root", null);
        // Children keep unit scale, so 640 UI units make one world unit. Ball.Bounce divides by
        // lossyScale.x to turn world velocity back into these units.
        uiRoot.transform.localScale = new Vector3(1f / 640, 1f / 640, 1f / 640);

        GameObject menu = Obj("Menu", uiRoot);
        Obj("MainTitle", menu).AddComponent<UISprite>();
        Button("PlayButton", menu, () => Buttons.OnPlay());
        Button("ShopButton", menu, () => Buttons.OnShop());
        Button("AchivementButton", menu, () => Buttons.OnAchivement());
        Button("LeaderBoardButton", menu, () => Buttons.OnLeaderBoard());

        GameObject play = Obj("Play", uiRoot);
        Label("Wave", play, 0, 560);
        Label("BallCount", play, 0, -520);
        Label("BestText", play, -250, 560);
        Label("CoinText", play, 250, 560);
        Obj("Coin_Play", play, 200, 560).AddComponent<UISprite>();
        Button("PauseButton", play, () => Buttons.OnPause());
        Button("FastButton", play, () => Buttons.OnFast());
        Obj("NextBall", play).AddComponent<UISprite>();
        // The floor's centre is at -650 and its height is 400, so its top edge is -450, where the
        // player stands.
        GameObject player = Obj("Player", play, 0, -450);
        Obj("HeadSkin", player).AddComponent<UISprite>();
        Obj("Lines", player);
        player.AddComponent<Animation>();
        player.AddComponent<Player>();
        Obj("Balls", play).AddComponent<UIPanel>();
        Obj("Blocks", play);
        Obj("HandGuide", play).AddComponent<UISprite>();
        Obj("Began", play);
        Obj("Drag", play);
        GameObject killScore = Obj("KillScore", play);
        killScore.AddComponent<Animation>();
        GameObject kill = Obj("Kill", killScore);
        Label("KillFont", kill);
        Label("KillCount", kill);
        Obj("Warnnings", killScore);
        for (int i = 1; i <= 7; i++) Obj("Smoke" + i, play).AddComponent<ParticleSystem>();
        // Left wall centre -550, width 400: inner edge at -350. The right wall's inner edge is at
        // 350.
        Wall("LeftWall", play, "WALL", -550, 0, 400, 3000);
        Wall("RightWall", play, "WALL", 550, 0, 400, 3000);
        // Ceiling bottom edge at 802 - 200 = 602, so balls move within x -350..350 and y
        // -450..602. The tags WALL, TOP and FLOOR are the ones Ball.OnCollisionEnter2D tests.
        Wall("Ceiling", play, "TOP", 0, 802, 1500, 400);
        Wall("Floor", play, "FLOOR", 0, -650, 1500, 400);

        // Pause and Fail sit 1280 units to the right as children of Play until something moves
        // them.
        GameObject pause = Obj("Pause", play, OFFSCREEN);
        Button("P_ContinueButton", pause, () => Buttons.OnContinue());
        Button("P_RestartButton", pause, () => Buttons.OnReset());
        Button("P_SoundButton", pause, () => Buttons.OnSound()).AddComponent<UISprite>();
        Button("P_ExitButton", pause, () => Buttons.OnExit());
        Label("PNow_Text", pause);
        Label("PBest_Text", pause);

        GameObject fail = Obj("Fail", play, OFFSCREEN);
        Button("F_WatchContinueButton", fail, () => Buttons.OnWatchVideo());
        Button("F_RestartButton", fail, () => Buttons.OnReset());
        Button("F_SoundButton", fail, () => Buttons.OnSound()).AddComponent<UISprite>();
        Button("F_ExitButton", fail, () => Buttons.OnExit());
        Label("Label_Best", fail);
        Label("Label_Coin", fail);
        Label("NowWave_Label", fail);
        Label("F_CoinText", fail);
        Obj("F_Coin", fail).AddComponent<UISprite>();
        Obj("FA_Coin", fail).AddComponent<UISprite>();
        Obj("g_f_WatchVideoAlpha", fail).AddComponent<UISprite>();

        GameObject shop = Obj("Shop", uiRoot, OFFSCREEN);
        // Gives the shop's "Open" clip an end position at the screen centre. The achievement and
        // leaderboard screens use a clip named "play".
        shop.AddComponent<Animation>().endPositions["Open"] = Vector3.zero;
        Label("ShopCoin", shop, 0, 500);
        Obj("CoinSprite", shop).AddComponent<UISprite>();
        Button("LoginButton", shop, () => Buttons.OnLogin()).AddComponent<UISprite>();
        Button("WatchContinueButton", shop, () => Buttons.OnWatchVideo());
        for (int i = 0; i < 20; i++) {
            // A copy for each pass, since the lambdas would otherwise share the one loop variable
            // and all see 20. BallSkin5 passes 4, which OnBallSkin prices at 400 coins.
            int idx = i;
            Button("BallSkin" + (i + 1), shop, () => Buttons.OnBallSkin(idx));
        }
        Button("ShopExitButton", shop, () => Buttons.OnShopExit());

        GameObject achivement = Obj("Achivement", uiRoot, OFFSCREEN);
        achivement.AddComponent<Animation>().endPositions["play"] = Vector3.zero;
        // Achivement1..Achivement8 are the names OnAchivement finds by index + 1.
        for (int i = 1; i <= 8; i++) Label("Achivement" + i, achivement);
        // All three side screens close through the same OnShopExit.
        Button("AchivementExitButton", achivement, () => Buttons.OnShopExit());

        GameObject leaderBoard = Obj("LeaderBoard", uiRoot, OFFSCREEN);
        leaderBoard.AddComponent<Animation>().endPositions["play"] = Vector3.zero;
        // OnLeaderBoard finds this object by name, deletes its children and lays out score rows
        // under it.
        GameObject bar = Obj("LeaderBoard_Bar", leaderBoard);
        bar.AddComponent<UIPanel>();
        bar.AddComponent<UIScrollView>();
        bar.AddComponent<SpringPanel>().enabled = false;
        bar.AddComponent<LeaderBoardScroll>();
        Button("LeaderBoardExitButton", leaderBoard, () => Buttons.OnShopExit());

        Obj("Door", uiRoot).AddComponent<Animation>();

        GameObject camera = Obj("Main Camera", null);
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();

        // All managers share one object and reach each other through the static instances they set
        // in Awake.
        GameObject managers = Obj("Managers", null);
        managers.AddComponent<MultiPlayMenuManager>();
        managers.AddComponent<SoundManager>();
        managers.AddComponent<ButtonManager>();
        managers.AddComponent<GameManager>();
        managers.AddComponent<CGame>();
    }

    /// <summary>
    /// Read at click time, because ButtonManager is added only after the buttons are wired.
    /// </summary>
    static ButtonManager Buttons { get { return ButtonManager._Instantiate; } }

    /// <summary>
    /// Ball's radius of 12 matches its 24-wide sprite. The zombie's 100×100 box gives the ±50
    /// half-size that Ball.Bounce tests. The 14 numbered clips fill SoundManager's 14-slot array.
    /// </summary>
    static void BuildPrefabs() {
        GameObject ball = Prefab("Ball", "Untagged");
        ball.SetActive(false);
        ball.AddComponent<UISprite>().width = 24;
        ball.AddComponent<Rigidbody2D>();
        ball.AddComponent<CircleCollider2D>().radius = 12;
        ball.AddComponent<Ball>();

        GameObject zombie = Prefab("Zombie", "BLOCK");
        zombie.AddComponent<UISprite>();
        Label("HP", zombie);
        zombie.AddComponent<BoxCollider2D>().size = new Vector2(100, 100);
        zombie.AddComponent<Block>();

        Pickup("AddBall", "ADDBALL").AddComponent<AddBall>();
        Pickup("Coin", "COIN");
        Pickup("Bomb", "BOMB").AddComponent<Bomb>();
        Prefab("Line", "Untagged").AddComponent<UISprite>();

        GameObject info = Prefab("Leader_PfInfo", "Untagged");
        Label("rank", info, -250, 0);
        Label("name", info, 0, 0);
        Label("score", info, 250, 0);
        info.AddComponent<UIDragScrollView>();
        info.AddComponent<Leader_PfInfo>();

        for (int i = 0; i < 14; i++) Resources.Register("Sound/" + i, new AudioClip());
        Resources.Register("Sound/Shoot", new AudioClip());
        Resources.Register("Sound/Coin", new AudioClip());
    }

    static GameObject Prefab(string name, string tag) {
        GameObject g = new GameObject(name);
        g.tag = tag;
        // The "Prefeb/" prefix is the one ButtonManager's Resources.Load uses. Prefabs have no
        // parent.
        Resources.Register("Prefeb/" + name, g);
        return g;
    }

    /// <summary>
    /// Pickups are 60×60 triggers, so balls pass through them and Ball.OnTriggerEnter2D collects
    /// them.
    /// </summary>
    static GameObject Pickup(string name, string tag) {
        GameObject g = Prefab(name, tag);
        g.AddComponent<UISprite>();
        BoxCollider2D box = g.AddComponent<BoxCollider2D>();
        box.size = new Vector2(60, 60);
        box.isTrigger = true;
        return g;
    }

    static GameObject Obj(string name, GameObject parent, float x = 0, float y = 0) {
        GameObject g = new GameObject(name);
        // Without a parent the object is a scene root, and x, y are world positions.
        if (parent != null) g.transform.SetParent(parent.transform);
        g.transform.localPosition = new Vector3(x, y, 0);
        return g;
    }

    static GameObject Label(string name, GameObject parent, float x = 0, float y = 0) {
        GameObject g = Obj(name, parent, x, y);
        g.AddComponent<UILabel>();
        return g;
    }

    static GameObject Button(string name, GameObject parent, Action onClick) {
        GameObject g = Obj(name, parent);
        g.AddComponent<UIButton>().onClick.Add(onClick);
        return g;
    }

    /// <summary>
    /// x and y place the box's centre; w and h are its full width and height.
    /// </summary>
    static void Wall(string name, GameObject parent, string tag, float x, float y, float w, float h) {
        GameObject g = Obj(name, parent, x, y);
        g.tag = tag;
        g.AddComponent<BoxCollider2D>().size = new Vector2(w, h);
    }
}
