/*
 * Exercises the endless roll-right mode and the survivor falling-platforms mode. It covers track
 * building, the countdown and flag time bonus, rising floors, falling spikes, camera framing,
 * music pitch, audio settings and game-over results. Scenes open through the base LoadScene so
 * that Scenes.Build fills them, and Run advances simulated time. Private reads non-public instance
 * fields by reflection to check builder and spawner state, and RollBriefly gives a short push of
 * input that the tests use to start a run.
 */
using System.Linq;
using System.Reflection;
using Rewired;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class EndlessSurvivorTests : GameTest
{
    readonly Player player = ReInput.players.GetPlayer(0);

    /// <summary>
    /// These are looked up on each use because scenes are loaded and restarted during a test.
    /// </summary>
    InGameGuiHandler Gui => GameObject.FindGameObjectWithTag("UIRoot").GetComponent<InGameGuiHandler>();
    GameObject Ball => GameObject.FindGameObjectWithTag("Player");
    MusicHandler Music => Object.FindObjectOfType<MusicHandler>();

    /// <summary>
    /// If the field is not found, GetField returns null and the call throws. A wrong T fails the
    /// cast.
    /// </summary>
    static T Private<T>(object target, string field) =>
        (T)target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);

    void Open(string scene)
    {
        LoadScene(scene);
        Run(0.6f);
    }

    void RollBriefly()
    {
        player.SetAxis("Horizontal", 1);
        Run(0.3f);
        player.SetAxis("Horizontal", 0);
        // The velocity is zeroed so the push does not carry into later position checks.
        Ball.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
    }

    [Fact]
    public void EndlessRunBuildsTheTrackCountsDownAndEndsAtZero()
    {
        Open("Endless_RollRight");
        Assert.Null(GameObject.Find("Right Wall"));
        // There are 70 pieces, and piece i sits at 35 * i + 35, so the last is at 2450. The name
        // before '(' gives each piece's kind, and neighbouring pieces must differ in kind.
        GameObject[] pieces = Private<GameObject[]>(Object.FindObjectOfType<EndlessLevelBuilder>(), "instantiatedPieces");
        Assert.Equal(70, pieces.Length);
        for (int i = 0; i < pieces.Length; i++)
        {
            Assert.Equal(i * 35 + 35, pieces[i].transform.position.x);
            if (i > 0) Assert.NotEqual(pieces[i - 1].name.Split('(')[0], pieces[i].name.Split('(')[0]);
        }
        // There are 35 flags, and nothing is tagged Piece until the ball comes near.
        Assert.Equal(35, GameObject.FindGameObjectsWithTag("Flag").Length);
        Assert.Empty(GameObject.FindGameObjectsWithTag("Piece"));

        Ball.transform.position = new Vector3(40, 0.25f, 0);
        Run(0.6f);
        // With the ball at x = 40, the pieces at 35 and 70 are the ones tagged Piece, and distance
        // travelled reads 40.
        Assert.Equal(new[] { 35f, 70f }, GameObject.FindGameObjectsWithTag("Piece").Select(p => p.transform.position.x).OrderBy(x => x));
        Assert.Equal(40, (int)GameGlobals.distanceTravelled);
        Assert.True(Camera.main.transform.position.x > 30);

        // The intro loop plays until the first input, which switches to the main track with the
        // timer at 35.
        Assert.True(Music.audioSourceLoopingIntroMusic.isPlaying);
        RollBriefly();
        Assert.False(Music.audioSourceLoopingIntroMusic.isPlaying);
        Assert.True(Music.audioSourceMainMusic.isPlaying);
        Assert.Equal("35", Gui.uiLabelEndlessTimer.text);
        Assert.EndsWith("m", Gui.uiLabelDistanceTime.text);

        // Moving onto the leftmost flag collects it.
        Ball.transform.position = GameObject.FindGameObjectsWithTag("Flag").Select(f => f.transform.position).OrderBy(p => p.x).First();
        Run(0.1f);
        Assert.Equal(1, GameGlobals.numberOfCollectedFlagsEndless);
        Ball.GetComponent<Rigidbody2D>().velocity = Vector2.zero;

        // The pitch rises as time runs out: 1.15 after 47 s more, then 1.25 with the danger colour
        // 5 s later. Another 4 s ends the run as failed.
        Run(47f);
        Assert.Equal(1.15f, Music.audioSourceMainMusic.pitch);
        Run(5f);
        Assert.Equal(1.25f, Music.audioSourceMainMusic.pitch);
        Assert.Equal(Gui.colorTimeLeftDanger, Gui.uiLabelEndlessTimer.color);
        Run(4f);
        Assert.Equal(GameState.levelCompleted, GameGlobals.gameState);
        Assert.Equal(LevelOutcome.failed, GameGlobals.levelOutcome);
        // On failure the ball is made static, and its whole distance is shown, saved as best and
        // turned into the game-over message.
        Assert.Equal(RigidbodyType2D.Static, Ball.GetComponent<Rigidbody2D>().bodyType);
        int distance = (int)GameGlobals.distanceTravelled;
        Assert.Equal("Distance " + distance + "M", Gui.uiLabelGameOverTime.text);
        Assert.Equal(distance, PlayerPrefs.GetInt("longestDistance_Endless_RollRight"));
        Assert.Equal(CGUtils.GetGameOverMessage(distance), Gui.uiLabelGameOverTotalTime.text);
        Run(2f);
        Assert.True(Music.audioSourceMainMusic.volume < 0.5f);

        SceneManager.LoadScene("Menu");
        Engine.Step();
        Assert.Null(GameObject.Find("Platform"));
    }

    [Fact]
    public void FlagsAddLessTimeDownToTwelveSeconds()
    {
        // From zero, TimeExtended is called eleven times. Each call adds a second less than the
        // one before, from 20 down to 12, and then stays at 12.
        GameGlobals.endTime = 0;
        int[] added = new int[11];
        for (int i = 0; i < added.Length; i++)
        {
            float before = GameGlobals.endTime;
            GameGlobals.TimeExtended();
            added[i] = (int)(GameGlobals.endTime - before);
        }
        Assert.Equal(new[] { 20, 19, 18, 17, 16, 15, 14, 13, 12, 12, 12 }, added);
    }

    [Fact]
    public void SurvivorRisesSpawnsDropsSpikesAndEndsOnTheFloor()
    {
        Open("SurvivorFallingPlatforms");
        // Survivor starts with one tile group at y = 9.5 and 54 spikes 0.3 apart from x = -8, so
        // the last is at 7.9.
        Assert.Single(GameObject.FindGameObjectsWithTag("TileGroup"));
        Assert.Equal(9.5f, GameObject.FindGameObjectsWithTag("TileGroup")[0].transform.position.y);
        FallMovementHandler[] spikes = Object.FindObjectOfType<AvoidanceHandler>().fallMovementHandlers;
        Assert.Equal(54, spikes.Length);
        Assert.Equal(-8f + 0.3f * 53, spikes[53].transform.position.x, 3);
        GameObject killer = GameObject.Find("BottomKillerPlatform");
        float killerStart = killer.transform.position.y;

        // After the first input the floor and spikes wait about three seconds. Nothing has moved
        // at 2.9 s, and both have by 3.9 s.
        RollBriefly();
        Run(2.9f);
        Assert.Equal(killerStart, killer.transform.position.y);
        Assert.DoesNotContain(spikes, s => s.isFalling);
        Run(1f);
        Assert.True(killer.transform.position.y > killerStart);
        Assert.Contains(spikes, s => s.isFalling);
        FallMovementHandler falling = spikes.First(s => s.isFalling);
        float spikeY = falling.transform.position.y;
        Run(0.1f);
        Assert.True(falling.transform.position.y < spikeY);

        // The rising floor ends the run within ten more seconds. The rounded seconds feed the
        // label, the best score and the message.
        Run(10f);
        Assert.Equal(GameState.levelCompleted, GameGlobals.gameState);
        int seconds = Mathf.RoundToInt(GameGlobals.totalTime);
        Assert.Equal("Time " + Levels.CovertEndlessScoreToTime(seconds), Gui.uiLabelGameOverTime.text);
        Assert.Equal(seconds, PlayerPrefs.GetInt("SurvivorFallingPlatforms_surviorBestScore_v1"));
        Assert.Equal(CGUtils.GetGameOverMessageSurvivor(seconds), Gui.uiLabelGameOverTotalTime.text);
    }

    [Fact]
    public void SurvivorLateInTheGameStartsItsSpikesAndTimeAfresh()
    {
        LoadScene("Menu");
        // Spending 100 s in the menu first checks that the spike delay and run time count from
        // this run's start.
        Run(100f);
        MainMenu menu = Object.FindObjectOfType<MainMenu>();
        menu.OnSurivorSelected();
        menu.OnStart1Player();
        Run(0.6f);
        RollBriefly();
        Run(3f);
        Assert.DoesNotContain(Object.FindObjectOfType<AvoidanceHandler>().fallMovementHandlers, s => s.isFalling);
        Run(14f);
        Assert.True(GameGlobals.totalTime > 5f);

        // After a restart with no input, the floor ends the run within 12 s and the shown time is
        // 0:00.
        Gui.OnRestartClicked();
        Run(12f);
        Assert.Equal(GameState.levelCompleted, GameGlobals.gameState);
        Assert.Equal("Time 0:00", Gui.uiLabelGameOverTime.text);
    }

    [Fact]
    public void SurvivorCameraFollowsTheHighestBallAndZoomsOutWhenTheySpread()
    {
        Open("SurvivorFallingPlatforms");
        Camera camera = Camera.main;
        float size = camera.orthographicSize;
        // This second Player-tagged object exists before the camera handler is replaced, and the
        // new handler is given the floor to track.
        new GameObject("Second Ball") { tag = "Player" }.transform.position = new Vector3(2, 8, 0);
        Object.Destroy(camera.GetComponent<CameraHandler>());
        camera.gameObject.AddComponent<CameraHandler>().bottomPlatformTransform = GameObject.Find("BottomKillerPlatform").transform;
        Run(3f);
        // The camera rises toward the higher object and stays at x = 0. Its size grows by more
        // than 2 to frame both.
        Assert.True(camera.transform.position.y > 6f);
        Assert.Equal(0f, camera.transform.position.x);
        Assert.True(camera.orthographicSize > size + 2f);
    }

    [Fact]
    public void TileGroupsFarBelowTheFloorGoBackToThePool()
    {
        Open("SurvivorFallingPlatforms");
        // With the floor moved to y = 30, every tile group lies far below it and is gone after one
        // step.
        GameObject.Find("BottomKillerPlatform").transform.position = new Vector3(0, 30, 0);
        Engine.Step();
        Assert.Empty(GameObject.FindGameObjectsWithTag("TileGroup"));
    }

    [Fact]
    public void FloorSpeedRisesEachSecondUpTo305()
    {
        SceneManager.LoadScene("SurvivorFallingPlatforms");
        Engine.Step();
        GameObject floor = new GameObject("Floor");
        floor.AddComponent<Rigidbody2D>().isKinematic = true;
        floor.AddComponent<BottomPlatformSurvivorHandler>();
        Run(10f);
        float y = floor.transform.position.y;
        Run(1f);
        // After 10 s the rise per second is 1.25 + 0.03 * 7.5 = 1.475. After about 70 s it is
        // 3.05.
        Assert.Equal(1.25f + 0.03f * 7.5f, floor.transform.position.y - y, 1);
        Run(60f);
        y = floor.transform.position.y;
        Run(1f);
        Assert.Equal(3.05f, floor.transform.position.y - y, 2);
    }

    [Fact]
    public void SpikesDropFasterInSteps()
    {
        // The spawner stands alone in survivor mode, and its private delay is read every 4 s from
        // 3.9 s. It reads 100 before spiking starts, then 0.6, 0.55, 0.5 and 0.475.
        GameGlobals.gameMode = GameModes.survivor;
        AvoidanceHandler spikes = new GameObject("Spikes").AddComponent<AvoidanceHandler>();
        spikes.objectToSpawn = Scenes.Prefab("Spike");
        spikes.objectToSpawn.AddComponent<FallMovementHandler>();
        float[] expected = { 100f, 0.6f, 0.55f, 0.5f, 0.475f };
        for (int i = 0; i < expected.Length; i++)
        {
            Run(i == 0 ? 3.9f : 4f);
            Assert.Equal(expected[i], Private<float>(spikes, "delayBetweenSpikes"), 3);
        }
    }

    [Fact]
    public void SurvivorMusicSpeedsUpFromThirtySecondsAndAudioFollowsTheSetting()
    {
        Open("SurvivorFallingPlatforms");
        // The floor is disabled so the run lasts long enough to reach the pitch checks.
        GameObject.Find("BottomKillerPlatform").SetActive(false);
        Run(30f);
        Assert.Equal(1.025f, Music.audioSourceMainMusic.pitch, 3);
        Run(20f);
        Assert.Equal(1.05f, Music.audioSourceMainMusic.pitch, 3);
        Assert.True(Music.audioSourceLoopingIntroMusic.volume > 0.45f);

        // EnableAudio follows the saved AudioOff value: with 1 the listener stays at 0, and with 0
        // it goes back to 1.
        PlayerPrefs.SetInt("AudioOff", 1);
        GameGlobals.DisableAudio();
        GameGlobals.EnableAudio();
        Assert.Equal(0f, AudioListener.volume);
        PlayerPrefs.SetInt("AudioOff", 0);
        GameGlobals.EnableAudio();
        Assert.Equal(1f, AudioListener.volume);
    }
}
