// Builds each scene's objects as the Unity scene holds them: the objects, their tags and the inspector
// fields the scripts read. Scenes are not part of the scripts, so this does the editor's part.
using UnityEngine;

/// <summary>
/// Every builder wires the scripts' inspector fields by plain assignment. Child&lt;T&gt; is the
/// building block: each named part becomes a new child object that carries one component and sits
/// on its parent's layer.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Called with the loaded scene's name, and the switch matches it exactly and case-sensitively.
    /// A name that is neither listed nor in Levels.levelNames builds nothing, so that scene stays
    /// empty.
    /// </summary>
    public static void Build(string sceneName)
    {
        switch (sceneName)
        {
            // Intro gets only the intro object. It has no main camera, no ball and no in-level
            // GUI.
            case "Intro":
                BuildIntro();
                break;
            case "Menu":
                BuildMenu();
                break;
            case "Endless_RollRight":
                BuildEndless();
                break;
            case "SurvivorFallingPlatforms":
                BuildSurvivor();
                break;
            case "Sports_Basketball":
                BuildBasketball();
                break;
            // Completed and ReviewGame share one builder. The flag picks which of the two panels
            // starts active: Completed shows Survey, ReviewGame shows Rate.
            case "Completed":
            case "ReviewGame":
                BuildSurvey(sceneName == "ReviewGame");
                break;
            default:
                // Array.IndexOf returns -1 for an absent name, so this is a membership test. Every
                // listed level gets the same generic layout, whatever its name.
                if (System.Array.IndexOf(Levels.levelNames, sceneName) >= 0)
                {
                    BuildStoryLevel();
                }
                break;
        }
    }

    /// <summary>
    /// The main menu: SetupGame; the UIRoot object with MainMenu, its panels, grids, labels, buttons,
    /// name input, fade and music, the store, the leaderboard, the level picker buttons, the pilot
    /// panel and the controller helpers; the menu ball beside it.
    /// </summary>
    public static MainMenu BuildMenu()
    {
        // Every builder except BuildSurvey creates a SetupGame component.
        new GameObject("Setup Game").AddComponent<SetupGame>();
        MainCamera(new Vector3(0, 0, -10));

        // The menu ball is built by hand rather than with Ball(). It gets no PlayerInput, bounce
        // sounds or mass setting, only the animation and PlayerSetSizeForMenu. Its collider radius
        // of 0.25 matches Ball's.
        GameObject ball = new GameObject("Menu Ball") { tag = "Player" };
        ball.AddComponent<Rigidbody2D>();
        ball.AddComponent<CircleCollider2D>().radius = 0.25f;
        ball.AddComponent<SpriteRenderer>();
        PlayerAnimation animation = ball.AddComponent<PlayerAnimation>();
        animation.regularSprite = Sprites("ball", 12);
        animation.regularDanger = Sprites("ballDanger", 12);
        ball.AddComponent<PlayerSetSizeForMenu>();

        // Child<T> copies this layer to every child made under root, so the whole menu UI tree
        // shares the UI layer.
        GameObject root = new GameObject("UI Root") { tag = "UIRoot", layer = LayerMask.NameToLayer("UI") };
        // Child<T> adds only one component, so the Camera is added separately. The camera is
        // placed at (1000, 1000, -10), far from the main camera and menu ball near the origin.
        UICamera uiCamera = Child<UICamera>(root, "Camera");
        uiCamera.gameObject.AddComponent<Camera>();
        uiCamera.transform.position = new Vector3(1000, 1000, -10);
        root.AddComponent<RewiredNGUI>();

        MainMenu menu = root.AddComponent<MainMenu>();
        menu.uiRoot = root.AddComponent<UIRoot>();
        menu.playerBall = ball;
        // Main stays active because new objects start active. Every other panel goes through Panel
        // with false and starts hidden.
        menu.uiPanelMain = Child<UIPanel>(root, "Main");
        menu.uiPanelSettings = Panel(root, "Settings", false);
        menu.uiPanelSelectLevel = Panel(root, "Select Level", false);
        menu.uiPanelSelectGameMode = Panel(root, "Select Game Mode", false);
        menu.uiPanelNumberOfPlayers = Panel(root, "Number Of Players", false);
        menu.uiPanelMoreGamesXbox = Panel(root, "More Games", false);
        menu.uiPanelReviewPanel = Panel(root, "Review", false);
        menu.uiPanelMainStorePanel = Panel(root, "Store", false);
        // Buy is left active inside the inactive Store panel, so it shows as soon as Store is
        // activated. Purchase Done starts hidden.
        menu.uiPanelStorePanelBuy = Child<UIPanel>(menu.uiPanelMainStorePanel.gameObject, "Buy");
        menu.uiPanelStorePanelSuccessful = Panel(menu.uiPanelMainStorePanel.gameObject, "Purchase Done", false);
        menu.uiPanelSetPlayerName = Panel(root, "Set Player Name", false);

        GameObject main = menu.uiPanelMain.gameObject;
        // This grid is shared: StoreHandler later receives it as uiGridMainButtons, and the Remove
        // Ads button is created inside it.
        menu.uiGridMain = Child<UIGrid>(main, "Buttons");
        GameObject mainButtons = menu.uiGridMain.gameObject;
        menu.uiButtonChatWithDev = Child<UIButton>(mainButtons, "Chat With Dev");
        menu.uiButtonAchievements = Child<UIButton>(mainButtons, "Achievements");
        menu.uiButtonMoreGames = Child<UIButton>(mainButtons, "More Games");
        menu.uiButtonStore = Child<UIButton>(mainButtons, "Store");
        menu.uiButtonFacebook = Child<UIButton>(mainButtons, "Facebook");
        menu.uiButtonNextSkinMain = Child<UIButton>(main, "Next Skin");
        // Stars Required is a child of the Locked widget, so hiding lockedContainer hides the
        // label with it.
        menu.lockedContainer = Child<UIWidget>(main, "Locked");
        menu.uiLabelStarsRequried = Child<UILabel>(menu.lockedContainer.gameObject, "Stars Required");
        menu.uiLabelVersion = Child<UILabel>(main, "Version");
        // Loading sits directly under root, not under Main, and starts inactive.
        menu.uiLabelLoading = Child<UILabel>(root, "Loading");
        menu.uiLabelLoading.gameObject.SetActive(false);
        menu.ui2DSpriteBackgroundScreenshot = Child<UI2DSprite>(root, "Background");
        menu.audioSourceMenuMusic = Child<AudioSource>(root, "Menu Music");
        // The fade runs alpha from 1, fully opaque, to 0. It gets a UIPanel of its own on the same
        // object.
        menu.tweenAlphaFadeOut = Child<TweenAlpha>(root, "Fade");
        menu.tweenAlphaFadeOut.gameObject.AddComponent<UIPanel>();
        menu.tweenAlphaFadeOut.from = 1;
        menu.tweenAlphaFadeOut.to = 0;
        // These two hint objects carry only their platform component. No field refers to them.
        Child<DisableOnNotXbox>(main, "Controller Hints");
        Child<DisableOnXboxOne>(main, "Touch And Mouse Hints");

        GameObject settings = menu.uiPanelSettings.gameObject;
        menu.uiGridSettings = Child<UIGrid>(settings, "Buttons");
        menu.uiLabelAudioState = Child<UILabel>(menu.uiGridSettings.gameObject, "Sound");
        menu.uiButtonChangePlayerName = Child<UIButton>(menu.uiGridSettings.gameObject, "Change Name");
        // Name Input lives under the Set Player Name panel, not under Settings. Its Label child is
        // stored on the menu and also set as the input's label, so both refer to the same UILabel.
        menu.uiInputPlayerName = Child<UIInput>(menu.uiPanelSetPlayerName.gameObject, "Name Input");
        menu.uiLabelPlayerName = Child<UILabel>(menu.uiInputPlayerName.gameObject, "Label");
        menu.uiInputPlayerName.label = menu.uiLabelPlayerName;

        GameObject levelGrid = Child<UIGrid>(menu.uiPanelSelectLevel.gameObject, "Levels").gameObject;
        // Builds two more pickers than there are level names. With 20 names, for example, it makes
        // Level 1 to Level 22 with levelIndex 0 to 21.
        for (int i = 0; i < Levels.levelNames.Length + 2; i++)
        {
            // Each picker also gets a UIButton and a Number label that no field holds, plus the
            // Lock and Star sprites it keeps.
            LevelPickerHandler picker = Child<LevelPickerHandler>(levelGrid, "Level " + (i + 1));
            picker.gameObject.AddComponent<UIButton>();
            Child<UILabel>(picker.gameObject, "Number");
            picker.levelIndex = i;
            picker.mainMenu = menu;
            picker.uiSpriteLevelLocked = Child<UISprite>(picker.gameObject, "Lock");
            picker.uiSpriteStar = Child<UI2DSprite>(picker.gameObject, "Star");
        }

        StoreHandler store = Child<StoreHandler>(root, "Store Handler");
        menu.storeHandler = store;
        // The Remove Ads button is created in the main button grid, but only the store holds a
        // reference to it.
        store.uiButtonRemoveAds = Child<UIButton>(mainButtons, "Remove Ads");
        store.uiGridMainButtons = menu.uiGridMain;
        GameObject buy = menu.uiPanelStorePanelBuy.gameObject;
        store.uiLabelPrice = Child<UILabel>(buy, "Price");
        store.uiButtonBuy = Child<UIButton>(buy, "Buy");
        store.uiButtonRestore = Child<UIButton>(buy, "Restore");
        // The Restore label is a child of the Restore button, so it hides and shows with the
        // button.
        store.uiLabelRestore = Child<UILabel>(store.uiButtonRestore.gameObject, "Label");
        store.uiLabelFailedPurchase = Child<UILabel>(buy, "Purchase Failed");
        store.uiLabelThanksForPurchase = Child<UILabel>(menu.uiPanelStorePanelSuccessful.gameObject, "Thanks");
        // Thanks is hidden on top of its Purchase Done panel already being inactive.
        store.uiLabelThanksForPurchase.gameObject.SetActive(false);

        // Both panels are created under Main. Leaderboard puts the handler on the Leaderboard
        // object and its scroll view, grid and labels under Leaderboard List.
        LeaderboardHandler leaderboard = Leaderboard(Child<UIPanel>(main, "Leaderboard").gameObject, Child<UIPanel>(main, "Leaderboard List").gameObject);
        // Leaderboard returns its handler, whose uiScrollView is the Scroll View just built under
        // Leaderboard List.
        leaderboard.uiScrollView.gameObject.AddComponent<SetScrollSensitivityDesktop>();

        // Pilot lives under Settings, and uiPanelParent points back at that Settings panel.
        UpdateNameHandler pilot = Child<UpdateNameHandler>(settings, "Pilot");
        pilot.uiPanelParent = menu.uiPanelSettings;
        pilot.uiPanelThis = Child<UIPanel>(pilot.gameObject, "Pilot Panel");
        pilot.pilotName = Child<UILabel>(pilot.uiPanelThis.gameObject, "Pilot Name");
        pilot.uiSpriteFlag = Child<UISprite>(pilot.uiPanelThis.gameObject, "Flag");
        pilot.uiContryLabel = Child<UILabel>(pilot.uiPanelThis.gameObject, "Country");
        // The atlas is a fresh prefab object kept out of the scene. The loop then adds nine sprite
        // entries that carry only a name.
        pilot.uiSpriteFlag.atlas = Prefab("Flags Atlas").AddComponent<UIAtlas>();
        foreach (string code in new[] { "br", "de", "es", "fi", "fr", "gb", "no", "se", "us" })
        {
            pilot.uiSpriteFlag.atlas.spriteList.Add(new UISpriteData { name = code });
        }

        // The Xbox manager also sits on root. It reuses MainMenu's Main panel and Version label,
        // and its Forced Sign In panel is the only one in the menu built active.
        XboxOneMainMenuGUIManager xbox = root.AddComponent<XboxOneMainMenuGUIManager>();
        xbox.uiPanelXboxForcedSignInPanel = Panel(root, "Forced Sign In", true);
        xbox.uiPanelMain = menu.uiPanelMain;
        xbox.uiLabelSignInText = Child<UILabel>(xbox.uiPanelXboxForcedSignInPanel.gameObject, "Sign In Text");
        xbox.uiLabelVersion = menu.uiLabelVersion;
        // Build ignores the returned menu. The return value is there only for callers that use
        // BuildMenu directly.
        return menu;
    }

    /// <summary>
    /// Endless run: the level builder with its pieces, flag and end piece, the camera that follows
    /// ahead of the ball, the distance measure, the right wall that endless removes, and the music.
    /// </summary>
    public static void BuildEndless()
    {
        new GameObject("Setup Game").AddComponent<SetupGame>();
        // MainCamera adds the Camera and CameraHandler; FollowPlayer is added to the same object
        // on top of them.
        MainCamera(new Vector3(0, 2, -10)).gameObject.AddComponent<FollowPlayer>();
        // A 2600-wide ground centred at x = 1240 spans x = -60 to 2540, with its top at y = 0.
        Block("Ground", new Vector3(1240, -0.5f, 0), new Vector2(2600, 1));
        // The wall is at x = 20 and is 1 wide and 20 high, so it covers y = -5 to 15.
        Block("Right Wall", new Vector3(20, 5, 0), new Vector2(1, 20)).AddComponent<RemoveRightBoundryOnEndless>();
        // The ball's centre at y = 0.25 with radius 0.25 puts its bottom on the ground's top edge
        // at y = 0.
        LevelBall(new Vector3(0, 0.25f, 0), 0).AddComponent<MeasureDistanceTravelled>();

        EndlessLevelBuilder builder = new GameObject("Level Builder").AddComponent<EndlessLevelBuilder>();
        // (char)('A' + i) names the pieces Piece A, Piece B and Piece C, and their Platform
        // children sit at local y = 3, 4 and 5.
        builder.levelPieces = new GameObject[3];
        for (int i = 0; i < builder.levelPieces.Length; i++)
        {
            builder.levelPieces[i] = Prefab("Piece " + (char)('A' + i));
            builder.levelPieces[i].tag = "Piece";
            Child<BoxCollider2D>(builder.levelPieces[i], "Platform").transform.localPosition = new Vector3(0, 3 + i, 0);
            // MakePrefab runs again on each finished piece, after its tag and Platform child are
            // set.
            Engine.MakePrefab(builder.levelPieces[i]);
        }
        builder.flag = Prefab("Flag");
        // SetParent with worldPositionStays false keeps (0, 2.8, 0) as the flag's local offset
        // inside the Flag prefab.
        Flag(new Vector3(0, 2.8f, 0)).transform.SetParent(builder.flag.transform, false);
        Engine.MakePrefab(builder.flag);
        builder.endPiece = Prefab("End Piece");
        // The end piece's collider is 1 by 20, the same size as the right wall.
        builder.endPiece.AddComponent<BoxCollider2D>().size = new Vector2(1, 20);
        // The GUI and music handlers are built but not kept. Scripts reach them through the scene.
        InGameGui();
        Music();
    }

    /// <summary>
    /// Survivor: the rising killer floor, the pooled tile groups spawned above the camera, the
    /// falling spikes, the start floor and four balls (PlayerInput removes those past the player
    /// count), the GUI and the music.
    /// </summary>
    public static void BuildSurvivor()
    {
        new GameObject("Setup Game").AddComponent<SetupGame>();
        // The Death-tagged killer floor is 20 wide at y = -5, well below the start floor, and its
        // body is kinematic.
        GameObject killer = Block("BottomKillerPlatform", new Vector3(0, -5, 0), new Vector2(20, 1), "Death");
        killer.AddComponent<Rigidbody2D>().isKinematic = true;
        killer.AddComponent<BottomPlatformSurvivorHandler>();
        Camera camera = MainCamera(new Vector3(0, 0, -10));
        // MainCamera always adds a CameraHandler, so GetComponent finds it here and hands it the
        // killer floor's transform.
        camera.GetComponent<CameraHandler>().bottomPlatformTransform = killer.transform;
        SurvivorFallingGameHandler spawner = camera.gameObject.AddComponent<SurvivorFallingGameHandler>();
        spawner.prefabsToSpawn = new GameObject[2];
        for (int i = 0; i < spawner.prefabsToSpawn.Length; i++)
        {
            spawner.prefabsToSpawn[i] = Prefab("Tile Group " + i);
            spawner.prefabsToSpawn[i].tag = "TileGroup";
            // -3 + 6 * i puts tile group 0's tile at local x = -3 and group 1's at x = 3.
            Child<BoxCollider2D>(spawner.prefabsToSpawn[i], "Tile").transform.localPosition = new Vector3(-3 + 6 * i, 0, 0);
            Engine.MakePrefab(spawner.prefabsToSpawn[i]);
        }
        Block("Start Floor", new Vector3(0, -0.5f, 0), new Vector2(6, 1));
        // The balls sit at x = -2.25, -0.75, 0.75 and 2.25, 1.5 apart. All four are inside the
        // 6-wide start floor, which spans x = -3 to 3.
        for (int i = 0; i < 4; i++)
        {
            LevelBall(new Vector3(-2.25f + 1.5f * i, 0.25f, 0), i);
        }

        AvoidanceHandler spikes = new GameObject("Spikes").AddComponent<AvoidanceHandler>();
        // The spike handler's start position is (-8, 12). The Spike prefab is tagged Death and
        // carries a 0.3 by 0.5 collider and FallMovementHandler.
        spikes.startPositionX = -8f;
        spikes.startPositionY = 12f;
        spikes.objectToSpawn = Prefab("Spike");
        spikes.objectToSpawn.tag = "Death";
        spikes.objectToSpawn.AddComponent<BoxCollider2D>().size = new Vector2(0.3f, 0.5f);
        spikes.objectToSpawn.AddComponent<FallMovementHandler>();
        InGameGui();
        Music();
    }

    /// <summary>The music handler with its intro loop, playing from the start, and main theme.</summary>
    public static MusicHandler Music()
    {
        // The intro loop is set to volume 0.2 and started here at build time. The main theme
        // source is created but left untouched.
        MusicHandler music = new GameObject("Music").AddComponent<MusicHandler>();
        music.audioSourceLoopingIntroMusic = Child<AudioSource>(music.gameObject, "Intro Loop");
        music.audioSourceLoopingIntroMusic.volume = 0.2f;
        music.audioSourceLoopingIntroMusic.Play();
        music.audioSourceMainMusic = Child<AudioSource>(music.gameObject, "Main Theme");
        return music;
    }

    /// <summary>
    /// Basketball: four balls (PlayerInput removes those past the player count), a moving hoop with
    /// its detectors and rim, the GUI with one scoreboard label per player, and the match handler.
    /// </summary>
    public static void BuildBasketball()
    {
        new GameObject("Setup Game").AddComponent<SetupGame>();
        // The camera is raised to y = 4 so the view takes in the hoop heights at y = 5.
        MainCamera(new Vector3(0, 4, -10));
        Block("Floor", new Vector3(0, -0.5f, 0), new Vector2(30, 1));
        for (int i = 0; i < 4; i++)
        {
            // These use Ball, not LevelBall, so they have no flag or death checks. They sit at x =
            // -6, -2, 2 and 6 on a floor spanning x = -15 to 15.
            GameObject ball = Ball(new Vector3(-6 + 4 * i, 0.25f, 0), i);
            ball.AddComponent<PlayerCheckGoal>().audioSourceScore = Child<AudioSource>(ball, "Score Sound");
            ball.AddComponent<PlayerSetBGColor>().spriteRendererBG = Child<SpriteRenderer>(ball, "Background");
        }

        GameObject hoop = new GameObject("Hoop");
        SportsMoveBasketballHoop mover = hoop.AddComponent<SportsMoveBasketballHoop>();
        mover.spriteRendererBackboard = Child<SpriteRenderer>(hoop, "Backboard");
        // The three hoop positions at x = -5, 0 and 5, y = 5, are separate root objects, not
        // children of the hoop.
        mover.hoopPositions = new Transform[3];
        for (int i = 0; i < mover.hoopPositions.Length; i++)
        {
            mover.hoopPositions[i] = new GameObject("Hoop Position " + i).transform;
            mover.hoopPositions[i].position = new Vector3(-5 + 5 * i, 5, 0);
        }
        // GoalDetector sits 0.5 above the hoop centre and GoalBottomDetector 0.5 below it. Both
        // are 1.2 by 0.3 triggers.
        Detector(hoop, "GoalDetector", new Vector3(0, 0.5f, 0));
        Detector(hoop, "GoalBottomDetector", new Vector3(0, -0.5f, 0));
        // The rim is a solid, non-trigger 0.2 collider centred at x = -0.8. It spans x = -0.9 to
        // -0.7, just past the detectors' left edge at -0.6.
        GameObject rim = Child<BoxCollider2D>(hoop, "Rim").gameObject;
        rim.tag = "BasketBallRimDetector";
        rim.transform.localPosition = new Vector3(-0.8f, 0, 0);
        rim.GetComponent<BoxCollider2D>().size = new Vector2(0.2f, 0.2f);

        // The score labels go into the Scoreboard panel, which InGameGui built inactive. Labels
        // named Player 1 to 4 get playerNumber 0 to 3.
        InGameGuiHandler gui = InGameGui();
        for (int i = 0; i < 4; i++)
        {
            UILabel score = Child<UILabel>(gui.uiPanelScoreboard.gameObject, "Score Player " + (i + 1));
            score.gameObject.AddComponent<UIHandlerPlayerScore>().playerNumber = i;
        }

        SportsGameHandler match = new GameObject("Sports Game Handler").AddComponent<SportsGameHandler>();
        match.matchStartsAudioSource = Child<AudioSource>(match.gameObject, "Match Starts");
        match.matchOverAudioSource = Child<AudioSource>(match.gameObject, "Match Over");
    }

    static void Detector(GameObject hoop, string tag, Vector3 localPosition)
    {
        // The tag argument is used both as the object's name and as its tag.
        BoxCollider2D detector = Child<BoxCollider2D>(hoop, tag);
        detector.gameObject.tag = tag;
        detector.isTrigger = true;
        detector.size = new Vector2(1.2f, 0.3f);
        detector.transform.localPosition = localPosition;
    }

    /// <summary>
    /// The game-completed survey (Completed) or the rating question alone (ReviewGame).
    /// </summary>
    public static GameCompletedSurveyHandler BuildSurvey(bool rateOnly)
    {
        // Only this builder has no SetupGame. Its root carries just the tag, the UI layer and a
        // camera child.
        GameObject root = new GameObject("UI Root") { tag = "UIRoot", layer = LayerMask.NameToLayer("UI") };
        Child<UICamera>(root, "Camera").gameObject.AddComponent<Camera>();
        GameCompletedSurveyHandler survey = root.AddComponent<GameCompletedSurveyHandler>();
        // The flag and its negation make exactly one of the two panels start active.
        survey.uiPanelSurvey = Panel(root, "Survey", !rateOnly);
        survey.uiPanelRate = Panel(root, "Rate", rateOnly);
        return survey;
    }

    /// <summary>
    /// A story level: setup, camera, floor, the player's ball, a star on the way and the flag at the
    /// end, and the in-level GUI.
    /// </summary>
    public static void BuildStoryLevel()
    {
        new GameObject("Setup Game").AddComponent<SetupGame>();
        // The camera at x = 6 sits between the ball at x = 0 and the flag at x = 12. That is also
        // where the star is.
        MainCamera(new Vector3(6, 2, -10));
        // A 40-wide floor centred at x = 8 spans x = -12 to 28 and covers the whole run.
        Block("Floor", new Vector3(8, -0.5f, 0), new Vector2(40, 1));
        LevelBall(new Vector3(0, 0.25f, 0), 0);
        Star(new Vector3(6, 0.5f, 0));
        Flag(new Vector3(12, 0.5f, 0));
        InGameGui();
    }

    /// <summary>
    /// Every main camera gets a CameraHandler, which BuildSurvivor relies on when it calls
    /// GetComponent.
    /// </summary>
    public static Camera MainCamera(Vector3 position)
    {
        GameObject cameraObject = new GameObject("Main Camera") { tag = "MainCamera" };
        cameraObject.transform.position = position;
        Camera camera = cameraObject.AddComponent<Camera>();
        cameraObject.AddComponent<CameraHandler>();
        return camera;
    }

    /// <summary>The ball with what a level adds: the flag and death checks and their sounds.</summary>
    public static GameObject LevelBall(Vector3 position, int playerNumber)
    {
        GameObject ball = Ball(position, playerNumber);
        PlayerCheckFlagHit flagHit = ball.AddComponent<PlayerCheckFlagHit>();
        flagHit.audioSourceLevelCompleted = Child<AudioSource>(ball, "Level Completed Sound");
        flagHit.audioSourceTimeExtended = Child<AudioSource>(ball, "Time Extended Sound");
        // Each level ball gets its own Ball Pop prefab, with an AudioSource added after Prefab has
        // registered it.
        GameObject pop = Prefab("Ball Pop");
        pop.AddComponent<AudioSource>();
        ball.AddComponent<PlayerCheckDeathHit>().gameObjectBallPop = pop;
        return ball;
    }

    public static GameObject Flag(Vector3 position)
    {
        GameObject flag = new GameObject("Flag") { tag = "Flag" };
        flag.transform.position = position;
        // The trigger keeps the BoxCollider2D's default size, since no size is set.
        BoxCollider2D trigger = flag.AddComponent<BoxCollider2D>();
        trigger.isTrigger = true;
        FlagAnimationHandler animation = flag.AddComponent<FlagAnimationHandler>();
        animation.flagObject = Child<SpriteRenderer>(flag, "Flag Cloth").gameObject;
        // endPosition is set to (0, 1, 0) on the animation handler, a unit above the zero vector.
        animation.endPosition = new Vector3(0, 1, 0);
        return flag;
    }

    public static GameObject Star(Vector3 position)
    {
        GameObject star = new GameObject("Star") { tag = "Star" };
        star.transform.position = position;
        star.AddComponent<CircleCollider2D>().isTrigger = true;
        star.AddComponent<SpriteRenderer>();
        // The shrink tween targets scale zero over 0.5 seconds. It starts disabled, and
        // StarHandler holds this same component.
        TweenScale shrink = star.AddComponent<TweenScale>();
        shrink.to = Vector3.zero;
        shrink.duration = 0.5f;
        shrink.enabled = false;
        StarHandler handler = star.AddComponent<StarHandler>();
        handler.tweenScale = shrink;
        // The collect sound is a prefab with an AudioSource, kept on the handler.
        handler.sfxStarCollected = Prefab("Star Collected Sound");
        handler.sfxStarCollected.AddComponent<AudioSource>();
        return star;
    }

    /// <summary>An object kept out of the scene, as an asset that scripts instantiate.</summary>
    public static GameObject Prefab(string name) => Engine.MakePrefab(new GameObject(name));

    /// <summary>
    /// The UIRoot-tagged in-level GUI: InGameGuiHandler, InGameScreenTransitionHandler and
    /// LeaderboardHandler with their panels, labels, buttons and tweens.
    /// </summary>
    public static InGameGuiHandler InGameGui()
    {
        GameObject gui = new GameObject("UI Root") { tag = "UIRoot", layer = LayerMask.NameToLayer("UI") };
        gui.AddComponent<UIRoot>();
        // The GUI root sits at (1000, 1000, 0). Its camera's local z of -10 puts it at (1000,
        // 1000, -10), the same spot the menu uses.
        gui.transform.position = new Vector3(1000, 1000, 0);
        GameObject uiCamera = Child<UICamera>(gui, "Camera").gameObject;
        uiCamera.transform.localPosition = new Vector3(0, 0, -10);
        uiCamera.AddComponent<Camera>();
        gui.AddComponent<AudioSource>();

        InGameGuiHandler handler = gui.AddComponent<InGameGuiHandler>();
        // In Game starts active. The five panels built through Panel start hidden.
        handler.uiPanelInGame = Child<UIPanel>(gui, "In Game");
        handler.uiPanelPause = Panel(gui, "Pause", false);
        handler.uiPanelLevelCompleted = Panel(gui, "Level Completed", false);
        handler.uiPanelHallOfFame = Panel(gui, "Hall Of Fame", false);
        handler.uiPanelChangeName = Panel(gui, "Change Name", false);
        handler.uiPanelScoreboard = Panel(gui, "Scoreboard", false);

        GameObject inGame = handler.uiPanelInGame.gameObject;
        handler.uiButtonCheat = Child<UIButton>(inGame, "Skip Level");
        handler.uiLabelCheat = Child<UILabel>(inGame, "Skip Level Explainer");
        handler.uiButtonPause = Child<UIButton>(inGame, "Pause");
        handler.uiLabelLevelTip = Child<UILabel>(inGame, "Level Tip");
        handler.uiLabelDistanceTime = Child<UILabel>(inGame, "Distance Time");
        handler.uiLabelEndlessTimer = Child<UILabel>(inGame, "Timer");
        // The touch buttons are placed at local (-4, -3) and (-2, -3) for rolling and (4, -3) for
        // jump. Their names are used as they stand.
        handler.uiButtonLeft = TouchButton(inGame, "Control - Roll Left Touch", new Vector3(-4, -3, 0));
        handler.uiButtonRight = TouchButton(inGame, "Control - Roll Righ Touch", new Vector3(-2, -3, 0));
        handler.uiButtonJump = TouchButton(inGame, "Control - Jump", new Vector3(4, -3, 0));
        handler.colorTimeLeftOK = Color.white;
        handler.colorTimeLeftDanger = Color.red;

        GameObject infoLabel = Prefab("Info Label");
        // The field holds the UILabel component, not the prefab GameObject.
        handler.prefabInfoLabel = infoLabel.AddComponent<UILabel>();
        infoLabel.AddComponent<MoveTransform>();

        GameObject completed = handler.uiPanelLevelCompleted.gameObject;
        handler.uiLabelGameOverTime = Child<UILabel>(completed, "Time");
        handler.uiLabelGameOverBestTime = Child<UILabel>(completed, "Best Time");
        handler.uiLabelGameOverTotalTime = Child<UILabel>(completed, "Total Time");
        handler.uiLabelGameOverNewRecord = Child<UILabel>(completed, "New Record");
        // The New Record label and the star sprite start hidden inside the already inactive Level
        // Completed panel.
        handler.uiLabelGameOverNewRecord.gameObject.SetActive(false);
        handler.uiSpriteStarCollected = Child<UI2DSprite>(completed, "Star Collected");
        handler.uiSpriteStarCollected.gameObject.SetActive(false);
        handler.uiButtonGameOverNextLevel = Child<UIButton>(completed, "Next Level");
        handler.uiButtonGameOverNextLevel.gameObject.AddComponent<UIKeyNavigation>();
        handler.uiButtonGameOverRestartLevel = Child<UIButton>(completed, "Restart Level");
        handler.audioSourceNewRecord = Child<AudioSource>(completed, "New Record Sound");

        InGameScreenTransitionHandler transition = gui.AddComponent<InGameScreenTransitionHandler>();
        transition.transitionObject = Child<UIPanel>(gui, "Transition").gameObject;
        // The fade runs from 1 to 0 in 0.5 seconds. Its onFinished list calls the transition
        // handler's FadeCompleted once the tween ends.
        TweenAlpha fade = transition.transitionObject.AddComponent<TweenAlpha>();
        fade.from = 1;
        fade.to = 0;
        fade.duration = 0.5f;
        fade.onFinished.Add(new EventDelegate(transition.FadeCompleted));

        // The handler goes on the GUI root, while its lists and labels sit under Hall Of Fame,
        // which starts inactive.
        Leaderboard(gui, handler.uiPanelHallOfFame.gameObject);
        return handler;
    }

    /// <summary>LeaderboardHandler on the owner, its list and labels on the panel.</summary>
    public static LeaderboardHandler Leaderboard(GameObject owner, GameObject panel)
    {
        LeaderboardHandler leaderboard = owner.AddComponent<LeaderboardHandler>();
        GameObject row = Prefab("High Score Row");
        // The row prefab gets four labels named by this loop plus a flag sprite. MakePrefab then
        // runs again on the finished row.
        foreach (string label in new[] { "rankLabel", "nameLabel", "timeLabel", "levelsCompleted" })
        {
            Child<UILabel>(row, label);
        }
        Child<UISprite>(row, "flag");
        Engine.MakePrefab(row);
        leaderboard.highScoreItemGameObject = row;
        leaderboard.uiScrollView = Child<UIScrollView>(panel, "Scroll View");
        leaderboard.uiHighScoreGrid = Child<UIGrid>(leaderboard.uiScrollView.gameObject, "Grid");
        // UICenterOnChild goes on the same grid object the leaderboard fills.
        leaderboard.uiHighScoreGrid.gameObject.AddComponent<UICenterOnChild>();
        leaderboard.uILabelLeaderboardHeader = Child<UILabel>(panel, "Header");
        leaderboard.uiLabelRank = Child<UILabel>(panel, "Rank");
        leaderboard.uiLabelLeaderboardStatus = Child<UILabel>(panel, "Status");
        leaderboard.uiLabelExplainerTexttimeLabel = Child<UILabel>(panel, "Time Explainer");
        leaderboard.uiLabelExplainerTextCompleteLevels = Child<UILabel>(panel, "Levels Explainer");
        leaderboard.uiButtonChangeLeaderboardSortingMode = Child<UIButton>(panel, "Sorting");
        leaderboard.uiLabelButtonChangeLeaderboardSortingMode = Child<UILabel>(leaderboard.uiButtonChangeLeaderboardSortingMode.gameObject, "Label");
        leaderboard.uiLabelNextLeaderboardButtonLabel = Child<UILabel>(panel, "Next List");
        leaderboard.uiGridChangeListTypeAndSorting = Child<UIGrid>(panel, "List Buttons");
        leaderboard.audioSourceClickSFX = Child<AudioSource>(panel, "Click");
        return leaderboard;
    }

    public static UIPanel Panel(GameObject parent, string name, bool active)
    {
        // Child returns the UIPanel, and SetActive then toggles its whole object, children
        // included.
        UIPanel panel = Child<UIPanel>(parent, name);
        panel.gameObject.SetActive(active);
        return panel;
    }

    /// <summary>A touch button: NGUI button with the 3D box that touches are cast against.</summary>
    public static UIButton TouchButton(GameObject parent, string name, Vector3 localPosition)
    {
        UIButton button = Child<UIButton>(parent, name);
        button.transform.localPosition = localPosition;
        // A 3D BoxCollider with its default size is added alongside the NGUI button.
        button.gameObject.AddComponent<BoxCollider>();
        return button;
    }

    /// <summary>SetupGame and IntroHandler on one object, with the NGUI camera below it.</summary>
    public static GameObject BuildIntro()
    {
        GameObject intro = new GameObject("Intro");
        intro.AddComponent<SetupGame>();
        // IntroHandler shares the object with SetupGame. The three store sprites and the UI camera
        // are its children.
        IntroHandler introHandler = intro.AddComponent<IntroHandler>();
        introHandler.uiSpriteWinStore = Child<UISprite>(intro, "Win Store");
        introHandler.uiSpriteGooglePlayStore = Child<UISprite>(intro, "Google Play Store");
        introHandler.uiSpriteAppleStore = Child<UISprite>(intro, "Apple Store");
        UICamera uiCamera = Child<UICamera>(intro, "UI Camera");
        uiCamera.gameObject.AddComponent<Camera>();
        return intro;
    }

    /// <summary>
    /// A Player-tagged ball as a level holds it: body, collider, sprite, Rewired input for its player
    /// number, the skin animation and the bounce sounds. The wall check sees the Default layer.
    /// </summary>
    public static GameObject Ball(Vector3 position, int playerNumber = 0)
    {
        GameObject ball = new GameObject("Player " + playerNumber) { tag = "Player" };
        ball.transform.position = position;
        // The body's mass is set to 4, while the menu ball keeps its default.
        ball.AddComponent<Rigidbody2D>().mass = 4f;
        ball.AddComponent<CircleCollider2D>().radius = 0.25f;
        ball.AddComponent<SpriteRenderer>();
        PlayerInput input = ball.AddComponent<PlayerInput>();
        input.playerNumber = playerNumber;
        // 1 << 0 equals 1, a mask with only bit 0 set.
        input.layerMaskWallCheck = 1 << 0;
        PlayerAnimation animation = ball.AddComponent<PlayerAnimation>();
        // Each call to Sprites makes fresh arrays, so no two balls share sprite arrays.
        animation.regularSprite = Sprites("ball", 12);
        animation.regularDanger = Sprites("ballDanger", 12);
        BallBounceSFXHandler bounce = ball.AddComponent<BallBounceSFXHandler>();
        // The array holds Bounce 1 first and Bounce 2 second.
        bounce.audioSourceBounce = new[] { Child<AudioSource>(ball, "Bounce 1"), Child<AudioSource>(ball, "Bounce 2") };
        return ball;
    }

    /// <summary>A solid block: a floor, a wall or a platform, with its sprite.</summary>
    public static GameObject Block(string name, Vector3 center, Vector2 size, string tag = "Untagged")
    {
        GameObject block = new GameObject(name) { tag = tag };
        block.transform.position = center;
        // center sets the position, so the block spans center ± size / 2. The floor at (0, -0.5)
        // with size (30, 1), for example, has its top at y = 0.
        block.AddComponent<BoxCollider2D>().size = size;
        block.AddComponent<SpriteRenderer>();
        return block;
    }

    /// <summary>Blank placeholder sprites: the art is not part of the scripts.</summary>
    public static Sprite[] Sprites(string name, int count)
    {
        // Names run name + i, so count 12 gives ball0 to ball11. A count of 0 gives an empty
        // array, and a negative count throws.
        Sprite[] sprites = new Sprite[count];
        for (int i = 0; i < count; i++)
        {
            sprites[i] = new Sprite { name = name + i };
        }
        return sprites;
    }

    /// <summary>A new child object carrying one component.</summary>
    public static T Child<T>(GameObject parent, string name) where T : Component
    {
        GameObject child = new GameObject(name);
        // SetParent with false keeps the child's default local transform, so the child starts at
        // its parent's origin.
        child.transform.SetParent(parent.transform, false);
        // The layer is copied once, at creation. Changing the parent's layer later does not reach
        // children already made.
        child.layer = parent.layer;
        return child.AddComponent<T>();
    }
}
