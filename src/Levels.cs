/*
 * Keeps the ordered campaign level list and the current position in it, loads the scenes for the
 * campaign and the other modes, and derives totals and time strings from best scores stored in
 * PlayerPrefs. levelIndex is the shared state: LoadNextLevel advances it, LoadLevel sets it, and
 * ReloadLevel and GetLoadedLevelName read it. Best scores are looked up under a key made from the
 * level name and the high score version.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Levels
{
    /// <summary>
    /// Order matters: levelIndex indexes this array, and stored best scores are keyed by these
    /// exact names, so renaming an entry loses its saved score.
    /// </summary>
    public static string[] levelNames = { "Tutorial_RollRight",
    "Tutorial_RollLeft",
    "Tutorial_LongJump",
    "Tutorial_HoldToBounce",
    "Tutorial_Boxes",
    "Tutorial_WallJump",
    "Tutorial_OneWallJumping",
    "Tutorial_CrublingObjectsEvenEasier",
    "MultiWallJump",
    "MoreCrumblingObjects",
    "SawLongAndSideways",
    "Tutorial_CrublingObjects",
    "Saw_UpDown_LeftRight",
    "RailSpikeBalls",
    "SpikeBallUpAndDown",
    "Tutorial_SawBladeShooter",
    "SpikeBallArmEasy",
    "SpikeBallsOnRailsQuads",
    "SawBladeShooter1xVerticalJumps",
    "SawBladeShooter3x",
    "DonkeyKong",
    "SpikeBallArmMedium",
    "SnakyPatternWithRotatingSawblades",
    "SawBladeVertical",
    "SawBladeShootersNCrumbling",
    "RotaingSwordsTutorial",
    "Tutorial_Doors",
    "GraveYard", 
    "MovingPlatformSnakePattern", 
    "SawNarrowGaps", 
    "PusherCratesTrapDoor", 
    "SawbladeCannonCrumblingFloor", 
    "PacMan", 
    "RotatingSwords",
    "MovingPlatformsSpikes", 
    "SpikeBallArmSnakeEvilBall",
    "SpikeUpNDown", 
    "Tutorial_OnOffBlocksTiming", 
    "SawBladeCannonFirstEncounter",
    "RSpikeBalls3Jumps"        
    };

    public static int levelIndex = 0;

    public static void LoadNextLevel()
    {
        // Calls within two seconds of the last advance are ignored, so a single completion can't
        // skip several levels.
        if (Time.time - GameGlobals.lastTimeLoadNextLevelActivated < 2.0f)
        {
            return;
        }

        // Once the play count reaches the stored threshold and no review is recorded, the review
        // scene loads instead and levelIndex is not advanced, so the next call continues from the
        // same level; the Time.time check keeps this out of the first 90 seconds since startup.
        if (PlayerPrefs.HasKey("reviewProvided") == false && PlayerPrefs.GetInt("numberOfTimesPlayed") >= PlayerPrefs.GetInt("RatedGameAfterXPlays") &&
            Time.time > 90.0f)
        {
            SceneManager.LoadScene("ReviewGame");
            return;
        }

        levelIndex++;
        CGUtils.DebugLog("Loading next level, index=" + levelIndex);
        // The debounce time is stored only on a real advance, not when the review scene was shown.
        GameGlobals.lastTimeLoadNextLevelActivated = Time.time;

        // After the last entry the Completed scene loads and levelIndex is left equal to the array
        // length.
        if (levelIndex < levelNames.Length)
        {
            SceneManager.LoadScene(levelNames[levelIndex]);
        }
        else
        {
            SceneManager.LoadScene("Completed");
        }
    }

    public static void LoadLevel(int number)
    {
        CGUtils.DebugLog("Loading level, index=" + number);
        // number must be a valid index into levelNames; storing it first means later next and
        // reload calls continue from this level.
        levelIndex = number;
        SceneManager.LoadScene(levelNames[levelIndex]);
    }

    // Reload the current level
    public static void ReloadLevel()
    {   
        // Normal mode reloads by index, while other modes reload the active scene by name, since
        // their scenes aren't in levelNames.
        if (GameGlobals.gameMode == GameModes.normal)
        {
            CGUtils.DebugLog("Loading same level, index=" + levelIndex);
            SceneManager.LoadScene(levelNames[levelIndex]);            
        }
        else
        {
            CGUtils.DebugLog("Loading same level for game mode: " + GameGlobals.gameMode);
            SceneManager.LoadScene(SceneManager.GetActiveScene().name);
        }
    }

    public static string GetLoadedLevelName()
    {
        string levelName = string.Empty;
        levelName = levelNames[levelIndex];

        return levelName;
    }

    public static void LoadEndlessLevel()
    {
        SceneManager.LoadScene("Endless_RollRight");
    }

    public static void LoadSurvivorLevel()
    {
        SceneManager.LoadScene("SurvivorFallingPlatforms");
    }

    public static void LoadBasketballLevel()
    {
        SceneManager.LoadScene("Sports_Basketball");
    }

    public static int GetTotalScoreAllLevels()
    {
        int totalScore = 0;

        for (int i = 0; i < Levels.levelNames.Length; i++)
        {
            // Levels with no stored best score add nothing.
            if (PlayerPrefs.HasKey(Levels.levelNames[i] + "_timeLevelBestScore_v" + GameGlobals.highScoreVersion.ToString()))
            {
                totalScore += PlayerPrefs.GetInt(Levels.levelNames[i] + "_timeLevelBestScore_v" + GameGlobals.highScoreVersion.ToString());
            }
        }

        return totalScore;
    }

    public static int GetTotalLevelsCompleted()
    {
        int levelsCompleted = 0;

        for (int i = 0; i < Levels.levelNames.Length; i++)
        {
            // A level counts as completed when it has any best score stored under the current
            // version.
            if (PlayerPrefs.HasKey(Levels.levelNames[i] + "_timeLevelBestScore_v" + GameGlobals.highScoreVersion.ToString()))
            {
                levelsCompleted++;
            }
        }

        return levelsCompleted;
    }

    public static string CovertLevelScoreToTime(int score)
    {
        // A score is 1000 minus the seconds taken, so a score of 910 gives 90 seconds, shown as
        // 1:30.
        float counter = 1000 - score;
        //display the time:
        int minutes = Mathf.FloorToInt(counter / 60);
        int seconds = Mathf.FloorToInt(counter - minutes * 60);
        return string.Format("{0:0}:{1:00}", minutes, seconds);
    }

    public static string CovertTotalLevelScoreToTime(int totalScore, int levelsCompleted)
    {
        // Each completed level adds 1000 to the base: 3 levels with a total of 2700 give 300
        // seconds, shown as 5:00.
        float counter = 1000 * levelsCompleted - totalScore;
        //display the time:
        int minutes = Mathf.FloorToInt(counter / 60);
        int seconds = Mathf.FloorToInt(counter - minutes * 60);
        return string.Format("{0:0}:{1:00}", minutes, seconds);
    }

    public static string CovertEndlessScoreToTime(int score)
    {
        // Endless scores are already in seconds, so 75 shows as 1:15.
        float counter = score;
        //display the time:
        int minutes = Mathf.FloorToInt(counter / 60);
        int seconds = Mathf.FloorToInt(counter - minutes * 60);
        return string.Format("{0:0}:{1:00}", minutes, seconds);
    }
}
