/*
 * Plays story levels in the simulated engine: Levels loads a level, every loaded scene is built by
 * Scenes.Build, Rewired player 0's axes drive the ball, and Run advances game time. Asserts check
 * GameGlobals state, PlayerPrefs progress keys and InGameGuiHandler panels after finishing, dying,
 * collecting the star, pausing and navigating. Some tests call Levels and GameGlobals directly,
 * without a built level, to check the best-score rule, the next-level guard and the review prompt.
 */
using Rewired;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StoryLevelTests : GameTest
{
    readonly Player player = ReInput.players.GetPlayer(0);

    /// <summary>
    /// Looked up on every access because reloading or restarting a level replaces the UI root;
    /// tests read Gui again after a restart.
    /// </summary>
    InGameGuiHandler Gui => GameObject.FindGameObjectWithTag("UIRoot").GetComponent<InGameGuiHandler>();

    void StartLevel(int index)
    {
        // Subscribed before loading, so the first load and every later reload or next level are
        // built too.
        SceneManager.sceneLoaded += (scene, mode) => Scenes.Build(scene.name);
        Levels.LoadLevel(index);
        Engine.Step();
        Run(0.6f);
    }

    [Fact]
    public void FinishingALevelScoresShowsResultsAndNextLoadsTheNextLevel()
    {
        StartLevel(0);
        // Holding right for four seconds rolls the ball to the flag.
        player.SetAxis("Horizontal", 1);
        Run(4f);

        Assert.Equal(GameState.levelCompleted, GameGlobals.gameState);
        Assert.Equal(LevelOutcome.success, GameGlobals.levelOutcome);
        Assert.Equal(1, PlayerPrefs.GetInt("Tutorial_RollRight_unlocked"));
        Assert.Equal(1, PlayerPrefs.GetInt("Tutorial_RollRight_star"));
        int best = PlayerPrefs.GetInt("Tutorial_RollRight_timeLevelBestScore_v1");
        // A range is used because the exact score depends on how long the roll takes.
        Assert.InRange(best, 990, 999);
        Assert.Equal(2, PlayerPrefs.GetInt("playerScore"));

        InGameGuiHandler gui = Gui;
        Assert.True(gui.uiPanelLevelCompleted.gameObject.activeSelf);
        Assert.StartsWith("Level Time 0:0", gui.uiLabelGameOverTime.text);
        Assert.Equal("Best " + Levels.CovertLevelScoreToTime(best), gui.uiLabelGameOverBestTime.text);
        Assert.StartsWith("Total Time 0:0", gui.uiLabelGameOverTotalTime.text);
        Assert.True(gui.uiLabelGameOverNewRecord.gameObject.activeSelf);
        Assert.True(gui.uiSpriteStarCollected.gameObject.activeSelf);
        // No service runs here, so the results show the failed upload.
        Assert.Equal("UPLOAD FAILED", gui.GetComponent<LeaderboardHandler>().uiLabelLeaderboardStatus.text);

        // Two more seconds let the results panel fade in past 0.4 alpha before Next is clicked.
        Run(2f);
        Assert.True(gui.uiPanelLevelCompleted.alpha > 0.4f);
        gui.OnNextLevel();
        Engine.Step();
        Engine.Step();
        Assert.Equal("Tutorial_RollLeft", SceneManager.GetActiveScene().name);
        Assert.Equal(GameState.running, GameGlobals.gameState);
    }

    [Fact]
    public void DyingShakesPopsFailsAndReloadsTheLevel()
    {
        StartLevel(0);
        // A Death block sits three units ahead on the path; the pop object is tagged so its
        // spawned copy can be counted.
        Scenes.Block("Spikes", new Vector3(3, 0.25f, 0), new Vector2(0.5f, 0.5f), "Death");
        GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerCheckDeathHit>().gameObjectBallPop.tag = "Pop";
        player.SetAxis("Horizontal", 1);

        Run(1f);
        Assert.Equal(LevelOutcome.failed, GameGlobals.levelOutcome);
        Assert.Equal(GameState.levelCompleted, GameGlobals.gameState);
        // The ball is removed, exactly one pop is spawned, and the results panel stays hidden on
        // failure.
        Assert.Null(GameObject.FindGameObjectWithTag("Player"));
        Assert.Equal(1, PlayerPrefs.GetInt("playerDeathCounter"));
        Assert.Single(GameObject.FindGameObjectsWithTag("Pop"));
        Assert.False(Gui.uiPanelLevelCompleted.gameObject.activeSelf);

        // Two seconds later the same level has reloaded on its own; timeSinceLevelLoad under one
        // second shows it is a fresh load.
        Run(2f);
        Assert.Equal("Tutorial_RollRight", SceneManager.GetActiveScene().name);
        Assert.True(Time.timeSinceLevelLoad < 1f);
        Assert.Equal(1, GameGlobals.failedLevelCounter);
        Assert.Equal(GameState.running, GameGlobals.gameState);
        Assert.NotNull(GameObject.FindGameObjectWithTag("Player"));
    }

    [Fact]
    public void StarIsCollectedOnceAndStaysGoneOnceKept()
    {
        StartLevel(0);
        GameObject star = GameObject.FindGameObjectWithTag("Star");
        // The sound is tagged so the number of collect sounds can be counted.
        star.GetComponent<StarHandler>().sfxStarCollected.tag = "Sound";
        GameObject ball = GameObject.FindGameObjectWithTag("Player");
        ball.transform.position = star.transform.position;
        Run(0.1f);
        Assert.True(GameGlobals.isStarCollectedOnLevel);
        Assert.True(star.GetComponent<TweenScale>().enabled);
        // Touching the star again while it scales must not collect it twice: only one sound
        // exists.
        ball.transform.position = star.transform.position;
        Run(0.1f);
        Assert.Single(GameObject.FindGameObjectsWithTag("Sound"));
        Run(0.5f);
        // The star is destroyed after its tween; Unity's == null is true for destroyed objects.
        Assert.True(star == null);

        // Once the star is kept in preferences, reloading the level leaves no star in it.
        PlayerPrefs.SetInt("Tutorial_RollRight_star", 1);
        Levels.LoadLevel(0);
        Engine.Step();
        Engine.Step();
        Assert.Null(GameObject.FindGameObjectWithTag("Star"));
    }

    [Fact]
    public void HudTimerTipPauseTouchButtonsAndVolume()
    {
        StartLevel(0);
        InGameGuiHandler gui = Gui;
        Assert.Equal("Roll right to the flag", gui.uiLabelLevelTip.text);
        // The timer stays blank until the ball moves; after moving, it reads 0:01 and the tip
        // hides about a second later.
        Assert.Equal(string.Empty, gui.uiLabelDistanceTime.text);
        Assert.False(gui.uiButtonJump.gameObject.activeSelf);

        player.SetAxis("Horizontal", 1);
        Run(0.2f);
        player.SetAxis("Horizontal", 0);
        Run(0.9f);
        Assert.Equal("0:01", gui.uiLabelDistanceTime.text);
        Assert.True(gui.uiLabelLevelTip.gameObject.activeSelf);
        Run(1f);
        Assert.False(gui.uiLabelLevelTip.gameObject.activeSelf);

        // Pause sets timeScale to 0 and shows the pause panel; resume restores both.
        gui.OnPauseResume();
        Assert.Equal(0f, Time.timeScale);
        Assert.True(gui.uiPanelPause.gameObject.activeSelf);
        gui.OnPauseResume();
        Assert.Equal(1f, Time.timeScale);
        Assert.False(gui.uiPanelPause.gameObject.activeSelf);

        // Sound is muted by either AudioOff or a full-screen ad and comes back only when both are
        // clear; each change needs a frame to apply.
        PlayerPrefs.SetInt("AudioOff", 1);
        Engine.Step();
        Assert.Equal(0f, AudioListener.volume);
        PlayerPrefs.SetInt("AudioOff", 0);
        GameGlobals.isFullScreenAdBeeingViewed = true;
        Engine.Step();
        Assert.Equal(0f, AudioListener.volume);
        GameGlobals.isFullScreenAdBeeingViewed = false;
        Engine.Step();
        Assert.Equal(1f, AudioListener.volume);

        // The jump button shows only when touch input was used, and the restarted level picks this
        // up.
        GameGlobals.isTouchUsed = true;
        gui.OnRestartClicked();
        Engine.Step();
        Engine.Step();
        Assert.True(Gui.uiButtonJump.gameObject.activeSelf);
    }

    [Fact]
    public void BestScoreIsKeptUnlessBeaten()
    {
        // The scene loads without being built, and LevelCompleted is called directly.
        SceneManager.LoadScene(Levels.levelNames[0]);
        Engine.Step();
        PlayerPrefs.SetInt("Tutorial_RollRight_timeLevelBestScore_v1", 990);
        // 20.2 seconds does not beat the stored 990; 5.4 seconds gives 995 and sets the record
        // flag.
        GameGlobals.totalTime = 20.2f;
        GameGlobals.LevelCompleted();
        Assert.Equal(990, PlayerPrefs.GetInt("Tutorial_RollRight_timeLevelBestScore_v1"));
        Assert.False(GameGlobals.isTimeAttackRecord);

        GameGlobals.totalTime = 5.4f;
        GameGlobals.LevelCompleted();
        Assert.Equal(995, PlayerPrefs.GetInt("Tutorial_RollRight_timeLevelBestScore_v1"));
        Assert.True(GameGlobals.isTimeAttackRecord);
    }

    [Fact]
    public void NextLevelIsGuardedForTwoSecondsAndEndsInCompleted()
    {
        Run(2f);
        // Two calls in a row advance the index only once, since the second falls inside the guard
        // window.
        Levels.LoadNextLevel();
        Levels.LoadNextLevel();
        Assert.Equal(1, Levels.levelIndex);

        Run(2.1f);
        // From the last level, going to the next level loads Completed.
        Levels.levelIndex = Levels.levelNames.Length - 1;
        Levels.LoadNextLevel();
        Engine.Step();
        Assert.Equal("Completed", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void ReviewSceneComesWhenDueAndNotOnceAnswered()
    {
        // With plays equal to the rating threshold and 91 seconds played, the next level is
        // replaced by ReviewGame and the index stays 0.
        PlayerPrefs.SetInt("numberOfTimesPlayed", 2);
        PlayerPrefs.SetInt("RatedGameAfterXPlays", 2);
        Run(91f);
        Levels.LoadNextLevel();
        Engine.Step();
        Assert.Equal("ReviewGame", SceneManager.GetActiveScene().name);
        Assert.Equal(0, Levels.levelIndex);

        // Once a review is recorded, the next level loads normally.
        PlayerPrefs.SetInt("reviewProvided", 1);
        Levels.LoadNextLevel();
        Engine.Step();
        Assert.Equal("Tutorial_RollLeft", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void ResultsShowInStoryModeOnlyOnSuccess()
    {
        StartLevel(0);
        // Failure keeps the results panel hidden in story mode; switching to survivor shows it for
        // the same outcome.
        GameGlobals.LevelFailed();
        Run(0.5f);
        Assert.False(Gui.uiPanelLevelCompleted.gameObject.activeSelf);

        GameGlobals.gameMode = GameModes.survivor;
        Run(0.1f);
        Assert.True(Gui.uiPanelLevelCompleted.gameObject.activeSelf);
    }

    [Fact]
    public void MainMenuButtonReturnsToTheLevelSelect()
    {
        StartLevel(0);
        Run(0.5f);
        // The main menu button loads Menu and sets isBackFromPlaying.
        Gui.OnMainMenuClicked();
        Engine.Step();
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        Assert.True(GameGlobals.isBackFromPlaying);
    }
}
