using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using UnityEngine.Analytics;
using UnityEngine.Advertisements;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;
using System;

public class InGameGuiHandler : MonoBehaviour {
    #region Variables
    // Panels 
    [Header("Panels")]
    public UIPanel uiPanelPause;
    public UIPanel uiPanelInGame;
    public UIPanel uiPanelHallOfFame;
    public UIPanel uiPanelChangeName;
    public UIPanel uiPanelLevelCompleted;
    public UIPanel uiPanelScoreboard;

    // In game buttons
    [Header("In game buttons")]
    public UIButton uiButtonCheat;
    public UILabel uiLabelCheat;
    public UIButton uiButtonPause;
    private bool isCheatButtonPressed = false;

    // In game labels
    [Header("In game labels")]
    public UILabel uiLabelLevelTip;
    public UILabel uiLabelDistanceTime;

    // Info labels
    [Header("Infolabels")]
    public UILabel prefabInfoLabel;
    private UILabel[] uiLabelsInfoLabelPool;
    int poolIndexInfoLabel = 0;

    // Endless UI in game
    [Header("Endless UI in game")]
    public UILabel uiLabelEndlessTimer;

    // Game over shared
    [Header("Game over shared")]
    private bool startEndScoreFadeIn = false;
    float enabledButtonsAfterAlphaIsReached = 0.4f;
    float hideAdsDelay = 4;

    // Level UI gameover
    [Header("Level UI gameover")]
    public UILabel uiLabelGameOverTime;
    public UILabel uiLabelGameOverBestTime;
    public UILabel uiLabelGameOverTotalTime;
    public UILabel uiLabelGameOverNewRecord;
    public UI2DSprite uiSpriteStarCollected;
    public UIButton uiButtonGameOverNextLevel;
    public UIButton uiButtonGameOverRestartLevel;
    public AudioSource audioSourceNewRecord;
    PlayerInput playerInput;

    // Endless color settings
    [Header("Endless color settings")]
    public Color colorTimeLeftOK;
    public Color colorTimeLeftDanger;

    // Touch buttons
    [Header("Touch buttons")]
    public UIButton uiButtonLeft;
    public UIButton uiButtonRight;
    public UIButton uiButtonJump;

    UICamera uiCamera;
    private bool levelCompletedFadeInStarted = false;
    private bool isTimerStarted = false;
    private bool ignoreEndLevelButtons = false;
    private InGameScreenTransitionHandler inGameScreenTransitionHandler;
    private LeaderboardHandler leaderboardHandler;
    Rewired.Player player;

   
    #endregion

    #region Start up
    void Awake()
    {
        uiCamera = gameObject.GetComponentInChildren<UICamera>();
        player = Rewired.ReInput.players.GetPlayer(0);

        // Console and controller players never have the end-level buttons unlocked by a click. The
        // fade in Update still unlocks them.
        if (GameGlobals.isConsole)
        {
            uiCamera.useMouse = false;
            Cursor.lockState = CursorLockMode.Locked;
            Cursor.visible = false;
		ignoreEndLevelButtons = true;
        }

        if (Input.GetJoystickNames().Length > 0)
        {
            ignoreEndLevelButtons = true;
        }
        // This matches the 35 second endless countdown set when the timer starts.
        uiLabelEndlessTimer.text = "35";
        inGameScreenTransitionHandler = gameObject.GetComponent<InGameScreenTransitionHandler>();
        leaderboardHandler = GetComponent<LeaderboardHandler>();
    }

    void Start()
    {
        CGUtils.DebugLog("GUI Start, GameGlobals.failedLevelCounter=" + GameGlobals.failedLevelCounter);
       

        
        // Admob
        OSCommunication.FireRequestFullScreenAd();
        OSCommunication.FireHideAds();
        GoogleAdsHandler.HideAds();

        if (GameGlobals.isConsole)
        {
            uiCamera.useMouse = false;
            Cursor.lockState = CursorLockMode.Locked;
            Cursor.visible = false;
        }

        

        if (!Advertisement.isInitialized)
        {
            Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID", false);
            CGUtils.DebugLog("Unity Advertisement was not Initialize");
        }
        else
        {
            CGUtils.DebugLog("Unity Advertisement is Initialize");
        }

        if (Application.platform != RuntimePlatform.WindowsPlayer)
        {
            TappxManagerUnity.instance.loadInterstitial(false);
        }
        

        if (GameGlobals.isDesktop || GameGlobals.isConsole)
        {
            ignoreEndLevelButtons = true;
        }

        // This needs an object tagged "Player" in the scene, or the lookup fails here.
        playerInput = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerInput>();

        GoogleAdsHandler.InitRewardAd();
        GoogleAdsHandler.InitInterstitialAd();

        
        // Cheat button
        uiButtonCheat.gameObject.SetActive(false);
        uiLabelCheat.gameObject.SetActive(false);

        // Touch controls
        if (!GameGlobals.isTouchUsed)
        {
            uiButtonLeft.gameObject.SetActive(false);
            uiButtonRight.gameObject.SetActive(false);
            uiButtonJump.gameObject.SetActive(false);
        } else
        {
            uiButtonLeft.gameObject.SetActive(true);
            uiButtonRight.gameObject.SetActive(true);
            uiButtonJump.gameObject.SetActive(true);
        }

        if (GameGlobals.isPremiumVersion && !GameGlobals.isTouchUsed)
        {
            uiButtonPause.gameObject.SetActive(false);
        } else
        {
            if (GameGlobals.showAds)
            {
                // After three or more failed attempts, hideAdsDelay is set to 0.
                if (GameGlobals.failedLevelCounter > 2)
                {
                    hideAdsDelay = 0;
                }
            }
        }


        bool isAvailableAd = false;
        if (Advertisement.IsReady() ||
               Advertisement.IsReady("rewardedVideo") ||
               GoogleAdsHandler.IsRewardAdAvailable() ||
                GoogleAdsHandler.IsInterstitialAdAvailable() ||
               TappxManagerUnity.instance.isInterstitialAdAvailable
           )
        {
            isAvailableAd = true;
        }
        

        if (isAvailableAd)
        {


            // The skip-level button appears from the third failure onward, but only when some ad
            // network reports an ad ready.
            if (GameGlobals.failedLevelCounter > 1)
            {
                uiButtonCheat.gameObject.SetActive(true);
            }

            // The PlayerPrefs key makes the explanatory cheat label show once per install, not
            // every level.
            if (!PlayerPrefs.HasKey("cheatLabelDisplayed"))
            {
                if (GameGlobals.failedLevelCounter > 1)
                {

                    uiLabelCheat.gameObject.SetActive(true);
                    PlayerPrefs.SetInt("cheatLabelDisplayed", 1);
                    GoogleAdsHandler.HideAds();
                    OSCommunication.FireHideAds();


                }
            }
        }

        // After more than five failures, non-premium players get the skip button even when no ad
        // is ready.
        if (GameGlobals.failedLevelCounter > 5 && !GameGlobals.isPremiumVersion)
        {
            uiButtonCheat.gameObject.SetActive(true);

            if (!PlayerPrefs.HasKey("cheatLabelDisplayed"))
            {
                if (GameGlobals.failedLevelCounter > 5)
                {

                    uiLabelCheat.gameObject.SetActive(true);
                    PlayerPrefs.SetInt("cheatLabelDisplayed", 1);
                    GoogleAdsHandler.HideAds();
                   


                }
            }
                
        }

        // Handle in game music
        if (PlayerPrefs.GetInt("AudioOff") == 1)
        {
            AudioListener.volume = 0;
        }

        // Sports scoreboard panel
        if (GameGlobals.gameMode == GameModes.sports)
        {
            uiPanelScoreboard.gameObject.SetActive(true);
        } else
        {
            uiPanelScoreboard.gameObject.SetActive(false);
        }

        // Endless counter
        if (GameGlobals.gameMode == GameModes.endless || GameGlobals.gameMode == GameModes.sports)
        {
            uiLabelEndlessTimer.gameObject.SetActive(true);
        } else
        {
            uiLabelEndlessTimer.gameObject.SetActive(false);
        }
 
        uiLabelLevelTip.text = CGUtils.GetLeveTipText(SceneManager.GetActiveScene().name);

        uiButtonGameOverNextLevel.GetComponent<UIKeyNavigation>().startsSelected = true;

        CreatePools();

    
    }

    private void CreatePools()
    {
        // Twenty labels are reused round-robin. A 21st active label takes over the oldest one,
        // even if it is still showing.
        uiLabelsInfoLabelPool = new UILabel[20];

        for (int i = 0; i < uiLabelsInfoLabelPool.Length; i++)
        {
            uiLabelsInfoLabelPool[i] = NGUITools.AddChild(uiPanelInGame.gameObject, prefabInfoLabel.gameObject).GetComponent<UILabel>();
            uiLabelsInfoLabelPool[i].gameObject.SetActive(false);
        }
    }


    void Update()
    {
   

        // Set audio (pauses at fullscreen)
        if (GameGlobals.isFullScreenAdBeeingViewed)
        {
            AudioListener.volume = 0;
        } else if (PlayerPrefs.GetInt("AudioOff") == 0)
        {
            AudioListener.volume = 1;
        } else if (PlayerPrefs.GetInt("AudioOff") ==  1)
        {
            AudioListener.volume = 0;
        }

        // Fullscreen ad closed
        if (GameGlobals.isFullScreenViewed)
        {
            // The flag is cleared before anything else, so the next fullscreen ad request and the
            // level skip happen once per closed ad.
            GameGlobals.isFullScreenViewed = false;
            OSCommunication.FireRequestFullScreenAd();
            // A level skip waits for the ad to close only when the player pressed the cheat
            // button.
            if (isCheatButtonPressed)
            {
                GameGlobals.LoadNextLevel();
            }
        }

        // Pause
        if (player.GetButtonDown("Pause"))
        {
            OnPauseResume();
        }

      

        // Counter  Survivor
        if (GameGlobals.gameMode == GameModes.survivor || GameGlobals.gameMode == GameModes.normal)
        {
            // The timer starts on the first player input, not on scene load.
            if (!isTimerStarted && GameGlobals.isInitalInputPressed)
            {
                isTimerStarted = true;
                uiLabelDistanceTime.text = "0.00";
                GameGlobals.startingTime = Time.time;
                // The level tip stays visible for 2 seconds after the first input.
                Invoke("HideLevelTip", 2);

            } else if (GameGlobals.gameState == GameState.running && isTimerStarted)
            {

                GameGlobals.totalTime = (Time.time - GameGlobals.startingTime);

                // Normal mode counts down from 1000 with elapsed seconds, clamped to 0..1000. For
                // example, 12.4 s gives 988, and anything past 1000 s shows 0.
                int displayScore = Mathf.RoundToInt(1000 - GameGlobals.totalTime);
                displayScore = Mathf.Clamp(displayScore, 0, 1000);
                uiLabelDistanceTime.text = Levels.CovertLevelScoreToTime(displayScore);
            }


        } else if (GameGlobals.gameMode == GameModes.endless)
        {
            if (GameGlobals.distanceTravelled > 0)
            {
                uiLabelDistanceTime.text = (int)GameGlobals.distanceTravelled + "m";
            }

            if (!isTimerStarted && GameGlobals.isInitalInputPressed)
            {
                isTimerStarted = true;
                uiLabelEndlessTimer.gameObject.SetActive(true);
                GameGlobals.startingTime = Time.time;
                GameGlobals.endTime = GameGlobals.startingTime + 35;
                Invoke("HideLevelTip", 2);

            }
            else if (GameGlobals.gameState == GameState.running && isTimerStarted)
            {

                // Despite its name, this value is the time remaining until endTime. It reaches
                // zero 35 seconds after the first input.
                float timeSinceStarted = GameGlobals.endTime - Time.time;
                if (timeSinceStarted > 0)
                {
                    uiLabelEndlessTimer.text = Mathf.RoundToInt(timeSinceStarted).ToString();
                }
                else
                {
                    GameObject player = GameObject.FindGameObjectWithTag("Player");
                    if (player != null)
                    {
                        // Making the body static freezes the player in place before the level is
                        // marked failed.
                        player.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Static;
                    }

                    GameGlobals.LevelFailed();
                }

                // Under 5 seconds left, the timer switches to the danger color. It is re-evaluated
                // every frame while running.
                if (timeSinceStarted < 5)
                {
                    uiLabelEndlessTimer.color = colorTimeLeftDanger;
                }
                else
                {
                    uiLabelEndlessTimer.color = colorTimeLeftOK;
                }
            }


        }

        // Normal mode shows results only on a successful finish; other modes show them whenever
        // the level is completed, whatever the outcome.
        if (GameGlobals.gameMode  == GameModes.normal && GameGlobals.gameState == GameState.levelCompleted && GameGlobals.levelOutcome == LevelOutcome.success ||
            GameGlobals.gameMode != GameModes.normal && GameGlobals.gameState == GameState.levelCompleted
            )
        { 
            // The levelCompletedFadeInStarted guard makes the per-mode completion handlers run
            // once, so scores are saved and leaderboards called only once per level.
            if (!uiPanelLevelCompleted.gameObject.activeInHierarchy && !levelCompletedFadeInStarted)
            {
                uiPanelLevelCompleted.alpha = 0;
                uiPanelHallOfFame.alpha = 0;
                uiPanelInGame.gameObject.SetActive(false);
                
                uiPanelLevelCompleted.gameObject.SetActive(true);


                Invoke("StartFadeInScore", 1.5f);

                if (GameGlobals.gameMode == GameModes.normal)
                {
                    NormalGameModeLevelCompleted();

                }


                if (GameGlobals.gameMode == GameModes.survivor)
                {
                    SurvivorGameModeLevelCompleted();

                }

                if (GameGlobals.gameMode == GameModes.endless)
                {
                    EndlessGameModeLevelCompleted();
                }

                if (GameGlobals.gameMode == GameModes.sports)
                {
                    SportsGameModeLevelCompleted();
                }



                levelCompletedFadeInStarted = true;
            }  else
            {
                if (startEndScoreFadeIn)
                {
                    uiPanelLevelCompleted.alpha = Mathf.Lerp(uiPanelLevelCompleted.alpha, 1, Time.deltaTime * 1.5f);
                    // The Hall of Fame panel lerps toward the Level Completed panel's alpha, not
                    // its own, so both fade in step.
                    uiPanelHallOfFame.alpha = Mathf.Lerp(uiPanelLevelCompleted.alpha, 1, Time.deltaTime * 1.5f);

                    // End-level buttons unlock only once the panel is above 0.4 alpha, so a held
                    // jump or joystick press from play cannot trigger Restart or Next the moment
                    // the panel appears.
                    if (uiPanelLevelCompleted.alpha > enabledButtonsAfterAlphaIsReached)
                    {
                        ignoreEndLevelButtons = false;
                    }

                }
            }
        }
        if (GameGlobals.gameState == GameState.levelCompleted)
        {
            if (uiButtonCheat.gameObject.activeInHierarchy)
            {
                uiButtonCheat.gameObject.SetActive(false);
            }
            if (uiButtonPause.gameObject.activeInHierarchy)
            {
                uiButtonPause.gameObject.SetActive(false);
            }
        }
    }

    private void NormalGameModeLevelCompleted()
    {

        // finnishedTime keeps its first nonzero value, since this may run after it was already
        // set.
        if (GameGlobals.finnishedTime == 0)
        {
            GameGlobals.finnishedTime = Time.time;
        }

        int displayScore = Mathf.RoundToInt(1000 - GameGlobals.totalTime);
        displayScore = Mathf.Clamp(displayScore, 0, 1000);
        uiLabelGameOverTime.text = "Level Time "+ Levels.CovertLevelScoreToTime(displayScore);

        string bestTime = "-";
        // Best-time keys include highScoreVersion, so raising it starts fresh records without
        // deleting the old ones.
        if (PlayerPrefs.HasKey(Levels.GetLoadedLevelName() + "_timeLevelBestScore_v" + GameGlobals.highScoreVersion))
        {
            bestTime = Levels.CovertLevelScoreToTime(PlayerPrefs.GetInt(Levels.GetLoadedLevelName() + "_timeLevelBestScore_v" + GameGlobals.highScoreVersion));
        }
        uiLabelGameOverBestTime.text = "Best " + bestTime;


        if (GameGlobals.isTimeAttackRecord)
        {
            uiLabelGameOverNewRecord.gameObject.SetActive(true);
        }
        
        uiLabelGameOverTotalTime.text = "Total Time "+ Levels.CovertTotalLevelScoreToTime(Levels.GetTotalScoreAllLevels(), Levels.GetTotalLevelsCompleted());

        if (PlayerPrefs.HasKey(Levels.GetLoadedLevelName() + "_star"))
        {
            uiSpriteStarCollected.gameObject.SetActive(true);
        }


        // Windows players only fetch the leaderboard. Other platforms submit the score.
        if (Application.platform != RuntimePlatform.WindowsPlayer)
        {
            leaderboardHandler.SendScore();
        }
        else
        {
            leaderboardHandler.GetLeaderboard();
        }


        uiPanelHallOfFame.gameObject.SetActive(true);
    }


    private void SurvivorGameModeLevelCompleted()
    {
        int displayScore = Mathf.RoundToInt(GameGlobals.totalTime);
        uiLabelGameOverTime.text = "Time " + Levels.CovertEndlessScoreToTime(displayScore);
        GameGlobals.finnishedTime = Time.time;


        // A missing key reads as 0, so any positive survivor time sets the first record.
        if (displayScore > PlayerPrefs.GetInt(SceneManager.GetActiveScene().name + "_surviorBestScore_v" + GameGlobals.highScoreVersion))
        {
            PlayerPrefs.SetInt(SceneManager.GetActiveScene().name + "_surviorBestScore_v" + GameGlobals.highScoreVersion, displayScore);
            uiLabelGameOverNewRecord.gameObject.SetActive(true);
            audioSourceNewRecord.PlayDelayed(1.2f);
        }

        uiLabelGameOverTotalTime.text = CGUtils.GetGameOverMessageSurvivor(displayScore);
        uiLabelGameOverBestTime.text = "Best " + Levels.CovertEndlessScoreToTime(PlayerPrefs.GetInt(SceneManager.GetActiveScene().name + "_surviorBestScore_v" + GameGlobals.highScoreVersion));


        if (Application.platform != RuntimePlatform.WindowsPlayer)
        {
            leaderboardHandler.SendScore();
        }
        else
        {
            leaderboardHandler.GetLeaderboard();
        }


        uiPanelHallOfFame.gameObject.SetActive(true);
    }


    private void EndlessGameModeLevelCompleted()
    {
        uiLabelGameOverTime.text = "Distance ";
        uiLabelGameOverTime.text += (int)GameGlobals.distanceTravelled + "M";
        GameGlobals.finnishedTime = Time.time;

        // The endless distance key has no version suffix, unlike the other mode records.
        if ((int)GameGlobals.distanceTravelled > PlayerPrefs.GetInt("longestDistance_" + SceneManager.GetActiveScene().name) )
        {
            PlayerPrefs.SetInt("longestDistance_" + SceneManager.GetActiveScene().name, (int)GameGlobals.distanceTravelled);
            uiLabelGameOverNewRecord.gameObject.SetActive(true);
            audioSourceNewRecord.PlayDelayed(1.2f);
        }

        uiLabelGameOverTotalTime.text = CGUtils.GetGameOverMessage((int)GameGlobals.distanceTravelled);
        uiLabelGameOverBestTime.text = "Best " + PlayerPrefs.GetInt("longestDistance_" + SceneManager.GetActiveScene().name).ToString();


        if (Application.platform != RuntimePlatform.WindowsPlayer)
        {
            leaderboardHandler.SendScore();
        }
        else
        {
            leaderboardHandler.GetLeaderboard();
        }


        uiPanelHallOfFame.gameObject.SetActive(true);

        

    }

    private void SportsGameModeLevelCompleted()
    {
        uiLabelGameOverTime.text = "Score " + GameGlobals.playerScore;

        // The match's score is sent to the leaderboard by SportsGameHandler when the match ends.
        if (GameGlobals.playerScore > PlayerPrefs.GetInt("bestScore_" + SceneManager.GetActiveScene().name + "_v" + GameGlobals.highScoreVersion))
        {
            PlayerPrefs.SetInt("bestScore_" + SceneManager.GetActiveScene().name + "_v" + GameGlobals.highScoreVersion
                , GameGlobals.playerScore);
            uiLabelGameOverNewRecord.gameObject.SetActive(true);
            audioSourceNewRecord.PlayDelayed(1.2f);
        }


        uiLabelGameOverBestTime.text = "Best " + PlayerPrefs.GetInt("bestScore_" + SceneManager.GetActiveScene().name + "_v" + GameGlobals.highScoreVersion).ToString();
        uiLabelGameOverTotalTime.text = CGUtils.GetGameOverMessageBasketball(GameGlobals.playerScore);
        uiPanelHallOfFame.gameObject.SetActive(true);
    

    }

    void StartFadeInScore()
    {
        startEndScoreFadeIn = true;
    }

    private void HideLevelTip()
    {
        uiLabelLevelTip.gameObject.SetActive(false);
    }
    #endregion

    /// <summary>
    /// The label is placed over worldPosition as seen by the main camera, then animated by its
    /// MoveTransform for the given duration.
    /// </summary>
    public void AddInfoLabel(Vector3 worldPosition, string text, Color color, float duration)
    {
        UILabel uiLabel = uiLabelsInfoLabelPool[poolIndexInfoLabel];
        uiLabel.color = color;
        uiLabel.text = text;
        NGUIMath.OverlayPosition(uiLabel.transform, worldPosition, Camera.main);
        uiLabel.gameObject.SetActive(true);
        uiLabel.GetComponent<MoveTransform>().Reset(duration);
        poolIndexInfoLabel++;
        if (poolIndexInfoLabel > uiLabelsInfoLabelPool.Length - 1)
        {
            poolIndexInfoLabel = 0;
        }
    }

    #region Main Menu
    public void OnMainMenuClicked()
    {

        // Main Menu is blocked only on the results screen until the fade unlocks it. During play
        // it stays available.
        if (ignoreEndLevelButtons && GameGlobals.gameState == GameState.levelCompleted)
        {
            return;
        }

        Time.timeScale = 1;
        // Clicks within the first second after load are ignored. timeScale is reset first, so a
        // paused game is not left frozen on return.
        if (Time.timeSinceLevelLoad < 1) { return; }

        if (GameGlobals.gameMode == GameModes.normal)
        {
            GameGlobals.isBackFromPlaying = true;
        }

        SceneManager.LoadScene("Menu");

    }

    public void OnRestartClicked()
    {

        // Restart and Next are blocked in any non-running state, including pause and results,
        // until the fade sets ignoreEndLevelButtons to false.
        if (ignoreEndLevelButtons && GameGlobals.gameState != GameState.running)
        {
            return;
        }
        
        Time.timeScale = 1;
        if (Time.timeSinceLevelLoad < 1) { return; }

        inGameScreenTransitionHandler.ShowFullScreenAds();
        GameGlobals.LoadSameLevel();
    }

    public void OnNextLevel()
    {

        if (ignoreEndLevelButtons && GameGlobals.gameState != GameState.running)
        {
            return;
        }


        if (GameGlobals.gameMode == GameModes.normal)
        {
            inGameScreenTransitionHandler.ShowFullScreenAds();
            Levels.LoadNextLevel();
           
        } else
        {
            // Modes other than normal have no next level, so Next replays the current scene.
            OnRestartClicked();
        }
    }


    public void OnCheatClicked()
    {
        // The flag is set before the one-second guard, so an early click still marks the skip as
        // requested for the ad-close handlers.
        isCheatButtonPressed = true;
        Time.timeScale = 1;
        if (Time.timeSinceLevelLoad < 1) { return; }

        uiButtonCheat.gameObject.SetActive(false);
        uiLabelCheat.gameObject.SetActive(false);


        OSCommunication.FireShowFullScreenAd();

        // Ad networks are tried in a fixed priority order, and only the first one ready is shown.
        if (GoogleAdsHandler.rewardAd.IsLoaded())
        {
            Dictionary<string, object> analyticsValue4 = new Dictionary<string, object>();
            analyticsValue4.Add("AdProvider", "AdmobReward");
            analyticsValue4.Add("State", "AdStart");
            Analytics.CustomEvent("skipLevel", (IDictionary<string, object>)analyticsValue4);

            // The Admob reward and interstitial paths skip the level from their event handlers
            // when the ad finishes. The Unity and Tappx paths load the next level right after
            // Show.
            GoogleAdsHandler.rewardAd.OnAdClosed += RewardAd_OnAdClosed;
            GoogleAdsHandler.rewardAd.OnAdRewarded += RewardAd_OnAdRewarded;

            GoogleAdsHandler.ShowRewardAd();
            PlayerPrefs.SetInt("levelsWithoutShowingAdsCounter", 0);
            PlayerPrefs.Save();
        } else if (Advertisement.IsReady("rewardedVideo"))
        {

            Dictionary<string, object> analyticsValue3 = new Dictionary<string, object>();
            analyticsValue3.Add("AdProvider", "UnityReward");
            analyticsValue3.Add("State", "AdStart");
            Analytics.CustomEvent("skipLevel", (IDictionary<string, object>)analyticsValue3);

            ShowOptions options = new ShowOptions();
            options.resultCallback = UnityAdsReportFullScreenRewardAd;
            Advertisement.Show("rewardedVideo", options);

            PlayerPrefs.SetInt("levelsWithoutShowingAdsCounter", 0);
            PlayerPrefs.Save();
            GameGlobals.OnSkipLevel();
            GameGlobals.LoadNextLevel();
        }
        else if (GoogleAdsHandler.IsInterstitialAdAvailable())
        {
            Dictionary<string, object> analyticsValue4 = new Dictionary<string, object>();
            analyticsValue4.Add("AdProvider", "Admob");
            analyticsValue4.Add("State", "AdStart");
            Analytics.CustomEvent("skipLevel", (IDictionary<string, object>)analyticsValue4);


            GoogleAdsHandler.interstitialAd.OnAdClosed += HandleAdClosed;
            GoogleAdsHandler.interstitialAd.OnAdLeavingApplication += HandleAdLeftApplication;
            GoogleAdsHandler.ShowInterstitialAd();
            PlayerPrefs.SetInt("levelsWithoutShowingAdsCounter", 0);
            PlayerPrefs.Save();
        }
        else if (Advertisement.IsReady())
        {
            Dictionary<string, object> analyticsValue3 = new Dictionary<string, object>();
            analyticsValue3.Add("AdProvider", "Unity");
            analyticsValue3.Add("State", "AdStart");
            Analytics.CustomEvent("skipLevel", (IDictionary<string, object>)analyticsValue3);


            ShowOptions options = new ShowOptions();
            options.resultCallback = UnityAdsReportFullScreenAd;
            Advertisement.Show("video", options);

            PlayerPrefs.SetInt("levelsWithoutShowingAdsCounter", 0);
            PlayerPrefs.Save();
            GameGlobals.OnSkipLevel();
            GameGlobals.LoadNextLevel();
        }else if (TappxManagerUnity.instance.isInterstitialAdAvailable)
        {
            Dictionary<string, object> analyticsValue3 = new Dictionary<string, object>();
            analyticsValue3.Add("AdProvider", "Tappx");
            analyticsValue3.Add("State", "AdStart");
            Analytics.CustomEvent("skipLevel", (IDictionary<string, object>)analyticsValue3);


            TappxManagerUnity.instance.interstitialShow();
            GameGlobals.OnSkipLevel();
            GameGlobals.LoadNextLevel();

        } 

        // Past five failures, the level is skipped here when no ad could be shown.
        else if (GameGlobals.failedLevelCounter > 5) {
            GameGlobals.OnSkipLevel();
            GameGlobals.LoadNextLevel();
        }
    }

    void UnityAdsReportFullScreenAd(ShowResult result)
    {
        Dictionary<string, object> analyticsValue1 = new Dictionary<string, object>();
        analyticsValue1.Add("AdProvider", "Unity");
        analyticsValue1.Add("State", "AdCompleted");
        Analytics.CustomEvent("skipLevel", (IDictionary<string, object>)analyticsValue1);

    }

    void UnityAdsReportFullScreenRewardAd(ShowResult result)
    {
        Dictionary<string, object> analyticsValue1 = new Dictionary<string, object>();
        analyticsValue1.Add("AdProvider", "UnityReward");
        analyticsValue1.Add("State", "AdCompleted");
        Analytics.CustomEvent("skipLevel", (IDictionary<string, object>)analyticsValue1);

    }

    public void OnPauseResume()
    {
        // Pause toggles only while running, so it cannot freeze the results or failure screens.
        if (GameGlobals.gameState != GameState.running)
        {
            return;
        }

        if (uiPanelPause.gameObject.activeInHierarchy == true)
        {
            Time.timeScale = 1;
            uiPanelPause.gameObject.SetActive(false);
        }
        else
        {
            Time.timeScale = 0;
            uiPanelPause.gameObject.SetActive(true);
        }
    }

    public void OnViewHallOfFame()
    {

        // Authentication is started without waiting. The leaderboard is requested right after, and
        // the cast assumes Play Games is the active social platform.
        if (!Social.localUser.authenticated)
        {
            GooglePlayGames.PlayGamesPlatform.Activate();
            Social.localUser.Authenticate((bool Success) =>
            {
            });
        }

        if (GameGlobals.gameMode == GameModes.endless)
        {
            ((GooglePlayGames.PlayGamesPlatform)Social.Active).ShowLeaderboardUI(GPGSIds.leaderboard_longest_distance);
        }
        else if (GameGlobals.gameMode == GameModes.survivor)
        {
            ((GooglePlayGames.PlayGamesPlatform)Social.Active).ShowLeaderboardUI(GPGSIds.leaderboard_survivor_time_attack);


        } else
        {
            ((GooglePlayGames.PlayGamesPlatform)Social.Active).ShowLeaderboardUI(GPGSIds.leaderboard_challenge_time_attack);
        }

    }

    public void OnCloseHallOfFame()
    {
        uiPanelHallOfFame.gameObject.SetActive(false);
        uiPanelLevelCompleted.gameObject.SetActive(true);
    }

    public void OnChangeName()
    {
        uiPanelHallOfFame.gameObject.SetActive(false);
        uiPanelChangeName.gameObject.SetActive(true);
    }
    #endregion






    #region Admob banner

    void HideAds()
    {
        GoogleAdsHandler.HideAds();

        // The pause button comes back only for non-premium touch players, the case where Start
        // could have left it visible.
        if (!GameGlobals.isPremiumVersion && GameGlobals.isTouchUsed)
        {
            uiButtonPause.gameObject.SetActive(true);
        }
    }

    void HandleAdClicked()
    {
  

        // Ad callbacks arriving within a second of a level load are ignored.
        if (Time.timeSinceLevelLoad < 1) { return; }

        // A closed interstitial also leads here, so the banner is shown again before any skip.
        GoogleAdsHandler.ShowAds();

        if (isCheatButtonPressed)
        {
            Dictionary<string, object> analyticsValue = new Dictionary<string, object>();
            analyticsValue.Add("AdProvider", "Admob");
            analyticsValue.Add("State", "AdCompleted");
            Analytics.CustomEvent("skipLevel", (IDictionary<string, object>)analyticsValue);
            GameGlobals.OnSkipLevel();
            GameGlobals.LoadNextLevel();
        }
    }

    /// <summary>
    /// A new interstitial is requested as soon as one closes, so the next skip has an ad ready.
    /// </summary>
    public void HandleAdClosed(object sender, EventArgs args)
    {
        GoogleAdsHandler.InterstitialAdRequestNewAd();
        CGUtils.DebugLog("Admob fullscreen HandleAdClosed event received");
        HandleAdClicked();
    }

    private void RewardAd_OnAdClosed(object sender, EventArgs e)
    {
        GoogleAdsHandler.RewardAdRequestNewAd();
    }

    private void RewardAd_OnAdRewarded(object sender, GoogleMobileAds.Api.Reward e)
    {
        HandleAdClicked();
    }

    public void HandleAdLeftApplication(object sender, EventArgs args)
    {

    }
    #endregion
}
