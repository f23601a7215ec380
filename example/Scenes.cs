// The host's part of the Unity player: builds the objects that each scene and prefab holds, with the
// game's components and their fields linked as the scene files would link them. Art is left out
// (sprites are blank one-unit squares), and so are the button widgets: a button press is a call of
// the method NGUI would send it to.
using System.Collections.Generic;
using UnityEngine;

public static class Scenes
{
    /// <summary>
    /// These layers are set on the objects built below, and Register's collision matrix is written
    /// in terms of them.
    /// </summary>
    public const int PlayerLayer = 8;
    public const int CircleLayer = 9;
    public const int BulletLayer = 10;
    public const int BonusLayer = 11;
    public const int BonusBoundaryLayer = 12;
    public const int WallLayer = 13;
    public const int BombLayer = 14;

    /// <summary>
    /// Guards Register so a second call neither rebuilds the matrix nor registers the names again.
    /// </summary>
    private static bool registered;

    // The layer collision matrix, the prefabs and the scenes in build order.
    public static void Register()
    {
        if (registered) return;
        registered = true;
        // Every pair of the 32 layers is set to ignore first, so only the pairs switched back on
        // below can collide.
        for (int a = 0; a < 32; a++)
        {
            for (int b = 0; b < 32; b++) Physics2D.IgnoreLayerCollision(a, b, true);
        }
        // Circles meet the player, bullets, walls and bombs. Bullets, walls and bombs never meet
        // each other, and the player never meets walls.
        foreach (int other in new[] { PlayerLayer, BulletLayer, WallLayer, BombLayer })
        {
            Physics2D.IgnoreLayerCollision(CircleLayer, other, false);
        }
        // Bonuses meet only the player's BonusBoundary child, not the player's own collider or
        // anything else.
        Physics2D.IgnoreLayerCollision(BonusLayer, BonusBoundaryLayer, false);

        // Prefabs are registered by the names the scripts spawn them with, as Program.Drop spawns
        // "Bonus".
        EngineLoop.RegisterPrefab("PopupSystem", BuildPopupSystem);
        EngineLoop.RegisterPrefab("Bullet", BuildBullet);
        EngineLoop.RegisterPrefab("Circle", BuildCircle);
        EngineLoop.RegisterPrefab("Bonus", BuildBonus);
        // Both spin prefabs share one builder and differ only in their object name.
        EngineLoop.RegisterPrefab("SpinNumber", () => BuildSpinText("SpinNumber"));
        EngineLoop.RegisterPrefab("SpinText", () => BuildSpinText("SpinText"));
        EngineLoop.RegisterPrefab("CircleParticle", BuildCircleParticle);
        // The two bomb circles differ only in name and scale, 2 against 1.2.
        EngineLoop.RegisterPrefab("BombCircle", () => BuildBombCircle("BombCircle", 2f));
        EngineLoop.RegisterPrefab("SmallBombCircle", () => BuildBombCircle("SmallBombCircle", 1.2f));
        EngineLoop.RegisterPrefab("BombWave", BuildBombWave);
        EngineLoop.RegisterPrefab("SeekBullet", BuildSeekBullet);
        // Both effects are built the same way and differ in name and the lifeTime given to
        // DecalDestroyer, 2 against 6.
        EngineLoop.RegisterPrefab("PlayerParticleExplosion", () => BuildEffect("PlayerParticleExplosion", 2f));
        EngineLoop.RegisterPrefab("NuclearBomb", () => BuildEffect("NuclearBomb", 6f));

        // Program loads "Home" by this name first. The other names are the ones the scripts load.
        EngineLoop.RegisterScene("Home", BuildHome);
        EngineLoop.RegisterScene("Mode", BuildMode);
        EngineLoop.RegisterScene("QuickPlay", () => BuildWaiting<PvPQuickPlay>("QuickPlay"));
        // The friend screen has no search-again button, but it has a room-code label that quick
        // play lacks.
        EngineLoop.RegisterScene("Friend", () =>
        {
            PvPFriendPlay friend = BuildWaiting<PvPFriendPlay>("Friend", false);
            friend.roomCode = Label("RoomCode", friend.transform);
        });
        EngineLoop.RegisterScene("Game", BuildGame);
    }

    #region Helpers

    private static GameObject Obj(string name, Transform parent = null, bool active = true)
    {
        var go = new GameObject(name);
        // Passing false keeps the new object's local position, rotation and scale as they are
        // under the parent.
        if (parent != null) go.transform.SetParent(parent, false);
        // Activity is set after parenting, so objects made with active false, such as every popup,
        // start hidden until a script shows them.
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// Labels default to empty text, so a label that nothing has written yet is skipped by
    /// PrintScreen.
    /// </summary>
    private static UILabel Label(string name, Transform parent, string text = "")
    {
        UILabel label = Obj(name, parent).AddComponent<UILabel>();
        label.text = text;
        return label;
    }

    private static UISprite Sprite(string name, Transform parent)
    {
        return Obj(name, parent).AddComponent<UISprite>();
    }

    /// <summary>
    /// Popups start inactive, which is what PrintScreen's open-popup list reads through activeSelf.
    /// </summary>
    private static T Popup<T>(string name, Transform parent) where T : Component
    {
        return Obj(name, parent, false).AddComponent<T>();
    }

    // A blank sprite of the given size, with the renderer the scripts read bounds from.
    private static tk2dSprite Sprite2D(GameObject go, float size)
    {
        go.AddComponent<MeshRenderer>();
        tk2dSprite sprite = go.AddComponent<tk2dSprite>();
        // The size goes on the sprite's scale, so a size of 0.25 gives a quarter-unit sprite.
        sprite.scale = new Vector3(size, size, 1f);
        return sprite;
    }

    private static GameObject Camera2D(Transform parent)
    {
        GameObject cam = Obj("Main Camera", parent);
        // The tag is what makes Camera.main find this camera, which Program.Drag relies on.
        cam.tag = "MainCamera";
        // A size of 9.6 shows 19.2 units from top to bottom, with the bottom edge at -9.6.
        cam.AddComponent<Camera>().orthographicSize = 9.6f;
        // A top-level camera is set at z -10 itself. In the Game scene the rig carries that
        // offset, and the camera stays at its local origin.
        if (parent == null) cam.transform.position = new Vector3(0, 0, -10);
        return cam;
    }

    #endregion

    #region Prefabs

    /// <summary>
    /// Every part hangs directly under the PopupSystem root, so Program.Panel groups each HUD, PvP
    /// HUD or popup label under its own panel name.
    /// </summary>
    private static GameObject BuildPopupSystem()
    {
        GameObject root = Obj("PopupSystem");
        PopupSystem ps = root.AddComponent<PopupSystem>();
        Transform t = root.transform;

        GameObject hud = Obj("HUD", t);
        // The HUD's tweener is what Program.Panel checks, so HUD labels drop out of the screen
        // print while it is not shown. The PvP HUD works the same way.
        ps.hudTweens = new[] { hud.AddComponent<UITweener>() };
        ps.clock = Label("Clock", hud.transform);
        ps.score = Label("Score", hud.transform);
        ps.power = Label("Power", hud.transform);

        GameObject pvpHud = Obj("PvPHUD", t);
        ps.pvpHUDTweens = new[] { pvpHud.AddComponent<UITweener>() };
        ps.pvpClock = Label("PvPClock", pvpHud.transform);
        ps.pvpScore = Label("YourScore", pvpHud.transform);
        ps.pvpPower = Label("YourPower", pvpHud.transform);
        ps.pvpHp = Label("YourHp", pvpHud.transform);
        ps.pvpBonus = Sprite("YourBonus", pvpHud.transform);
        ps.pvpOptScore = Label("OpponentScore", pvpHud.transform);
        ps.pvpOptPower = Label("OpponentPower", pvpHud.transform);
        ps.pvpOptHp = Label("OpponentHp", pvpHud.transform);
        ps.pvpOptBonus = Sprite("OpponentBonus", pvpHud.transform);

        ps.countdown = Label("Countdown", t);
        // The countdown starts hidden, and PrintScreen leaves it out of the open-popup list.
        ps.countdown.gameObject.SetActive(false);
        ps.dragHandTutorial = Obj("DragHand", t, false);
        Label("DragHandHint", ps.dragHandTutorial.transform, "Drag to move");
        ps.clickHandTutorial = Obj("ClickHand", t, false);

        ps.endlessEndgamePopup = Popup<EndlessEndGamePopup>("EndlessEndGamePopup", t);
        ps.endlessEndgamePopup.score = Label("Score", ps.endlessEndgamePopup.transform);
        ps.endlessEndgamePopup.bestScore = Label("BestScore", ps.endlessEndgamePopup.transform);
        ps.endlessEndgamePopup.time = Label("Time", ps.endlessEndgamePopup.transform);

        ps.pvpEndgamePopup = Popup<PvPEndGamePopup>("PvPEndGamePopup", t);
        Transform pvpEnd = ps.pvpEndgamePopup.transform;
        // Both times and scores are labels under the popup, named for your side and the opponent's
        // side.
        ps.pvpEndgamePopup.labels = new[] { Label("YourTime", pvpEnd), Label("YourScore", pvpEnd), Label("OpponentTime", pvpEnd), Label("OpponentScore", pvpEnd) };
        // Both titles are named Title, so whichever one is active prints as Title with its own
        // text.
        ps.pvpEndgamePopup.youWinTitle = Label("Title", pvpEnd, "You win!").gameObject;
        ps.pvpEndgamePopup.youLoseTitle = Label("Title", pvpEnd, "You lose!").gameObject;

        ps.ratePopup = Popup<RatePopup>("RatePopup", t);
        Transform rate = ps.ratePopup.transform;
        ps.ratePopup.stars = new UISprite[5];
        // The five stars are named Star1 to Star5.
        for (int i = 0; i < 5; i++) ps.ratePopup.stars[i] = Sprite("Star" + (i + 1), rate);
        // The rate popup's buttons start hidden, with their label inside.
        ps.ratePopup.buttonGroup = Obj("Buttons", rate, false);
        ps.ratePopup.buttonLabel = Label("ButtonLabel", ps.ratePopup.buttonGroup.transform);

        ps.systemPopup = Popup<InfoPopup>("InfoPopup", t);
        ps.systemPopup.title = Label("Title", ps.systemPopup.transform);
        ps.systemPopup.content = Label("Content", ps.systemPopup.transform);
        // The two button groups are labels whose texts name the buttons, since button widgets are
        // not built. Both are named Buttons.
        ps.systemPopup.oneButton = Label("Buttons", ps.systemPopup.transform, "[OK]").gameObject;
        ps.systemPopup.twoButton = Label("Buttons", ps.systemPopup.transform, "[Yes] [No]").gameObject;

        ps.leaderBoardPopup = Popup<LeaderBoardPopup>("LeaderBoardPopup", t);
        Transform board = ps.leaderBoardPopup.transform;
        ps.leaderBoardPopup.rows = new RankItem[30];
        // Thirty rows start hidden, each with rank, name and best-score labels and an avatar
        // texture.
        for (int i = 0; i < 30; i++)
        {
            RankItem row = Obj("Row" + (i + 1), board, false).AddComponent<RankItem>();
            row.rank = Label("Rank", row.transform);
            row.name = Label("Name", row.transform);
            row.bestScore = Label("BestScore", row.transform);
            row.avatar = Obj("Avatar", row.transform).AddComponent<UITexture>();
            ps.leaderBoardPopup.rows[i] = row;
        }
        ps.leaderBoardPopup.yourRank = Label("YourRank", board);

        ps.inputPopup = Popup<InputPopup>("InputPopup", t);
        ps.inputPopup.content = Label("Content", ps.inputPopup.transform);
        ps.inputPopup.input = Obj("Input", ps.inputPopup.transform).AddComponent<UIInput>();

        ps.pausePopup = Popup<PausePopup>("PausePopup", t);
        Label("Title", ps.pausePopup.transform, "Paused");

        ps.feedbackPopup = Popup<FeedbackPopup>("FeedbackPopup", t);
        ps.feedbackPopup.content = Obj("Input", ps.feedbackPopup.transform).AddComponent<UIInput>();

        ps.sharePopup = Popup<SharePopup>("SharePopup", t);
        Label("Title", ps.sharePopup.transform, "Share with: [Facebook] [Other]");

        ps.savePopup = Popup<SavePopup>("SavePopup", t);
        Label("Title", ps.savePopup.transform, "Save me? [Watch video] [Close]");
        ps.savePopup.countdown = Label("Countdown", ps.savePopup.transform);

        // The survey is built in BuildSurvey, which returns its script for linking here.
        ps.surveyPopup = BuildSurvey(t);

        ps.loader = Popup<Loader>("Loader", t);
        ps.loader.message = Label("Message", ps.loader.transform);
        ps.loader.closeButton = Label("CloseButton", ps.loader.transform, "[Cancel]").gameObject;
        return root;
    }

    private static SurveyPopup BuildSurvey(Transform parent)
    {
        SurveyPopup survey = Popup<SurveyPopup>("SurveyPopup", parent);
        Transform t = survey.transform;
        // Only the first question is active at the start. The later questions are all named
        // Question and start hidden.
        survey.currentQuestion = Label("Question", t, "Will you keep playing? [Yes] [No] [Other] [Don't know]").gameObject;
        GameObject reason = Obj("Question", t, false);
        Label("Text", reason.transform, "Why not? [Too hard] [Too easy] [Bad control] [Bad graphic] [Other]");
        GameObject findout = Obj("Question", t, false);
        Label("Text", findout.transform, "How did you find the game? [Search] [Recommended] [Share] [Similar] [Other]");
        GameObject keyword = Obj("Question", t, false);
        Label("Text", keyword.transform, "What did you search for?");
        survey.keywordInput = Obj("KeywordInput", keyword.transform).AddComponent<UIInput>();
        // The Done button sits inside the keyword question and starts hidden even when that
        // question shows.
        survey.doneButton = Label("DoneButton", keyword.transform, "[Done]").gameObject;
        survey.doneButton.SetActive(false);
        GameObject suggest = Obj("Question", t, false);
        Label("Text", suggest.transform, "Any suggestion? [Next]");
        survey.suggestInput = Obj("SuggestInput", suggest.transform).AddComponent<UIInput>();
        GameObject thanks = Obj("Question", t, false);
        Label("Text", thanks.transform, "Thank you! [Send]");
        // Each follow-up list holds one question object, so each answer leads to exactly one next
        // question.
        survey.uninstallQuestionList = new[] { reason };
        survey.keepQuestionList = new[] { findout };
        survey.chPlaySellectQuestionList = new[] { keyword };
        survey.findoutSellectQuestionList = new[] { suggest };
        survey.suggestionSellectQuestionList = new[] { thanks };
        return survey;
    }

    private static GameObject BuildBullet()
    {
        GameObject go = Obj("Bullet");
        // On the bullet layer, the matrix lets bullets hit circles only.
        go.layer = BulletLayer;
        go.AddComponent<Rigidbody2D>();
        go.AddComponent<BoxCollider2D>();
        Sprite2D(go, 0.25f);
        go.AddComponent<Bullet>();
        return go;
    }

    private static GameObject BuildCircle()
    {
        GameObject go = Obj("Circle");
        go.layer = CircleLayer;
        // The Circle tag, layer and collider together make circles the only objects that meet the
        // player, bullets, walls and bombs.
        go.tag = "Circle";
        go.AddComponent<Rigidbody2D>();
        go.AddComponent<BoxCollider2D>();
        Sprite2D(go, 1f);
        Circle circle = go.AddComponent<Circle>();
        circle.heathTextMesh = Obj("HP", go.transform).AddComponent<tk2dTextMesh>();
        // The three particle children start hidden.
        circle.boundaryParticle = Obj("BoundaryParticle", go.transform, false).AddComponent<ParticleSystem>();
        circle.centerParticle = Obj("CenterParticle", go.transform, false).AddComponent<ParticleSystem>();
        circle.bonusParticle = Obj("BonusParticle", go.transform, false).AddComponent<ParticleSystem>();
        return go;
    }

    private static GameObject BuildBonus()
    {
        GameObject go = Obj("Bonus");
        go.layer = BonusLayer;
        go.AddComponent<Rigidbody2D>();
        // The collider matches the 0.6-unit sprite. On the bonus layer, it only touches the
        // player's 1.5-unit BonusBoundary box.
        go.AddComponent<BoxCollider2D>().size = new Vector2(0.6f, 0.6f);
        Sprite2D(go, 0.6f);
        go.AddComponent<Bonus>();
        return go;
    }

    private static GameObject BuildSpinText(string name)
    {
        GameObject go = Obj(name);
        go.AddComponent<tk2dTextMesh>();
        go.AddComponent<SpinNumber>();
        return go;
    }

    private static GameObject BuildCircleParticle()
    {
        GameObject go = Obj("CircleParticle");
        go.AddComponent<ParticleSystem>();
        CirclePartical particle = go.AddComponent<CirclePartical>();
        particle.shockWaveParticleSystem = Obj("ShockWave", go.transform).AddComponent<ParticleSystem>();
        // The particle object gets a DecalDestroyer with a lifetime of one second; the bombs use
        // 3, and the other effects 2 or 6.
        go.AddComponent<DecalDestroyer>().lifeTime = 1f;
        return go;
    }

    private static GameObject BuildBombCircle(string name, float scale)
    {
        GameObject go = Obj(name);
        go.layer = BombLayer;
        go.tag = "Bomb";
        // The bomb's scale is set on its transform, so the collider and the particles are scaled
        // with it.
        go.transform.localScale = new Vector3(scale, scale, 1f);
        go.AddComponent<CircleCollider2D>().radius = 0.0001f;
        go.AddComponent<ParticleSystem>().startLifetime = 2f;
        BombCircle bomb = go.AddComponent<BombCircle>();
        bomb.delayTunning = 0.2f;
        bomb.lifeTimeMutiTunning = 0.5f;
        go.AddComponent<DecalDestroyer>().lifeTime = 3f;
        return go;
    }

    private static GameObject BuildBombWave()
    {
        GameObject go = Obj("BombWave");
        go.layer = BombLayer;
        go.tag = "Bomb";
        go.AddComponent<Rigidbody2D>();
        // 10.8 units is the full width between the walls' inner edges, -5.4 to 5.4. The mesh size
        // gives the renderer the same bounds.
        go.AddComponent<BoxCollider2D>().size = new Vector2(10.8f, 1f);
        go.AddComponent<MeshRenderer>().meshSize = new Vector3(10.8f, 1f, 0f);
        go.AddComponent<tk2dSprite>();
        go.AddComponent<BombWave>();
        return go;
    }

    private static GameObject BuildSeekBullet()
    {
        GameObject go = Obj("SeekBullet");
        go.layer = BulletLayer;
        // Unlike Bullet, the seek bullet has no Rigidbody2D. Its line renderer sits on the same
        // object and is linked to the script.
        go.tag = "WeaponSeek";
        go.AddComponent<BoxCollider2D>();
        Sprite2D(go, 0.3f);
        go.AddComponent<SeekBullet>().lineRenderer = go.AddComponent<LineRenderer>();
        return go;
    }

    private static GameObject BuildEffect(string name, float lifeTime)
    {
        GameObject go = Obj(name);
        go.AddComponent<ParticleSystem>();
        go.AddComponent<DecalDestroyer>().lifeTime = lifeTime;
        return go;
    }

    #endregion

    #region Scenes

    private static void BuildHome()
    {
        Camera2D(null);
        GameObject home = Obj("Home");
        Label("Title", home.transform, "Home: [Play] [PvP] [Leaderboard] [Share] [Rate] [Remove ads] [Restore]");
        Purchaser purchaser = home.AddComponent<Purchaser>();
        // The consumable product list is empty, and the Home script gets this Purchaser linked.
        purchaser.kProductIDConsumable = new string[0];
        home.AddComponent<Home>().purchaser = purchaser;
        Obj("AlriRelAnalytic").AddComponent<AlriRelAnalytic>();

        ControlToggle toggle = Obj("ControlToggle").AddComponent<ControlToggle>();
        toggle.ControlDrag = Sprite("ControlDrag", toggle.transform);
        toggle.ControlTouch = Sprite("ControlTouch", toggle.transform);
        // Each control choice gets a 3D BoxCollider next to its sprite, and both are linked to the
        // toggle.
        toggle.ControlDragCol = toggle.ControlDrag.gameObject.AddComponent<BoxCollider>();
        toggle.ControlTouchCol = toggle.ControlTouch.gameObject.AddComponent<BoxCollider>();
    }

    private static void BuildMode()
    {
        Camera2D(null);
        GameObject mode = Obj("Mode");
        Label("Title", mode.transform, "PvP: [Quick play] [Create room] [Join room] [Back]");
        mode.AddComponent<PvPMode>();
    }

    // A friend room has no search-again button.
    private static T BuildWaiting<T>(string name, bool searchAgain = true) where T : PvPQuickPlay
    {
        Camera2D(null);
        GameObject go = Obj(name);
        Transform t = go.transform;
        T screen = go.AddComponent<T>();
        screen.yourAvartar = Obj("YourAvatar", t).AddComponent<UITexture>();
        screen.optAvartar = Obj("OpponentAvatar", t).AddComponent<UITexture>();
        screen.yourName = Label("YourName", t);
        screen.optName = Label("OpponentName", t);
        screen.yourBestScore = Label("YourBestScore", t);
        screen.optBestScore = Label("OpponentBestScore", t);
        screen.yourWin = Label("YourWin", t);
        screen.optWin = Label("OpponentWin", t);
        screen.yourOS = Label("YourOS", t);
        screen.optOS = Label("OpponentOS", t);
        screen.yourOSIcon = Sprite("YourOSIcon", t);
        screen.optOSIcon = Sprite("OpponentOSIcon", t);
        screen.backButton = Label("BackButton", t, "[Back]").gameObject;
        // The Loader label stands in the screen print for the searching indicator.
        screen.loader = Label("Loader", t, "(searching)").gameObject;
        if (searchAgain) screen.searchAgainButton = Label("SearchAgainButton", t, "[Search again]").gameObject;
        screen.contentMessage = Label("Message", t);
        screen.clock = Label("Clock", t);
        return screen;
    }

    private static void BuildGame()
    {
        GameObject rig = Obj("CameraRig");
        // The rig carries the z offset, so the child camera sits at its local origin.
        rig.transform.position = new Vector3(0, 0, -10);
        CameraFollow follow = rig.AddComponent<CameraFollow>();
        // The follow bounds let the rig move from x -0.5 to 0.5 and hold y at 0.
        follow.minXAndY = new Vector2(-0.5f, 0f);
        follow.maxXAndY = new Vector2(0.5f, 0f);
        Camera2D(rig.transform).AddComponent<CameraShake>();
        Obj("UICamera").AddComponent<tk2dUICamera>();

        GameObject world = Obj("World");
        world.AddComponent<ScreenMovement>().speed = 1f;
        for (int i = 0; i < 2; i++)
        {
            GameObject bg = Obj("Background" + i, world.transform);
            // The two backgrounds are stacked one BG_HIGH apart, starting at 0, under the World
            // object that carries ScreenMovement.
            bg.transform.position = new Vector3(0, i * ScreenMovement.BG_HIGH, 0);
            bg.AddComponent<MeshRenderer>().meshSize = new Vector3(10.8f, ScreenMovement.BG_HIGH, 0f);
            bg.AddComponent<tk2dSprite>();
            bg.AddComponent<Background>();
        }

        foreach (string side in new[] { "LeftSide", "RightSide" })
        {
            GameObject wall = Obj(side);
            wall.tag = side;
            wall.layer = WallLayer;
            // Walls centred at ±5.9 and one unit wide have inner edges at ±5.4, which leaves 10.8
            // units of play.
            wall.transform.position = new Vector3(side == "LeftSide" ? -5.9f : 5.9f, 0, 0);
            wall.AddComponent<BoxCollider2D>().size = new Vector2(1f, 40f);
        }

        BuildPlayer();
        Obj("CircleSpawner").AddComponent<CircleSpawner>();
        Obj("GameManager").AddComponent<GameManager>();
    }

    private static void BuildPlayer()
    {
        GameObject go = Obj("Player");
        go.tag = "Player";
        go.layer = PlayerLayer;
        // At y -7 the player sits 2.6 units above the camera's bottom edge at -9.6.
        go.transform.position = new Vector3(0, -7, 0);
        Transform t = go.transform;
        // The weapon tables are built in WeaponManager.Start, before the player's Start reads them.
        WeaponManager weapons = go.AddComponent<WeaponManager>();
        Sprite2D(go, 1f);
        // The 0.5 radius fits the one-unit sprite. Bonuses ignore this collider and meet the
        // BonusBoundary child instead.
        go.AddComponent<CircleCollider2D>().radius = 0.5f;
        Player player = go.AddComponent<Player>();
        go.AddComponent<PlayerController>();
        player.weaponManager = weapons;

        player.randomRayWeapon = Weapon<RandomRayWeapon>("RandomRayWeapon", t, WeaponType.RandomRay);
        player.divideRayWeapon = Weapon<DivideRayWeapon>("DivideRayWeapon", t, WeaponType.DevideRay);
        player.seekWeapon = Weapon<SeekWeapon>("SeekWeapon", t, WeaponType.Seek);
        player.laserWeapon = Weapon<LaserWeapon>("LaserWeapon", t, WeaponType.Laser);
        // The motor starts hidden and carries the Rotation that the rotate weapon is linked to.
        // The rotate weapon is a child of the motor, not of the player.
        GameObject motor = Obj("Motor", t, false);
        motor.AddComponent<MeshRenderer>();
        Rotation rotation = motor.AddComponent<Rotation>();
        player.rotateWeapon = Weapon<RotateWeapon>("RotateWeapon", motor.transform, WeaponType.Rotate);
        player.rotateWeapon.motor = rotation;
        player.laserMutilRays = Weapon<LaserMutilRays>("LaserMutilRays", t, WeaponType.MultiLaser);
        // The multi-laser starts hidden. It gets ten LineRenderer children, Ray0 to Ray9, as its
        // rays.
        player.laserMutilRays.gameObject.SetActive(false);
        player.laserMutilRays.color = Color.cyan;
        var rays = new List<LineRenderer>();
        for (int i = 0; i < 10; i++) rays.Add(Obj("Ray" + i, player.laserMutilRays.transform).AddComponent<LineRenderer>());
        player.laserMutilRays.lineRenderers = rays.ToArray();

        // The cooldown starts hidden. Program.PrintScreen reads its text mesh while it shows.
        GameObject coolDown = Obj("CoolDown", t, false);
        coolDown.AddComponent<tk2dTextMesh>();
        player.coolDown = coolDown.AddComponent<CoolDown>();
        player.heathTextMesh = Obj("HP", t).AddComponent<tk2dTextMesh>();
        player.boundaryParticle = Obj("BoundaryParticle", t, false);
        player.protectRing = Obj("ProtectRing", t, false);
        player.saw = Obj("Saw", t, false);
        player.powerUpParticle = Obj("PowerUpParticle", t, false).transform;

        // This box is the only part of the player on the bonus-boundary layer, so its 1.5 by 1.5
        // size sets how close a bonus must fall to be picked up.
        GameObject boundary = Obj("BonusBoundary", t);
        boundary.layer = BonusBoundaryLayer;
        player.bonusBoundaryBox = boundary.AddComponent<BoxCollider2D>();
        player.bonusBoundaryBox.size = new Vector2(1.5f, 1.5f);
    }

    private static T Weapon<T>(string name, Transform parent, WeaponType type) where T : Weapon
    {
        // Each weapon gets its type and the Shot_1 bullet sprite, and is then returned for linking
        // to the player's field.
        T weapon = Obj(name, parent).AddComponent<T>();
        weapon.weaponType = type;
        weapon.bulletSpriteID = BulletSpriteID.Shot_1;
        return weapon;
    }

    #endregion
}
