/*
 * Drives the game's ad, store and Play Games code against the stubs: each test sets their switches
 * (no fill, platform, next-purchase approval, sign-in name), advances frames with Engine.Step or
 * Run, then asserts on GameGlobals, PlayerPrefs, UI objects and what the stubs recorded.
 * StartLevel and ReloadWithFailures wrap the frame steps that a scene load needs, since
 * SceneManager loads only at the end of a frame. The tests share static state through GameGlobals,
 * the ad handlers and the stubs' flags, so their assertions depend on those values at the start of
 * each test.
 */
using System.Collections.Generic;
using System.Linq;
using GoogleMobileAds.Api;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using Xunit;

public class AdsStoreTests : GameTest
{
    /// <summary>
    /// Looked up on every use, not cached, so after a reload it finds the UI root of the scene
    /// loaded then.
    /// </summary>
    InGameGuiHandler Gui => GameObject.FindGameObjectWithTag("UIRoot").GetComponent<InGameGuiHandler>();

    void StartLevel()
    {
        // The handler is added on each call, so calling StartLevel twice in one test would build
        // every later scene twice.
        SceneManager.sceneLoaded += (scene, mode) => Scenes.Build(scene.name);
        Levels.LoadLevel(0);
        // The first step ends with the level loaded, since loads happen at the end of a frame; the
        // second runs the new scene's first frame.
        Engine.Step();
        Engine.Step();
    }

    void ReloadWithFailures(int failures)
    {
        // Set one below the wanted count because the reload is expected to count one more failure,
        // which the assertion checks; for 6, the field is set to 5 and must read 6 after the
        // reload.
        GameGlobals.failedLevelCounter = failures - 1;
        Levels.ReloadLevel();
        Engine.Step();
        Engine.Step();
        Assert.Equal(failures, GameGlobals.failedLevelCounter);
    }

    [Fact]
    public void BannerShowsHidesAndStepsDownThroughSmallerSizes()
    {
        GoogleAdsHandler.ShowAds();
        Assert.Equal(AdSize.SmartBanner, GoogleAdsHandler.bannerViewTop.adSize);
        Assert.True(GoogleAdsHandler.bannerViewTop.isShowing);
        GoogleAdsHandler.HideAds();
        Assert.False(GoogleAdsHandler.bannerViewTop.isShowing);
        Engine.Step();
        GoogleAdsHandler.ShowAds();
        Assert.True(GoogleAdsHandler.bannerViewTop.isShowing);

        // Dropping the banner makes ShowAds create a new one; with noFill every request fails, so
        // the handler is expected to try smaller sizes on the following frames.
        GoogleAdsHandler.bannerViewTop = null;
        MobileAds.noFill = true;
        GoogleAdsHandler.ShowAds();
        List<AdSize> sizes = new List<AdSize>();
        for (int i = 0; i < 6; i++)
        {
            sizes.Add(GoogleAdsHandler.bannerViewTop.adSize);
            Engine.Step();
        }
        // Distinct keeps first-seen order, so this checks the order of sizes tried and that
        // nothing beyond Leaderboard is tried within six frames.
        Assert.Equal(new[] { AdSize.SmartBanner, AdSize.Banner, AdSize.IABBanner, AdSize.Leaderboard }, sizes.Distinct());
        Assert.False(GoogleAdsHandler.isAdmobBannerAvailable);

        // With showAds off, ShowAds is expected to create no banner at all.
        GameGlobals.showAds = false;
        GoogleAdsHandler.bannerViewTop = null;
        GoogleAdsHandler.ShowAds();
        Assert.Null(GoogleAdsHandler.bannerViewTop);
    }

    [Fact]
    public void FullScreenAdsShowAtMostEvery90SecondsWhileShowAds()
    {
        StartLevel();
        InGameScreenTransitionHandler transition = Gui.GetComponent<InGameScreenTransitionHandler>();
        // Right after the level starts no full-screen ad is expected, as 90 seconds have not yet
        // passed.
        transition.ShowFullScreenAds();
        Assert.Equal(0, GameGlobals.numberOfFullscreenAdsShown);

        Run(90f);
        transition.ShowFullScreenAds();
        Assert.Equal(1, GameGlobals.numberOfFullscreenAdsShown);
        // One frame after an ad the interval counts from that ad, so the count stays at 1.
        Engine.Step();
        transition.ShowFullScreenAds();
        Assert.Equal(1, GameGlobals.numberOfFullscreenAdsShown);

        // Moving the last-shown time far back clears the interval, so only showAds being false can
        // stop this ad.
        GameGlobals.timeLastFullScreenAdWasShown = -100f;
        GameGlobals.showAds = false;
        transition.ShowFullScreenAds();
        Assert.Equal(1, GameGlobals.numberOfFullscreenAdsShown);

        GameGlobals.showAds = true;
        // With AdMob unfilled after the re-request, the ad is expected to come from Unity Ads as
        // its "video" placement.
        MobileAds.noFill = true;
        GoogleAdsHandler.ForceInitInterstitialAd();
        Engine.Step();
        transition.ShowFullScreenAds();
        Assert.Equal(2, GameGlobals.numberOfFullscreenAdsShown);
        Assert.Equal(new[] { "video" }, Advertisement.shown);
    }

    [Fact]
    public void NoFillFromBothNetworksIsReportedOnce()
    {
        GameServer.GameService s = StartService();
        StartLevel();
        MobileAds.noFill = true;
        Advertisement.noFill = true;
        GoogleAdsHandler.ForceInitInterstitialAd();
        Engine.Step();
        InGameScreenTransitionHandler transition = Gui.GetComponent<InGameScreenTransitionHandler>();
        // Two calls with both networks unfilled must still produce a single NOFILL log on the
        // server.
        transition.ShowFullScreenAds();
        transition.ShowFullScreenAds();
        Engine.Step();
        Assert.True(GameGlobals.isLowFillRateAlreadyReported);
        Assert.Single(s.logs, l => l["logHeader"] == "ADS" && l["logData"] == "NOFILL");
    }

    [Fact]
    public void SkipLevelWithARewardVideo()
    {
        StartLevel();
        // Two failures are enough for the skip button while a reward ad is ready.
        ReloadWithFailures(2);
        Assert.True(Gui.uiButtonCheat.gameObject.activeSelf);
        Assert.True(Gui.uiLabelCheat.gameObject.activeSelf);

        Run(2f);
        Gui.OnCheatClicked();
        // The click is expected to spend the loaded reward ad; the next frame loads the following
        // level and resets levelsWithoutShowingAdsCounter to 0.
        Assert.False(GoogleAdsHandler.rewardAd.IsLoaded());
        Engine.Step();
        Assert.Equal("Tutorial_RollLeft", SceneManager.GetActiveScene().name);
        Assert.Equal(0, PlayerPrefs.GetInt("levelsWithoutShowingAdsCounter"));
    }

    [Fact]
    public void SkipLevelWithTappxWhenNoOtherAdIsReady()
    {
        // Both networks are unfilled before the level starts, so only the Tappx interstitial can
        // pay for the skip and six failures are needed.
        MobileAds.noFill = true;
        Advertisement.noFill = true;
        StartLevel();
        ReloadWithFailures(6);
        Run(2f);
        Assert.True(TappxManagerUnity.instance.isInterstitialAdAvailable);
        // Debug.Log writes to Console.Out in the stub, so swapping the process-wide writer
        // captures the click's log; it is put back before any assertion so a failing assert cannot
        // leave output redirected.
        System.IO.TextWriter console = System.Console.Out;
        System.IO.StringWriter log = new System.IO.StringWriter();
        System.Console.SetOut(log);
        Gui.OnCheatClicked();
        System.Console.SetOut(console);
        Assert.False(TappxManagerUnity.instance.isInterstitialAdAvailable);
        Assert.Single(log.ToString().Split('\n'), line => line.Contains("LevelSkipped"));
        Engine.Step();
        Assert.Equal("Tutorial_RollLeft", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void SkipButtonNeedsTwoFailuresWithAnAdOrSixWithout()
    {
        StartLevel();
        // One failure does not show the button, even with ads ready.
        ReloadWithFailures(1);
        Assert.False(Gui.uiButtonCheat.gameObject.activeSelf);

        // A desktop platform with every ad source empty: Tappx off, both networks unfilled and
        // both AdMob ads re-requested, so the button must stay hidden at 5 failures and show at 6.
        Engine.platform = RuntimePlatform.WindowsPlayer;
        TappxManagerUnity.instance.isInterstitialAdAvailable = false;
        MobileAds.noFill = true;
        Advertisement.noFill = true;
        GoogleAdsHandler.ForceInitInterstitialAd();
        GoogleAdsHandler.RewardAdRequestNewAd();
        ReloadWithFailures(5);
        Assert.False(Gui.uiButtonCheat.gameObject.activeSelf);
        ReloadWithFailures(6);
        Assert.True(Gui.uiButtonCheat.gameObject.activeSelf);
    }

    [Fact]
    public void AfterALevelUnpaidStoreFailsThePurchaseAndAnApprovedOneRemovesAds()
    {
        GameServer.GameService s = StartService();
        // Opening the menu, playing 3.5 seconds of the first level and returning brings up the
        // store as it appears after a level.
        LoadScene("Menu");
        Engine.Step();
        Object.FindObjectOfType<MainMenu>().OnStartLevelClicked();
        Run(3.5f);
        Gui.OnMainMenuClicked();
        Run(0.1f);
        MainMenu menu = Object.FindObjectOfType<MainMenu>();
        StoreHandler store = menu.storeHandler;
        // The price comes from UnityPurchasing.price, 0.99 unless a test changes it.
        Assert.Equal("REMOVE ADS = $0.99", store.uiLabelPrice.text);
        Assert.True(store.uiButtonRemoveAds.gameObject.activeSelf);
        Assert.True(store.uiButtonBuy.isEnabled);

        menu.OnOpenStore();
        // Without ApproveNextPurchase the store declines, so the failure label shows, the server
        // logs IAP_PURCHASE_FAILED and ads stay on.
        store.OnBuy();
        Engine.Step();
        Assert.True(store.uiLabelFailedPurchase.gameObject.activeSelf);
        Assert.Contains(s.logs, l => l["logHeader"] == "IAP_PURCHASE_FAILED");
        Assert.True(GameGlobals.showAds);

        // Approval covers only the next purchase, and ProcessPurchase runs inside OnBuy, so one
        // frame is enough for the panels to swap.
        UnityPurchasing.ApproveNextPurchase();
        store.OnBuy();
        Engine.Step();
        Assert.False(store.uiLabelFailedPurchase.gameObject.activeSelf);
        Assert.True(GameGlobals.isNoAdsIAPowned);
        Assert.False(GameGlobals.showAds);
        Assert.True(store.uiLabelThanksForPurchase.gameObject.activeSelf);
        Assert.Equal("REMOVE ADS = OWNED", store.uiLabelPrice.text);
        Assert.True(menu.uiPanelStorePanelSuccessful.gameObject.activeSelf);
        Assert.False(menu.uiPanelStorePanelBuy.gameObject.activeSelf);
    }

    [Fact]
    public void AdsOrBuyScreenSwapsAfterThePurchaseAndGoesOn()
    {
        Run(2f);
        GameObject screen = new GameObject("Ads Or Buy");
        StoreHandler store = screen.AddComponent<StoreHandler>();
        // Each public UILabel field of StoreHandler gets a child named after the field, so every
        // label the handler may touch exists before it starts on the next Step.
        foreach (var field in typeof(StoreHandler).GetFields().Where(f => f.FieldType == typeof(UILabel)))
        {
            field.SetValue(store, Scenes.Child<UILabel>(screen, field.Name));
        }
        store.uiButtonBuy = Scenes.Child<UIButton>(screen, "Buy");
        store.uiButtonRemoveAds = Scenes.Child<UIButton>(screen, "Remove Ads");
        store.uiGridMainButtons = Scenes.Child<UIGrid>(screen, "Grid");
        AdsOrBuyGuiHandler choice = screen.AddComponent<AdsOrBuyGuiHandler>();
        choice.panelQuestion = Scenes.Child<UIPanel>(screen, "Question");
        choice.panelPurchaseDone = Scenes.Panel(screen, "Done", false);
        Engine.Step();

        UnityPurchasing.ApproveNextPurchase();
        choice.OnBuy();
        Engine.Step();
        Assert.True(choice.panelPurchaseDone.gameObject.activeSelf);
        Assert.False(choice.panelQuestion.gameObject.activeSelf);

        // Going on after the purchase stores payment method 1 and loads the first tutorial level.
        choice.OnPurchaseSuccessful();
        Engine.Step();
        Assert.Equal(1, PlayerPrefs.GetInt("paymentMethodSelected"));
        Assert.Equal("Tutorial_RollLeft", SceneManager.GetActiveScene().name);
    }

    [Theory]
    [InlineData(900, "Rank 1")]
    [InlineData(1900, "Rank 2")]
    public void AchievementsAreReportedOnceWithTheirProgress(int rivalPoints, string rank)
    {
        // One rival entry on the total-time board: with 900 points the player is expected to rank
        // 1, with 1900 rank 2, which decides whether achievement 4 is reported.
        AddEntry(StartService(), GameGlobals.gameName + "_TotalTime_v1", "Ann", rivalPoints, "SE", "");
        // Android with a signed-in user sends progress to the Play Games stub; 21 unlocked levels,
        // 3 stars and 20 deaths are the saved progress it is computed from.
        Engine.platform = RuntimePlatform.Android;
        Social.localUser.Authenticate(success => { });
        for (int i = 0; i < 21; i++)
        {
            PlayerPrefs.SetInt(Levels.levelNames[i] + "_unlocked", 1);
        }
        for (int i = 0; i < 3; i++)
        {
            PlayerPrefs.SetInt(Levels.levelNames[i] + "_star", 1);
        }
        PlayerPrefs.SetInt("playerDeathCounter", 20);
        GoogleAdsHandler.ShowAds();

        StartLevel();
        // Holding right for four seconds, then failing the level, triggers the report.
        Rewired.ReInput.players.GetPlayer(0).SetAxis("Horizontal", 1);
        Run(4f);
        Assert.Equal(rank, Gui.GetComponent<LeaderboardHandler>().uiLabelRank.text);
        GameGlobals.LevelFailed();
        PlayGamesPlatform games = PlayGamesPlatform.Instance;
        for (int id = 1; id <= 5; id++)
        {
            // Achievements 1 to 5 must be reported, except 4, which needs rank 1.
            Assert.Equal(id != 4 || rank == "Rank 1", games.reportedProgress.ContainsKey("YOUR_ACHIEVEMENT_ID_" + id));
        }
        Assert.Equal(52, games.GetAchievement("YOUR_ACHIEVEMENT_ID_6").CurrentSteps);
        Assert.Equal(8, games.GetAchievement("YOUR_ACHIEVEMENT_ID_7").CurrentSteps);
        // An unlock is expected to set skipAdsDueToAchievementUnlock and hide the banner shown
        // earlier.
        Assert.True(GameGlobals.skipAdsDueToAchievementUnlock);
        Assert.False(GoogleAdsHandler.bannerViewTop.isShowing);

        GameGlobals.skipAdsDueToAchievementUnlock = false;
        // A second report with nothing new must leave the flag clear and the step counts
        // unchanged, so repeated reports add no steps twice.
        GameGlobals.ReportProgressToGoogle();
        Assert.False(GameGlobals.skipAdsDueToAchievementUnlock);
        Assert.Equal(52, games.GetAchievement("YOUR_ACHIEVEMENT_ID_6").CurrentSteps);
        Assert.Equal(8, games.GetAchievement("YOUR_ACHIEVEMENT_ID_7").CurrentSteps);
    }

    [Fact]
    public void NoStarsGiveNoStarProgress()
    {
        // One unlocked level and no stars: the star achievement stays at 0 and its unlock flag is
        // not written, while achievement 6 still gets 2 steps.
        Social.localUser.Authenticate(success => { });
        PlayerPrefs.SetInt(Levels.levelNames[0] + "_unlocked", 1);
        GameGlobals.ReportProgressToGoogle();
        Assert.Equal(0, PlayGamesPlatform.Instance.GetAchievement("YOUR_ACHIEVEMENT_ID_7").CurrentSteps);
        Assert.False(PlayerPrefs.HasKey("AchievementUnlocked_CgkIm--JobUVEAIQDA"));
        Assert.Equal(2, PlayGamesPlatform.Instance.GetAchievement("YOUR_ACHIEVEMENT_ID_6").CurrentSteps);
    }

    [Fact]
    public void PlayGamesScreensSignInAndOpen()
    {
        // A preset user name lets Authenticate succeed, so opening achievements signs in first;
        // shownScreens records each screen in order, with the endless-mode hall of fame opening
        // leaderboard 2.
        Engine.signInUserName = "Ace";
        LoadScene("Menu");
        Engine.Step();
        MainMenu menu = Object.FindObjectOfType<MainMenu>();
        menu.OnOpenAchivements();
        Assert.True(Social.localUser.authenticated);
        menu.OnOpenScoreBoard();

        StartLevel();
        GameGlobals.gameMode = GameModes.endless;
        Gui.OnViewHallOfFame();
        Assert.Equal(new[] { "achievements", "leaderboards", "leaderboard YOUR_LEADERBOARD_ID_2" }, PlayGamesPlatform.Instance.shownScreens);
    }

    [Fact]
    public void PlatformEventsReachTheirSubscribers()
    {
        List<string> raised = new List<string>();
        OSCommunication.ShowAds += (s, e) => raised.Add("ShowAds");
        OSCommunication.HideAds += (s, e) => raised.Add("HideAds");
        OSCommunication.RequestFullScreenAd += (s, e) => raised.Add("RequestFullScreenAd");
        OSCommunication.ShowFullScreenAd += (s, e) => raised.Add("ShowFullScreenAd");
        OSCommunication.RequestReview += (s, e) => raised.Add("RequestReview");
        OSCommunication.RequestUpdate += (s, e) => raised.Add("RequestUpdate");

        OSCommunication.FireShowAds();
        OSCommunication.FireHideAds();
        OSCommunication.FireRequestFullScreenAd();
        // FullScreenAdAvailable marks an ad available, and FireShowFullScreenAd is expected to use
        // it and clear isFullScreenViewed.
        OSCommunication.FullScreenAdAvailable();
        GameGlobals.isFullScreenViewed = true;
        OSCommunication.FireShowFullScreenAd();
        OSCommunication.FireRequestReview();
        OSCommunication.FireRequestUpdate();
        // With showAds off, this FireShowAds raises nothing, which is why ShowAds appears once in
        // the expected list.
        GameGlobals.showAds = false;
        OSCommunication.FireShowAds();

        Assert.Equal(new[] { "ShowAds", "HideAds", "RequestFullScreenAd", "ShowFullScreenAd", "RequestReview", "RequestUpdate" }, raised);
        Assert.False(GameGlobals.isFullScreenAdAvailable);
        Assert.False(GameGlobals.isFullScreenViewed);
    }
}
