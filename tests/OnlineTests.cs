/*
 * Exercises the leaderboard download and upload, country lookup, end-of-game survey and server
 * logging against a local GameService that each test starts and seeds. Most tests call
 * StartService, add board entries, then either open the Menu scene or build a leaderboard with
 * Scenes.Leaderboard, and step frames with Engine.Step so requests finish before the asserts run.
 * The player's own entry is matched through the "playerUniqueID" preference, set to "me-id". Tests
 * that never start the service check the failure text shown instead.
 */
using System.Collections.Generic;
using System.Linq;
using GameServer;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class OnlineTests : GameTest
{
    /// <summary>
    /// Story-mode board; the upload theory's normal-mode case posts to the same "_TotalTime_v1"
    /// suffix.
    /// </summary>
    static readonly string NormalBoard = GameGlobals.gameName + "_TotalTime_v1";

    /// <summary>
    /// The player id is stored before the scene loads so the handler can find the player's own
    /// rank; callers assert straight after returning, so the two steps are what let the download be
    /// applied.
    /// </summary>
    LeaderboardHandler OpenMenuLeaderboard()
    {
        PlayerPrefs.SetString("playerUniqueID", "me-id");
        LoadScene("Menu");
        Engine.Step();
        Engine.Step();
        return Object.FindObjectOfType<LeaderboardHandler>();
    }

    /// <summary>
    /// Single throws when a row has no label, or more than one, with that object name, so a renamed
    /// label fails the test instead of being skipped.
    /// </summary>
    static UILabel Label(Transform row, string name) => row.GetComponentsInChildren<UILabel>().Single(l => l.gameObject.name == name);

    [Fact]
    public void MenuListShowsRowsRankAndSwitchesListType()
    {
        GameService s = StartService();
        // Three story entries and one survivor entry: only the three show until the list type is
        // switched.
        AddEntry(s, NormalBoard, "Ann", 1900, "SE", "2");
        AddEntry(s, NormalBoard, "Me", 990, "NO", "1", "me-id");
        AddEntry(s, NormalBoard, "Bob", 950, "", "1");
        AddEntry(s, GameGlobals.gameName + "_SurvivorFallingPlatforms_v1", "Cy", 125, "FI", "");

        LeaderboardHandler board = OpenMenuLeaderboard();
        List<Transform> rows = board.uiHighScoreGrid.GetChildList();
        Assert.Equal(3, rows.Count);
        Assert.Equal("1.", Label(rows[0], "rankLabel").text);
        Assert.Equal("Ann", Label(rows[0], "nameLabel").text);
        // The asserts pair 1900 points with 1:40 here and 125 survivor points with 2:05 below, so
        // the two boards turn points into time differently.
        Assert.Equal("1:40", Label(rows[0], "timeLabel").text);
        Assert.Equal("2", Label(rows[0], "levelsCompleted").text);
        // The country code becomes a lower-case flag sprite name; Bob's empty country disables the
        // sprite in his row.
        Assert.Equal("se", rows[0].GetComponentInChildren<UISprite>().spriteName);
        // The row carrying id me-id gets the highlight colour while other rows stay white.
        Assert.Equal(CGUtils.HexToColor("dd5143"), Label(rows[1], "nameLabel").color);
        Assert.Equal(Color.white, Label(rows[0], "nameLabel").color);
        Assert.False(rows[2].GetComponentInChildren<UISprite>().enabled);
        // Me's 990 lies between Ann's 1900 and Bob's 950, giving rank 2.
        Assert.Equal("Rank 2", board.uiLabelRank.text);
        Assert.False(board.uiLabelLeaderboardStatus.gameObject.activeSelf);
        Assert.Equal("Story", board.uILabelLeaderboardHeader.text);
        Assert.Equal("Levels\nbeat", board.uiLabelExplainerTextCompleteLevels.text);

        // The list switch is read from Rewired player 1, while scrolling in the next test uses
        // player 0.
        Rewired.ReInput.players.GetPlayer(1).SetButton("ChangeLeaderboardType", true);
        Engine.Step();
        Engine.Step();
        Engine.Step();
        rows = board.uiHighScoreGrid.GetChildList();
        Assert.Single(rows);
        Assert.Equal("Cy", Label(rows[0], "nameLabel").text);
        Assert.Equal("2:05", Label(rows[0], "timeLabel").text);
        // "-" is shown when the player has no entry on the displayed board.
        Assert.Equal("-", board.uiLabelRank.text);
        Assert.Equal("Survivor", board.uILabelLeaderboardHeader.text);
        Assert.Equal("Time", board.uiLabelExplainerTexttimeLabel.text);
        // The levels explainer is blanked for the survivor board.
        Assert.Equal(string.Empty, board.uiLabelExplainerTextCompleteLevels.text);
    }

    [Fact]
    public void PlayerBeyondTheListGetsTheRankAndTheListCentres()
    {
        GameService s = StartService();
        // P0 to P100 score 5000 down to 4900, and Me's 10 comes last, so there are 102 entries in
        // total.
        for (int i = 0; i < 101; i++)
        {
            AddEntry(s, NormalBoard, "P" + i, 5000 - i, "SE", "5");
        }
        AddEntry(s, NormalBoard, "Me", 10, "SE", "1", "me-id");

        LeaderboardHandler board = OpenMenuLeaderboard();
        List<Transform> rows = board.uiHighScoreGrid.GetChildList();
        // The list holds only 100 rows while the rank still reports 102. The view centres on the
        // last shown row, index 99, one frame later.
        Assert.Equal(100, rows.Count);
        Assert.Equal("Rank 102", board.uiLabelRank.text);
        Engine.Step();
        Assert.Equal(rows[99], board.uiHighScoreGrid.GetComponent<UICenterOnChild>().centeredObject);

        float start = board.uiScrollView.transform.localPosition.y;
        // Holding the vertical axis for half a second must move the scroll view away from its
        // start.
        Rewired.ReInput.players.GetPlayer(0).SetAxis("Move Vertical", 1);
        Run(0.5f);
        Assert.NotEqual(start, board.uiScrollView.transform.localPosition.y);
    }

    [Fact]
    public void AnEmptyReplyLeavesTheListEmpty()
    {
        // The service runs but holds no entries, so the reply is empty and so are the global list,
        // the grid and the rank.
        StartService();
        LeaderboardHandler board = OpenMenuLeaderboard();
        Assert.Empty(GameGlobals.highScoreList);
        Assert.Empty(board.uiHighScoreGrid.GetChildList());
        Assert.Equal("-", board.uiLabelRank.text);
    }

    [Fact]
    public void UnreachableServiceShowsDownloadFailed()
    {
        // With no service started, the download fails and the completed flag is set anyway.
        LeaderboardHandler board = OpenMenuLeaderboard();
        Assert.Equal("DOWNLOAD FAILED", board.uiLabelLeaderboardStatus.text);
        Assert.True(board.isLeaderboardDownloadProcessCompleted);
    }

    /// <summary>
    /// Each row gives the scene, mode, board suffix and expected points. Normal uploads the stored
    /// best of 995, endless turns 123.9 distance into 123, survivor turns 61.7 seconds into 62, and
    /// sports sends the score of 17.
    /// </summary>
    [Theory]
    [InlineData("Tutorial_RollRight", GameModes.normal, "_TotalTime_v1", 995)]
    [InlineData("Endless_RollRight", GameModes.endless, "_Endless_RollRight_v1", 123)]
    [InlineData("SurvivorFallingPlatforms", GameModes.survivor, "_SurvivorFallingPlatforms_v1", 62)]
    [InlineData("Sports_Basketball", GameModes.sports, "_Sports_Basketball_v1", 17)]
    public void EachModeUploadsToItsBoardAndDownloadsAgain(string scene, GameModes mode, string boardName, int points)
    {
        GameService s = StartService();
        PlayerPrefs.SetString("playerUniqueID", "me-id");
        PlayerPrefs.SetString("PlayerName", "Me");
        // The country is stored as "se" but is expected on the board as "SE".
        PlayerPrefs.SetString("CountryCode", "se");
        PlayerPrefs.SetInt("Tutorial_RollRight_timeLevelBestScore_v1", 995);
        SceneManager.LoadScene(scene);
        Engine.Step();
        // Every mode gets the same globals after the scene has loaded; each case reads only the
        // value its mode uploads.
        GameGlobals.gameMode = mode;
        GameGlobals.distanceTravelled = 123.9f;
        GameGlobals.totalTime = 61.7f;
        GameGlobals.playerScore = 17;
        GameObject gui = new GameObject("GUI");
        LeaderboardHandler board = Scenes.Leaderboard(gui, gui);
        Engine.Step();

        board.SendScore();
        Engine.Step();
        Engine.Step();
        RankEntry entry = s.boards[GameGlobals.gameName + boardName]["me-id"];
        Assert.Equal(points, entry.points);
        Assert.Equal("SE", entry.country);
        Assert.Equal("Me", entry.name);
        // Only normal mode sends additional data, here "1".
        Assert.Equal(mode == GameModes.normal ? "1" : string.Empty, entry.additionalData);
        // After uploading, the handler shows the board containing the new entry.
        Assert.Single(board.uiHighScoreGrid.GetChildList());
    }

    [Fact]
    public void OfflineModeSendsNothing()
    {
        GameService s = StartService();
        // With offline mode on, nothing reaches the service and the status starts with "Offline
        // mode".
        PlayerPrefs.SetInt("offlineMode", 1);
        GameObject gui = new GameObject("GUI");
        LeaderboardHandler board = Scenes.Leaderboard(gui, gui);
        Engine.Step();
        board.SendScore();
        Engine.Step();
        Assert.StartsWith("Offline mode", board.uiLabelLeaderboardStatus.text);
        Assert.Empty(s.boards);
    }

    [Fact]
    public void UploadFailsWithoutTheService()
    {
        GameObject gui = new GameObject("GUI");
        LeaderboardHandler board = Scenes.Leaderboard(gui, gui);
        Engine.Step();
        // With no service running, the upload reports "UPLOAD FAILED".
        board.SendScore();
        Engine.Step();
        Assert.Equal("UPLOAD FAILED", board.uiLabelLeaderboardStatus.text);
    }

    [Fact]
    public void CountryComesFromTheGeoLookUpUnlessOneIsKept()
    {
        GameService s = StartService();
        // The first setup takes the country from the service's lookup and stores it in lower case.
        new GameObject("Setup").AddComponent<SetupGame>();
        Engine.Step();
        Assert.Equal("se", PlayerPrefs.GetString("CountryCode"));

        s.country = "DE";
        // The one-time flag is reset so the second SetupGame runs setup again; the lookup now
        // answers DE, but the stored "se" is kept.
        GameGlobals.isOneTimeSetupCompleted = false;
        new GameObject("Setup").AddComponent<SetupGame>();
        Engine.Step();
        Assert.Equal("se", PlayerPrefs.GetString("CountryCode"));
    }

    [Fact]
    public void SurveyAnswerIsSentThenTheGameRestarts()
    {
        GameService s = StartService();
        LoadScene("Completed");
        GameCompletedSurveyHandler survey = Object.FindObjectOfType<GameCompletedSurveyHandler>();
        // The newsletter button only opens a URL, recorded in Application.openedURLs.
        survey.OnNewsletterClicked();
        Assert.Equal(new[] { "https://newsletter.example/signup" }, Application.openedURLs);
        // Answering yes posts the response with survey id "4", then loads Intro.
        survey.OnYesClicked();
        Engine.Step();
        Assert.Equal("Yes", s.surveyResponses.Single()["response"]);
        Assert.Equal("4", s.surveyResponses.Single()["responseToSurveyID"]);
        Assert.Equal("Intro", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void SurveyOnAndroidAsksForARatingAndAnAnswerEndsIt()
    {
        StartService();
        // On Android, a yes answer opens the rating panel instead of restarting the game.
        Engine.platform = RuntimePlatform.Android;
        LoadScene("Completed");
        GameCompletedSurveyHandler survey = Object.FindObjectOfType<GameCompletedSurveyHandler>();
        survey.OnYesClicked();
        Engine.Step();
        Assert.Equal("Completed", SceneManager.GetActiveScene().name);
        Assert.True(survey.uiPanelRate.gameObject.activeSelf);
        Assert.False(survey.uiPanelSurvey.gameObject.activeSelf);

        // Escape counts as answering the rating prompt: reviewProvided is set and the game goes to
        // Menu.
        Engine.SetKey(KeyCode.Escape, true);
        Engine.Step();
        Assert.Equal(1, PlayerPrefs.GetInt("reviewProvided"));
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void LogsReachTheService()
    {
        GameService s = StartService();
        // The log entry carries the country code taken from preferences.
        PlayerPrefs.SetString("CountryCode", "se");
        LoadScene("Menu");
        Engine.Step();
        Object.FindObjectOfType<MainMenu>().LogToServer("MENU", "hello");
        Engine.Step();
        Assert.Contains(s.logs, l => l["logHeader"] == "MENU" && l["logData"] == "hello" && l["countryCode"] == "se");
    }
}
