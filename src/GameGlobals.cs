/*
 * Holds the game's shared static state and the lifecycle calls that move it from level to level.
 * Setup does first-launch bookkeeping once per process, then calls LevelLoaded, which resets
 * per-level values and picks gameMode from the scene name. LevelCompleted and LevelFailed store
 * the result in PlayerPrefs, trigger ads and, on Android, report achievement progress to Google
 * Play Games through ReportProgressToGoogle. CalculateScore builds a total score from the
 * per-level unlock and star keys that LevelCompleted writes.
 */
using UnityEngine;
using GooglePlayGames;
using UnityEngine.SocialPlatforms;
using System.Collections.Generic;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;

public static class GameGlobals 
{
    public static bool isDebugEnabled = false;
    public static string gameName = "SuperJumpyBall";
    public static string gameVersion = "1.3.4";
    public static string highScoreVersion = "1";
    /// <summary>
    /// LevelLoaded sets this to running, or to countdown for the basketball scene. Both success and
    /// failure set it to levelCompleted; levelOutcome tells them apart.
    /// </summary>
    public static GameState gameState = GameState.running;
    public static LevelOutcome levelOutcome = LevelOutcome.success;
    /// <summary>
    /// Guards Setup so its first-launch work runs once per process; later calls only reset
    /// per-level state.
    /// </summary>
    public static bool isOneTimeSetupCompleted = false;

    /// <summary>
    /// Scene name seen by the previous LevelLoaded call; if it matches the current scene, the load
    /// counts as a retry.
    /// </summary>
    static string lastLoadedLevel = string.Empty;
    /// <summary>
    /// Counts repeated loads of the same scene in normal mode and goes back to zero whenever a
    /// different scene loads.
    /// </summary>
    public static int failedLevelCounter = 0;

    public static bool isTouchUsed = false;
    public static bool isInitalInputPressed = false;

    /// <summary>
    /// LevelLoaded overwrites this from the active scene name, so this starting value holds only
    /// before the first load.
    /// </summary>
    public static GameModes gameMode = GameModes.sports;

    public static int numberOfPlayers = 4;  //for sports game mode

    //**ad related variables
    public static bool showAds = true;
    public static bool isFullScreenAdAvailable = false;
    public static bool isFullScreenAdBeeingViewed = false;
    public static bool isFullScreenViewed = false;
    public static bool isLowFillRateAlreadyReported = false;
    public static bool isMoPubFullScreenInterstitialAvailable = false;
    public static bool isWindowsBannerAdAvailable = true;
    /// <summary>
    /// ReportProgressToGoogle raises this, together with HideAds, when it first records an
    /// achievement. LevelCompleted and LevelFailed check it before ShowAds, and LevelLoaded clears
    /// it.
    /// </summary>
    public static bool skipAdsDueToAchievementUnlock = false;

    //**other ads variables
    public static bool isPremiumVersion = false;
    public static bool isTapDaqInterstitialAvailable = false;
    public static bool isTapDaqVideoAvailable = false;
    public static bool isTapDaqBannerAvailable = false;
    public static bool isVungleAdPlaying = false;

    //*Values collected during level
    public static bool isStarCollectedOnLevel = false;

    //*level loading variables
    public static float lastTimeLoadNextLevelActivated = 0f;

    //*IAP variables
    public static bool isIAPsAvailable = false;
    public static bool isNoAdsIAPowned = false;
    public static bool isIAPFailureAlreadyReported = false;

    public static bool isBackFromPlaying = false;

    public static bool isPlayerNameInputActive = false;

    //**platform information
    public static bool isDesktop = false;
    public static bool isConsole = false;

    //**ENDLESS MODE VARIABLES
    public static float startingTime = 0f;
    public static float finnishedTime = 0f;
    public static float totalTime = 0f;

    /// <summary>
    /// Endless-mode deadline in seconds; each TimeExtended call adds 12 to 20 seconds.
    /// </summary>
    public static float endTime = 30f;
    public static int numberOfCollectedFlagsEndless = 0;
    public static float distanceTravelled = 0f;

    //**SURVIVORD MODE VARIABLES
    public static bool isBlocksFallingSurvivor = false;

    //**TIME ATTACK MODE VARIABLES
    public static bool isTimeAttackRecord = false;

    public static int numberOfFullscreenAdsShown = 0;

    public static float timeLastFullScreenAdWasShown = 0f;

    //**Xbox live authenticate
    public static bool ignoreXboxLiveSignin = false;

    public static float timeLastCameraMovementTransition = 0;

    //Windows store high score list related
    public static List<HighScoreListItem> highScoreList = new List<HighScoreListItem>();

    //**SWITCH NINTENDO values
    public static int nintendoSwitchUsersOwnRank = 0;
    public static string usersNintendoPrincipleID = string.Empty;

    //**SCORE VALUES
    public static int playerScore;

    public static int countGetRankingAsyncAPICall = 0;

    //Is aplication quiting
    public static bool isApplicationQuiting = false;

    /// <summary>
    /// Call this on every scene load. The first call does the launch bookkeeping, and every call
    /// ends in LevelLoaded.
    /// </summary>
    public static void Setup()
    {
        if (isOneTimeSetupCompleted)
        {
            LevelLoaded();
            return;
        }

        Application.targetFrameRate = 60;

        // A missing key reads back as an empty string, so the first launch stores a fresh GUID as
        // the player id.
        if (PlayerPrefs.GetString("playerUniqueID").Length < 2)
        {
            PlayerPrefs.SetString("playerUniqueID", System.Guid.NewGuid().ToString());
        }

        // Launch counter: 1 on the first run, then one higher each time a new process runs Setup.
        if (!PlayerPrefs.HasKey("numberOfTimesPlayed"))
        {
            PlayerPrefs.SetInt("numberOfTimesPlayed", 1);
        }
        else
        {
            PlayerPrefs.SetInt("numberOfTimesPlayed", PlayerPrefs.GetInt("numberOfTimesPlayed")+1);
        }

        if (PlayerPrefs.GetString("PlayerName").Length == 0)
        {
            PlayerPrefs.SetString("PlayerName", CGUtils.CreateRandomName());
        }

        // Written only when the key is absent. On the first launch it becomes
        // numberOfTimesPlayed+1, which is 2.
        if (!PlayerPrefs.HasKey("RatedGameAfterXPlays"))
        {
            PlayerPrefs.SetInt("RatedGameAfterXPlays", PlayerPrefs.GetInt("numberOfTimesPlayed")+1);
        }

        CGUtils.DebugLog("Device Type: "+SystemInfo.deviceType.ToString());
        // deviceType holds a single value, so at most one of isDesktop and isConsole becomes true.
        if (SystemInfo.deviceType == DeviceType.Desktop)
        {
            isDesktop = true;
        }

        if (SystemInfo.deviceType == DeviceType.Console)
        {
            isConsole = true;
        }

        PlayerPrefs.Save();
        
        Analytics.CustomEvent("GameVersion", new Dictionary<string, object> {
            { "version", gameVersion }});

        Analytics.CustomEvent("DeviceType", new Dictionary<string, object>
            { { "type", SystemInfo.deviceType } });

        VerifyLevels();

        // Marked done only after all first-run steps; from then on Setup goes straight to
        // LevelLoaded.
        isOneTimeSetupCompleted = true;
        LevelLoaded();
    }

    public static void VerifyLevels()
    {
    }

    /// <summary>
    /// Resets the per-level values, updates the retry counter, then picks gameMode from the active
    /// scene name.
    /// </summary>
    public static void LevelLoaded()
    {
        CGUtils.DebugLog("LevelLoaded() , started, resetting variables");
        gameState = GameState.running;
        isStarCollectedOnLevel = false;

        Physics2D.gravity = new Vector2(0, -9.82f);

        //Reset endless variables
        numberOfCollectedFlagsEndless = 0;
        distanceTravelled = 0;

        //Reset timer modes variables
        isTimeAttackRecord = false;
        finnishedTime = 0;
        totalTime = 0;

        //Reset survivor mode variables
        isBlocksFallingSurvivor = false;
        skipAdsDueToAchievementUnlock = false;

        isInitalInputPressed = false;

        playerScore = 0;

        //Failed counter if level if restarted
        if (lastLoadedLevel != SceneManager.GetActiveScene().name)
        {
            // Loading A, A, A in normal mode gives counts 0, 1, 2; loading B next resets the count
            // to 0.
            lastLoadedLevel = SceneManager.GetActiveScene().name;
            failedLevelCounter = 0;
        }
        else if (gameMode == GameModes.normal)
        {
            // gameMode here is still the previous load's mode, because it is reassigned only
            // below.
            failedLevelCounter++;
        }

        // The scene name picks the mode, and any scene not listed is normal. Only the basketball
        // scene starts in countdown instead of running.
        if (SceneManager.GetActiveScene().name == "Endless_RollRight")
        {
            gameMode = GameModes.endless;
        }
        else if (SceneManager.GetActiveScene().name == "SurvivorFallingPlatforms")
        {
            gameMode =GameModes.survivor;
        }
        else if (SceneManager.GetActiveScene().name == "Sports_Basketball")
        {
            gameState = GameState.countdown;
            gameMode = GameModes.sports;
        }
        else
        {
            gameMode = GameModes.normal;
        }

        Analytics.CustomEvent("LevelLoaded", new Dictionary<string, object> {
            { "name", SceneManager.GetActiveScene().name }});

        Analytics.CustomEvent("GameType", new Dictionary<string, object>
            { { "name", gameMode.ToString() } });

        CGUtils.DebugLog("LevelLoaded(), fail counter="+failedLevelCounter);
    }

    /// <summary>
    /// Records a finished level: unlock and star keys, time best score, total score and ad counter.
    /// Then it triggers ads, platform achievement reporting and analytics.
    /// </summary>
    public static void LevelCompleted()
    {
        CGUtils.DebugLog("LevelCompleted start!");
        gameState = GameState.levelCompleted;
        levelOutcome = LevelOutcome.success;

        // Keys are the level name plus a suffix; CalculateScore and ReportProgressToGoogle read
        // the same _unlocked and _star keys.
        PlayerPrefs.SetInt(Levels.GetLoadedLevelName()+"_unlocked", 1);

        if (isStarCollectedOnLevel)
        {
            PlayerPrefs.SetInt(Levels.GetLoadedLevelName()+"_star", 1);
        }

        // A totalTime of 37.4 gives 962.6, which rounds to 963. Any total above 1000 clamps to 0,
        // and a negative total clamps to 1000.
        int lastCompletedLevelTimeScore = Mathf.RoundToInt(1000-totalTime);
        lastCompletedLevelTimeScore = Mathf.Clamp(lastCompletedLevelTimeScore, 0, 1000);

        // A missing best score reads as 0, so the first completion with a score above 0 counts as
        // a record.
        int serializedHighScore = PlayerPrefs.GetInt(Levels.GetLoadedLevelName()+"_timeLevelBestScore_v"+highScoreVersion);

        if (lastCompletedLevelTimeScore > serializedHighScore)
        {
            PlayerPrefs.SetInt(Levels.GetLoadedLevelName()+"_timeLevelBestScore_v"+highScoreVersion, lastCompletedLevelTimeScore);

            isTimeAttackRecord = true;
        }

        CalculateScore();

        // The ad counter grows only when Levels.levelIndex is above 1.
        if (Levels.levelIndex > 1)
        {
            PlayerPrefs.SetInt("levelsWithoutShowingAdsCounter", PlayerPrefs.GetInt("levelsWithoutShowingAdsCounter")+1);
            PlayerPrefs.Save();
        }

        PlayerPrefs.Save();

        CGUtils.DebugLog("LevelCompleted Saved: "+Levels.GetLoadedLevelName()+"_unlocked");

        OSCommunication.FireShowAds();

        if (!skipAdsDueToAchievementUnlock)
        {
            GoogleAdsHandler.ShowAds();
        }

        // Achievement reporting runs after the ShowAds check, so a skip flag raised here does not
        // change this call's ads.
        if (Application.platform == RuntimePlatform.Android)
        {
            ReportProgressToGoogle();
        }

        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            ReportProgressToGameCenter();

        }

        Analytics.CustomEvent("LevelCompleted", new Dictionary<string, object> {
            { "name", SceneManager.GetActiveScene().name }});

        CGUtils.DebugLog("Level "+Levels.GetLoadedLevelName()+" completed - Game Globals");
    }

    /// <summary>
    /// With 0 flags it adds 20 seconds and with 5 it adds 15. From 8 flags on, the clamp holds the
    /// amount at 12.
    /// </summary>
    public static void TimeExtended()
    {
        int randomTime = 20 - numberOfCollectedFlagsEndless;
        randomTime = Mathf.Clamp(randomTime, 12, 45);

        endTime += randomTime;

        numberOfCollectedFlagsEndless++;
    }

    /// <summary>
    /// Uses the same levelCompleted state as success but sets the outcome to failed. It stores no
    /// unlock, star or score, and increments the ad counter only in endless and survivor modes.
    /// </summary>
    public static void LevelFailed()
    {
        gameState = GameState.levelCompleted;
        levelOutcome = LevelOutcome.failed;

        OSCommunication.FireShowAds();

        if (!skipAdsDueToAchievementUnlock)
        {
            GoogleAdsHandler.ShowAds();
        }

        if (gameMode == GameModes.endless)
        {
            PlayerPrefs.SetInt("levelsWithoutShowingAdsCounter", PlayerPrefs.GetInt("levelsWithoutShowingAdsCounter")+1);
        }

        if (gameMode == GameModes.survivor)
        {
            PlayerPrefs.SetInt("levelsWithoutShowingAdsCounter", PlayerPrefs.GetInt("levelsWithoutShowingAdsCounter")+1);
        }

        if (Application.platform == RuntimePlatform.Android)
        {
            ReportProgressToGoogle();
        }

        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            ReportProgressToGameCenter();
        }

        Analytics.CustomEvent("LevelFailed", new Dictionary<string, object> {
            { "name", SceneManager.GetActiveScene().name }});

        CGUtils.DebugLog("Level failed - Game Globals");
    }

    public static void OnSkipLevel()
    {
        Analytics.CustomEvent("LevelSkipped", new Dictionary<string, object> {
            { "name", SceneManager.GetActiveScene().name }});
    }

    /// <summary>
    /// Only changes state and outcome; no progress saving, ads or reporting happen here.
    /// </summary>
    public static void LevelSportsCompleted()
    {
        CGUtils.DebugLog("LevelSportsCompleted start!");
        gameState =GameState.levelCompleted;
        levelOutcome = LevelOutcome.success;
    }

    public static void LoadNextLevel()
    {
        Levels.LoadNextLevel();
    }

    /// <summary>
    /// Shows ads without checking skipAdsDueToAchievementUnlock, then reloads the current level
    /// through Levels.
    /// </summary>
    public static void LoadSameLevel()
    {
        GoogleAdsHandler.ShowAds();

        CGUtils.DebugLog("Level failed");
        Levels.ReloadLevel();
    }

    /// <summary>
    /// Each level is worth up to 2 points: one for a stored star value of 1 and one for an unlocked
    /// value of 1. With 6 levels unlocked and 3 of them starred, the score is 9. Time scores add up
    /// each level's _timeAttackBestScore key, and a missing key counts as 0.
    /// </summary>
    public static void CalculateScore()
    {
        int scoreSum = 0;
        int timeScore = 0;
        for (int i = 0; i < Levels.levelNames.Length; i++)
        {
            if (PlayerPrefs.GetInt(Levels.levelNames[i]+"_star") == 1)
            {
                scoreSum++;
            }

            if (PlayerPrefs.GetInt(Levels.levelNames[i]+"_unlocked") == 1)
            {
                scoreSum++;
            }
            timeScore += PlayerPrefs.GetInt(Levels.levelNames[i]+"_timeAttackBestScore");
        }

        PlayerPrefs.SetInt("playerScore", scoreSum);
        PlayerPrefs.SetInt("timeAttackTotalScore", timeScore);

        CGUtils.DebugLog("Player score="+scoreSum);
    }

    public static void DisableAudio()
    {
        AudioListener.volume = 0;
    }

    /// <summary>
    /// Volume goes back to 1 only when the AudioOff preference is not 1, so a player who muted
    /// stays muted.
    /// </summary>
    public static void EnableAudio()
    {
        if (PlayerPrefs.GetInt("AudioOff") != 1)
        {
            AudioListener.volume = 1;
        }
    }
    
    /// <summary>
    /// Returns early if the local user is not authenticated. For each achievement met, the local
    /// key, the ad skip and HideAds happen only the first time, while the progress report is sent
    /// on every call.
    /// </summary>
    public static void ReportProgressToGoogle()
    {
        CGUtils.DebugLog("ReportProgressToGoogle");
        if (!Social.localUser.authenticated)
        {
            return;
        }

        if (PlayerPrefs.GetInt("Tutorial_RollLeft_unlocked") == 1)
        {
            if (!PlayerPrefs.HasKey("AchievementUnlocked_CgkIm--JobUVEAIQCg"))
            {
                PlayerPrefs.SetInt("AchievementUnlocked_CgkIm--JobUVEAIQCg", 1);
                skipAdsDueToAchievementUnlock = true;
                GoogleAdsHandler.HideAds();
            }
            Social.ReportProgress("YOUR_ACHIEVEMENT_ID_1", 100, (bool success) => { });
        }

        if (PlayerPrefs.GetInt("Tutorial_WallJump_unlocked") == 1)
        {
            if (!PlayerPrefs.HasKey("AchievementUnlocked_CgkIm--JobUVEAIQCQ"))
            {
                PlayerPrefs.SetInt("AchievementUnlocked_CgkIm--JobUVEAIQCQ", 1);
                skipAdsDueToAchievementUnlock = true;
                GoogleAdsHandler.HideAds();
            }
            Social.ReportProgress("YOUR_ACHIEVEMENT_ID_2", 100, (bool success) => { });
        }

        // Met once 20 or more deaths have been recorded.
        if (PlayerPrefs.GetInt("playerDeathCounter") >= 20)
        {
            if (!PlayerPrefs.HasKey("AchievementUnlocked_CgkIm--JobUVEAIQBg"))
            {
                PlayerPrefs.SetInt("AchievementUnlocked_CgkIm--JobUVEAIQBg", 1);
                skipAdsDueToAchievementUnlock = true;
                GoogleAdsHandler.HideAds();
            }
            Social.ReportProgress("YOUR_ACHIEVEMENT_ID_3", 100, (bool success) => { CGUtils.DebugLog(success ? "Reported player death counter" : "Failed to report player death counter"); });
        }

        // Only whether the key exists matters here, not its value.
        if (PlayerPrefs.HasKey("PlayerRankedNumber1"))
        {
            if (!PlayerPrefs.HasKey("AchievementUnlocked_CgkIm--JobUVEAIQCA"))
            {
                PlayerPrefs.SetInt("AchievementUnlocked_CgkIm--JobUVEAIQCA", 1);
                skipAdsDueToAchievementUnlock = true;
                GoogleAdsHandler.HideAds();
            }
            Social.ReportProgress("YOUR_ACHIEVEMENT_ID_4", 100, (bool success) => { CGUtils.DebugLog(success ? "Reported player death counter" : "Failed to report player death counter"); });
        }

        bool allLevelsUnlocked = true;
        bool allLevelsHaveStar = true;
        int levelsUnlockedCounter = 0;
        int levelsWithStarCounter = 0;
        
        // Stars are counted by whether the key exists, unlocks by a stored value of 1.
        for (int i = 0; i < Levels.levelNames.Length; i++)
        {
            if (!PlayerPrefs.HasKey(Levels.levelNames[i]+"_star"))
            {
                allLevelsHaveStar = false;
            }
            if (PlayerPrefs.HasKey(Levels.levelNames[i]+"_star"))
            {
                levelsWithStarCounter++;
            }
            if (!PlayerPrefs.HasKey(Levels.levelNames[i]+"_unlocked"))
            {
                allLevelsUnlocked = false;
            }
            if (PlayerPrefs.GetInt(Levels.levelNames[i]+"_unlocked") == 1)
            {
                levelsUnlockedCounter++;
            }
        }

        // Needs more than half: with 10 levels, 6 unlocked passes and 5 does not.
        if (levelsUnlockedCounter > Levels.levelNames.Length / 2f)
        {
            if (!PlayerPrefs.HasKey("AchievementUnlocked_CgkIm--JobUVEAIQCw"))
            {
                PlayerPrefs.SetInt("AchievementUnlocked_CgkIm--JobUVEAIQCw", 1);
                skipAdsDueToAchievementUnlock = true;
                GoogleAdsHandler.HideAds();
            }
            Social.ReportProgress("YOUR_ACHIEVEMENT_ID_5", 100, (bool success) => { });
        }

        // Progress is a percentage, and only the gap above the achievement's stored steps is sent.
        // With 10 levels, 6 unlocked and 45 stored steps, the increment is 60-45=15.
        float levelCompletedProgress = (levelsUnlockedCounter/(Levels.levelNames.Length*1f))*100f;
        float diff = levelCompletedProgress - GooglePlayGames.PlayGamesPlatform.Instance.GetAchievement("YOUR_ACHIEVEMENT_ID_6").CurrentSteps;
        CGUtils.DebugLog("Diff on level progress reporting: "+diff);
        // Sends nothing unless the rounded gap is positive, so an equal or lower local percentage
        // leaves the achievement unchanged.
        if ((Mathf.RoundToInt(diff)) > 0)
        {
            GooglePlayGames.PlayGamesPlatform.Instance.IncrementAchievement("YOUR_ACHIEVEMENT_ID_6",
                               Mathf.RoundToInt(diff),
                               (bool success) =>
                               {
                    // handle success or failure
                    if (success)
                    {
                        CGUtils.DebugLog("Level Progress reported, completed number of steps: "+ levelCompletedProgress);
                    }
                               });
        }                                          
         // At least 1 percent means at least one level is unlocked, whenever there are 100 levels
         // or fewer.
         if (!PlayerPrefs.HasKey("AchievementUnlocked_CgkIm--JobUVEAIQBw") && levelCompletedProgress >= 1f)
         {
             PlayerPrefs.SetInt("AchievementUnlocked_CgkIm--JobUVEAIQBw", 1);
            skipAdsDueToAchievementUnlock = true;
            GoogleAdsHandler.HideAds();	
         }                             


        // Percent of levels with a star key, reported like the level progress above.
        float levelStarProgress = (levelsWithStarCounter / (Levels.levelNames.Length * 1f)) * 100f;
        diff = levelStarProgress - GooglePlayGames.PlayGamesPlatform.Instance.GetAchievement("YOUR_ACHIEVEMENT_ID_7").CurrentSteps;
        CGUtils.DebugLog("Diff on star progress reporting: " + diff);
        if ((Mathf.RoundToInt(diff)) > 0)
        {
            GooglePlayGames.PlayGamesPlatform.Instance.IncrementAchievement("YOUR_ACHIEVEMENT_ID_7",
                               Mathf.RoundToInt(diff),
                               (bool success) =>
                               {
                                   // handle success or failure
                                   if (success)
                                   {
                                       CGUtils.DebugLog("Star Progress reported, completed number of steps: " + levelStarProgress);
                                   }
                               });
        }
        // Same threshold as the level-progress one above, applied to the star percentage.
        if (!PlayerPrefs.HasKey("AchievementUnlocked_CgkIm--JobUVEAIQDA") && levelStarProgress >= 1f)
        {
            PlayerPrefs.SetInt("AchievementUnlocked_CgkIm--JobUVEAIQDA", 1);
            skipAdsDueToAchievementUnlock = true;
            GoogleAdsHandler.HideAds();	
        }
    }

    public static void ReportProgressToGameCenter()
    {
    }
}
