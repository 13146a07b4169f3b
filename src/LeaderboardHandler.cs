/*
 * Downloads, shows and uploads online leaderboards for four game lists: story, survivor, endless
 * and basketball. GetLeaderboard clears the shared GameGlobals.highScoreList and the grid rows,
 * then GetHighScoreListCo fetches a pipe-separated reply. ParseHighScoreList fills the list, and
 * CreateUIHighScoreList turns it into one row per entry. If the local player is not on the list,
 * GetPlayerRankCo fetches their rank. In Update, Rewired input cycles the list type and scrolls,
 * and the view is centered on the player's row once each list is built. SendScore uploads the
 * current game's result and then reloads the list.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Rewired;
using System.Collections;
using System.Collections.Generic;

public class LeaderboardHandler : MonoBehaviour
{
    /// <summary>
    /// Each value maps to a server list name, built from GameGlobals.gameName, a per-type suffix
    /// and GameGlobals.highScoreVersion.
    /// </summary>
    public enum LeaderboardType { NORMAL, SURVIVOR, ENDLESSRUNNER, BASKETBALL };
    private LeaderboardType leaderboardType = LeaderboardType.NORMAL;

    public enum LeaderboardSorting { NEAR, FRIENDS, TOP100 };
    private LeaderboardSorting leaderboardSorting = LeaderboardSorting.NEAR;

    [Header("Prefabs")]
    public GameObject highScoreItemGameObject;

    [Header("Scrollviews")]
    public UIScrollView uiScrollView;

    public UIGrid uiHighScoreGrid;
    private UICenterOnChild uiCenterOnChild;

    /// <summary>
    /// False while a download is pending. Update ignores input and centering until it is true
    /// again, after rows are built or after a failed download.
    /// </summary>
    public bool isLeaderboardDownloadProcessCompleted = false;
    private bool isRetryAppended = false;
    /// <summary>
    /// Reset to false after each list build. It becomes true through OnCenterFinished, or at once
    /// when no centering is needed. Scrolling waits for it.
    /// </summary>
    private bool isCenteredCompleted = false;

    [Header("Labels")]
    public UILabel uILabelLeaderboardHeader;
    public UILabel uiLabelRank;
    public UILabel uiLabelLeaderboardStatus;
    public UILabel uiLabelExplainerTexttimeLabel;
    public UILabel uiLabelExplainerTextCompleteLevels;

    [Header("Buttons")]
    public UIButton uiButtonChangeLeaderboardSortingMode = null;
    public UILabel uiLabelButtonChangeLeaderboardSortingMode = null;
    public UILabel uiLabelNextLeaderboardButtonLabel = null;

    [Header("Navigation")]
    public UIGrid uiGridChangeListTypeAndSorting;

    [Header("SFX")]
    public AudioSource audioSourceClickSFX;   

    /// <summary>
    /// Row of the local player, or null when the player is not on the list.
    /// </summary>
    private GameObject playersHighScoreItem;
    /// <summary>
    /// Target for UICenterOnChild: the player's row, or the last row when the player is absent.
    /// </summary>
    private GameObject highScoreObjectToCenterOn;
    private GameObject lastAddedHighScoreObject;
    private GameObject firstAddedHighScoreObject;
    private GameObject topCenterHighScoreObject;
    private bool hasUserCycledLeaderboardType = false;

    private bool isLeaderboardParticleFireworksStarted = false;

    private void Awake()
    {
        // Taken in Awake so Start can attach OnCenterFinished to it.
        uiCenterOnChild = uiHighScoreGrid.GetComponent<UICenterOnChild>();
    }

    private void Start()
    {
        // The menu downloads the story list right away. In game scenes the type follows the game
        // mode and only the labels are set, so no download starts until SendScore.
        if (SceneManager.GetActiveScene().name == "Menu")
        {
            leaderboardType = LeaderboardType.NORMAL;
            GetLeaderboard();
        }
        else
        {
            // A game mode that matches none of these keeps the NORMAL type.
            if (GameGlobals.gameMode == GameModes.normal)
            {
                leaderboardType = LeaderboardType.NORMAL;
            }

            if (GameGlobals.gameMode == GameModes.endless)
            {
                leaderboardType = LeaderboardType.ENDLESSRUNNER;
            }
            if (GameGlobals.gameMode == GameModes.survivor)
            {
                leaderboardType = LeaderboardType.SURVIVOR;
            }
            if (GameGlobals.gameMode == GameModes.sports)
            {
                leaderboardType = LeaderboardType.BASKETBALL;
            }
            UpdateLeaderBoardTextsAndBestScores();
        }

        uiCenterOnChild.onFinished = OnCenterFinished;
    }

    private void Update()
    {
        if (GameGlobals.isApplicationQuiting) return; // Do not update anything if we are quiting

        // Check for player change list type input
        float delta = 0.0f;

        if (isLeaderboardDownloadProcessCompleted)
        {
            // Every Rewired player is polled. A later player's non-zero axis overwrites an earlier
            // one, and within a player "Vertical stick2" wins over "Move Vertical".
            for (int i = 0; i < ReInput.players.playerCount; i++)
            {
                Player aPlayer = ReInput.players.GetPlayer(i);
                // Changing the list type takes precedence over sorting when both buttons go down
                // in the same frame.
                if (aPlayer.GetButtonDown("ChangeLeaderboardType"))
                {
                    CycleLeaderboardType();
                }
                else if (aPlayer.GetButtonDown("ChangeLeaderboardSortingMode"))
                {
                    CycleLeaderboardSorting();
                }

                float aValue = 0.0f;
                if (SceneManager.GetActiveScene().name == "Menu") // In menu also accept vertical keys
                {
                    aValue = aPlayer.GetAxis("Move Vertical");
                    if (aValue != 0)
                    {
                        delta = aValue;
                    }
                }

                aValue = aPlayer.GetAxis("Vertical stick2");
                if (aValue != 0)
                {
                    delta = aValue;
                }
            }

            // CenterOn is called each frame until OnCenterFinished fires. It is used only for
            // lists of more than 20 rows; with 15 rows, for example, centering is marked done at
            // once.
            if (!isCenteredCompleted)
            {
                if (highScoreObjectToCenterOn != null && GameGlobals.highScoreList.Count > 20)
                {
                    uiCenterOnChild.CenterOn(highScoreObjectToCenterOn.transform);
                }
                else
                {
                    // There pr definition is no one to center upon
                    isCenteredCompleted = true;
                }
            }

            // Allow player input if in Menu Scene
            if (SceneManager.GetActiveScene().name == "Menu")
            {
                if (isCenteredCompleted)
                {
                    // The scroll amount scales with frame time. A full stick value of 1.0 at 60
                    // frames per second scrolls about 0.0167 per frame.
                    uiScrollView.Scroll(delta * Time.deltaTime);
                }
            }
        }
    }

    public void SendScore()
    {
        // SendHighScoreCo clears the list, uploads the score and, on success, calls GetLeaderboard
        // to redownload.
        StartCoroutine(SendHighScoreCo());
        uiLabelLeaderboardStatus.gameObject.SetActive(true);
    }

    public void CycleLeaderboardType()
    {
        // The order is NORMAL, SURVIVOR, ENDLESSRUNNER, BASKETBALL, then back to NORMAL.
        if (leaderboardType == LeaderboardType.NORMAL)
        {
            leaderboardType = LeaderboardType.SURVIVOR;
        }
        else if (leaderboardType == LeaderboardType.SURVIVOR)
        {
            leaderboardType = LeaderboardType.ENDLESSRUNNER;
        }
        else if (leaderboardType == LeaderboardType.ENDLESSRUNNER)
        {
            leaderboardType = LeaderboardType.BASKETBALL;
        }
        else
        {
            leaderboardType = LeaderboardType.NORMAL;
        }

        audioSourceClickSFX.Play();
        hasUserCycledLeaderboardType = true;
        // Each cycle discards the current rows and starts a new download.
        GetLeaderboard();
    }

    public void CycleLeaderboardSorting()
    {
    }

    /// <summary>
    /// Writes the header with the list type shown and the explainer labels with its columns.
    /// </summary>
    public void UpdateLeaderBoardTextsAndBestScores()
    {
        CGUtils.DebugLog("UpdateLeaderBoardTextsAndBestScores() type: " + leaderboardType.ToString());

        if (leaderboardType == LeaderboardType.NORMAL)
        {
            uILabelLeaderboardHeader.text = "Story";
            uiLabelExplainerTexttimeLabel.text = "Total Time";
            uiLabelExplainerTextCompleteLevels.text = "Levels\nbeat";
        }
        // Only the story list has a levels column, so the other types clear that label.
        if (leaderboardType == LeaderboardType.ENDLESSRUNNER)
        {
            uILabelLeaderboardHeader.text = "Endless";
            uiLabelExplainerTexttimeLabel.text = "Distance";
            uiLabelExplainerTextCompleteLevels.text = string.Empty;
        }
        if (leaderboardType == LeaderboardType.SURVIVOR)
        {
            uILabelLeaderboardHeader.text = "Survivor";
            uiLabelExplainerTexttimeLabel.text = "Time";
            uiLabelExplainerTextCompleteLevels.text = string.Empty;
        }
        if (leaderboardType == LeaderboardType.BASKETBALL)
        {
            uILabelLeaderboardHeader.text = "Basketball";
            uiLabelExplainerTexttimeLabel.text = "Score";
            uiLabelExplainerTextCompleteLevels.text = string.Empty;
        }
    }

    public void GetLeaderboard()
    {
        CGUtils.DebugLog("GetLeaderboard() type: " + leaderboardType.ToString());

        // Labels are updated first so the header already shows the new type while the list
        // downloads.
        UpdateLeaderBoardTextsAndBestScores();

        // Clear HighScoreList
        GameGlobals.highScoreList.Clear();

        // Clear UIGrid of HighScoreItems.
        List<Transform> childList = uiHighScoreGrid.GetChildList();
        for (int i = 0; i < childList.Count; i++)
        {
            // Destroy removes the rows at the end of the frame, not at once.
            Destroy(childList[i].gameObject);
        }

        uiHighScoreGrid.GetChildList().Clear();

        // Blocks input and centering in Update until GetHighScoreListCo finishes.
        isLeaderboardDownloadProcessCompleted = false;

        uiLabelLeaderboardStatus.text = "Downloading";
        uiLabelLeaderboardStatus.gameObject.SetActive(true);
        StartCoroutine(GetHighScoreListCo());
    }

    private void OnCenterFinished()
    {
        isCenteredCompleted = true;
        CGUtils.DebugLog("OnCenterFinished");
    }

    /// <summary>
    /// Builds one grid row per entry in GameGlobals.highScoreList, in list order, with rank equal
    /// to the 1-based position. The local player's row is found by matching playerUniqueID. That
    /// sets the rank label, and PlayerRankedNumber1 is set when the player is first. Afterwards it
    /// picks the row to center on, lays out the grid and re-enables input.
    /// </summary>
    public void CreateUIHighScoreList()
    {
        CGUtils.DebugLog("CreateUIHighScoreList, length: " + GameGlobals.highScoreList.Count.ToString());

        int iterationCount = 0;
        bool isPlayersScore = false;
        int playersPositionOnTheList = -1;
        string playersUniqueID = PlayerPrefs.GetString("playerUniqueID");

        lastAddedHighScoreObject = null;
        firstAddedHighScoreObject = null;
        topCenterHighScoreObject = null;

        foreach (HighScoreListItem item in GameGlobals.highScoreList)
        {
            GameObject highScoreItemObject = uiHighScoreGrid.gameObject.AddChild(highScoreItemGameObject);
            lastAddedHighScoreObject = highScoreItemObject; // The last object added to the list (may be the player itself)

            // Index 0 is the first row, and index 10 is the eleventh row.
            if (iterationCount == 0)
            {
                firstAddedHighScoreObject = highScoreItemObject; // The first object added to the list (may be the player itself)
            }
            if (iterationCount == 10)
            {
                topCenterHighScoreObject = highScoreItemObject; // The top center of the list
            }

            UILabel[] uiLabelArray = highScoreItemObject.GetComponentsInChildren<UILabel>();

            iterationCount++;
            // Rows are named by their rank, so the third row becomes "3".
            highScoreItemObject.name = iterationCount.ToString();

            // Set color - if its the players high score set it red
            if (item.playerUniqueID == playersUniqueID)
            {
                isPlayersScore = true;
            }
            else
            {
                isPlayersScore = false;
            }
            Color colorText = CGUtils.HexToColor("dd5143");
            if (isPlayersScore)
            {
                colorText = CGUtils.HexToColor("dd5143");
                playersHighScoreItem = highScoreItemObject;
                // Holds the player's 1-based rank. It stays -1 if no entry matches the stored
                // playerUniqueID.
                playersPositionOnTheList = iterationCount; // Remember players position on the list
                uiLabelRank.text = "Rank " + iterationCount.ToString();
                if (iterationCount == 1)
                {
                    // Only ever set to 1 here; nothing in this class clears it.
                    PlayerPrefs.SetInt("PlayerRankedNumber1", 1);
                }
            }

            // Insert values in LEADERBOARD item
            foreach (UILabel uiLabel in uiLabelArray)
            {
                // Labels are matched by GameObject name in the row prefab: rankLabel, nameLabel,
                // timeLabel and levelsCompleted.
                if (uiLabel.gameObject.name == "rankLabel")
                {
                    uiLabel.text = iterationCount.ToString() + ".";
                }
                if (uiLabel.gameObject.name == "nameLabel")
                {
                    uiLabel.text = item.playerName;

                    if (item.playerUniqueID == PlayerPrefs.GetString("playerUniqueID"))
                    {
                        uiLabel.color = CGUtils.HexToColor("dd5143");
                        isPlayersScore = true;
                        // The player's row becomes the center target as soon as its name label is
                        // filled.
                        highScoreObjectToCenterOn = highScoreItemObject;
                    }
                }
                if (uiLabel.gameObject.name == "timeLabel") // Also generic for survival and relay
                {
                    int totalLevelsCompletedInteger = 0;
                    // TryParse leaves 0 for missing or non-numeric text, so a score of "abc" is
                    // shown as 0.
                    int.TryParse(item.levelsCompleted, out totalLevelsCompletedInteger);

                    int scoreInteger = 0;
                    int.TryParse(item.playerScore, out scoreInteger);

                    // The same column holds total time for story, raw distance text for endless,
                    // converted time for survivor and a plain number for basketball.
                    if (leaderboardType == LeaderboardType.NORMAL)
                    {
                        uiLabel.text = Levels.CovertTotalLevelScoreToTime(scoreInteger, totalLevelsCompletedInteger);
                    }
                    if (leaderboardType == LeaderboardType.ENDLESSRUNNER)
                    {
                        uiLabel.text = item.playerScore;
                    }
                    if (leaderboardType == LeaderboardType.SURVIVOR)
                    {
                        uiLabel.text = Levels.CovertEndlessScoreToTime(scoreInteger);
                    }
                    if (leaderboardType == LeaderboardType.BASKETBALL)
                    {
                        uiLabel.text = scoreInteger.ToString();
                    }
                }
                if (uiLabel.gameObject.name == "levelsCompleted")
                {
                    uiLabel.text = item.levelsCompleted;
                }
            }

            // Find flag sprite
            UISprite countryNameFlagSprite = highScoreItemObject.GetComponentInChildren<UISprite>();
            // GetComponentInChildren returns the first UISprite found, which is used as the flag.
            // An empty country code hides it, and "SE" becomes the sprite name "se".
            if (item.countryCode == string.Empty)
            {
                countryNameFlagSprite.enabled = false;
            }
            else
            {
                countryNameFlagSprite.spriteName = item.countryCode.ToLower();
            }
        }

        // Check if the player was not on the list
        if (playersPositionOnTheList == -1)
        {
            // Rank is fetched from the server, because the player's row is not among the
            // downloaded entries.
            StartCoroutine("GetPlayerRankCo");
            playersHighScoreItem = null;
            highScoreObjectToCenterOn = lastAddedHighScoreObject; // Player was not on the list, so center it on the last added item
        }
        else
        {
            highScoreObjectToCenterOn = playersHighScoreItem; // Player was on the list, so center it on his own score
        }

        // The grid is laid out before the scroll view is reset, so the reset uses the new rows'
        // bounds.
        uiHighScoreGrid.Reposition();

        uiScrollView.ResetPosition();

        isLeaderboardDownloadProcessCompleted = true;
        isCenteredCompleted = false;
    }

    /// <summary>
    /// Requests up to 100 records of the current type's list. On success it parses the reply,
    /// builds the rows and hides the status label. On failure it shows "DOWNLOAD FAILED" and marks
    /// the process complete, so input works again with an empty grid.
    /// </summary>
    private IEnumerator GetHighScoreListCo()
    {
        WWWForm form = new WWWForm();
        string gameName = string.Empty;
        if (leaderboardType == LeaderboardType.NORMAL)
        {
            form.AddField("gameName", GameGlobals.gameName + "_TotalTime_v" + GameGlobals.highScoreVersion);
        }
        else if (leaderboardType == LeaderboardType.SURVIVOR)
        {
            form.AddField("gameName", GameGlobals.gameName + "_SurvivorFallingPlatforms_v" + GameGlobals.highScoreVersion);
        }
        else if (leaderboardType == LeaderboardType.ENDLESSRUNNER)
        {
            form.AddField("gameName", GameGlobals.gameName + "_Endless_RollRight_v" + GameGlobals.highScoreVersion);
        }
        else if (leaderboardType == LeaderboardType.BASKETBALL)
        {
            form.AddField("gameName", GameGlobals.gameName + "_Sports_Basketball_v" + GameGlobals.highScoreVersion);
        }

        form.AddField("numberOfRecordsRequested", 100);

        // Consoles use plain http; other devices use https. The same rule is used in all three
        // requests.
        string httpType = "https";
        if (SystemInfo.deviceType == DeviceType.Console)
        {
            httpType = "http";
        }

        WWW wwwRequest = new WWW(httpType + "://www.arcadestudio.example/API_General.asmx/GetListFromRankAdditionalData?randValue=" + UnityEngine.Random.Range(0, 10000).ToString(), form);

        yield return wwwRequest;

        if (string.IsNullOrEmpty(wwwRequest.error))
        {
            CGUtils.DebugLog("WWW GetHighScoreListCo Mode:" + leaderboardType + " Result:" + wwwRequest.text);
            // The return value is not checked. A reply with fewer than three segments leaves the
            // list empty, so no rows are built and GetPlayerRankCo runs.
            ParseHighScoreList(wwwRequest.text);
            CreateUIHighScoreList();
            uiLabelLeaderboardStatus.gameObject.SetActive(false);
        }
        else
        {
            CGUtils.DebugLogError("WWW GetHighScoreListCo Error:" + wwwRequest.error);
            uiLabelLeaderboardStatus.text = "DOWNLOAD FAILED";
            uiLabelLeaderboardStatus.gameObject.SetActive(true);

            isLeaderboardDownloadProcessCompleted = true;
        }
    }

    /// <summary>
    /// Offline mode stops early with a message. Otherwise it sends the list name and the player's
    /// ID, and reads the rank from the reply.
    /// </summary>
    private IEnumerator GetPlayerRankCo()
    {
        int currentRank = -1;
        int playerCountInRankSystem = -1;

        CGUtils.DebugLog("WWW about to Get rank for, UID: " + PlayerPrefs.GetString("playerUniqueID") + " level:" + SceneManager.GetActiveScene().name);

        if (PlayerPrefs.GetInt("offlineMode") == 1)
        {
            uiLabelLeaderboardStatus.text = "Offline mode\n\nChange in settings to go online";
            uiLabelLeaderboardStatus.gameObject.SetActive(true);
            yield break;
        }

        WWWForm form = new WWWForm();
        if (leaderboardType == LeaderboardType.NORMAL)
        {
            form.AddField("gameName", GameGlobals.gameName + "_TotalTime_v" + GameGlobals.highScoreVersion);
        }
        else if (leaderboardType == LeaderboardType.SURVIVOR)
        {
            form.AddField("gameName", GameGlobals.gameName + "_SurvivorFallingPlatforms_v" + GameGlobals.highScoreVersion);
        }
        else if (leaderboardType == LeaderboardType.ENDLESSRUNNER)
        {
            form.AddField("gameName", GameGlobals.gameName + "_Endless_RollRight_v" + GameGlobals.highScoreVersion);
        }
        else if (leaderboardType == LeaderboardType.BASKETBALL)
        {
            form.AddField("gameName", GameGlobals.gameName + "_Sports_Basketball_v" + GameGlobals.highScoreVersion);
        }
        form.AddField("playerUniqueID", PlayerPrefs.GetString("playerUniqueID"));

        string httpType = "https";
        if (SystemInfo.deviceType == DeviceType.Console)
        {
            httpType = "http";
        }

        WWW wwwRequest = new WWW(httpType + "://www.arcadestudio.example/API_General.asmx/GetRank?randValue=" + UnityEngine.Random.Range(0, 10000).ToString(), form);

        yield return wwwRequest;

        if (string.IsNullOrEmpty(wwwRequest.error))
        {
            CGUtils.DebugLog("WWW GetPlayerRankCo Result:" + wwwRequest.text);

            // Only replies with more than two '|' segments are read, and every segment containing
            // "rank=" sets the label. For example, "a|rank=57|b" shows "Rank 57".
            string[] tempStringArray = wwwRequest.text.Split('|');

            if (tempStringArray.Length > 2)
            {
                for (int i = 0; i < tempStringArray.Length; i++)
                {
                    if (tempStringArray[i].Contains("rank="))
                    {
                        // Takes the text between the first and second '=' only.
                        string rankString = tempStringArray[i].Split('=')[1];
                        uiLabelRank.text = "Rank " + rankString;

                        // A rank of exactly "10000" is shown as "-".
                        if (rankString == "10000")
                        {
                            uiLabelRank.text = "-";
                        }
                    }
                }
            }
        }
        else
        {
            CGUtils.DebugLogError("WWW GetRankCo Error:" + wwwRequest.error);
        }
    }

    /// <summary>
    /// Uploads the result of the current game mode, then reloads the list on success. Offline mode
    /// stops with a message, and a failed upload shows "UPLOAD FAILED".
    /// </summary>
    private IEnumerator SendHighScoreCo()
    {
        // Cleared before any other step, even when offline mode stops the upload.
        GameGlobals.highScoreList.Clear();

        if (PlayerPrefs.GetInt("offlineMode") == 1)
        {
            uiLabelLeaderboardStatus.text = "Offline mode\n\nChange in settings to go online";
            yield break;
        }

        // Create a form object for sending high score data to the server
        WWWForm form = new WWWForm();
        if (GameGlobals.gameMode == GameModes.normal)
        {
            form.AddField("gameName", GameGlobals.gameName + "_TotalTime_v" + GameGlobals.highScoreVersion);
            // Story mode sends the summed score of all levels, with the number of completed levels
            // as additional data.
            form.AddField("points", Levels.GetTotalScoreAllLevels());
            form.AddField("additionalData", Levels.GetTotalLevelsCompleted());
        }
        if (GameGlobals.gameMode == GameModes.endless)
        {
            // Endless and survivor list names come from the active scene name. They match the
            // fixed names used for downloads only when the scene is named to fit.
            form.AddField("gameName", GameGlobals.gameName + "_" + SceneManager.GetActiveScene().name + "_v" + GameGlobals.highScoreVersion);
            // The cast drops the fraction of the distance, so 152.9 is sent as 152.
            form.AddField("points", (int)GameGlobals.distanceTravelled);
            form.AddField("additionalData", string.Empty);
        }
        else if (GameGlobals.gameMode == GameModes.survivor)
        {
            form.AddField("gameName", GameGlobals.gameName + "_" + SceneManager.GetActiveScene().name + "_v" + GameGlobals.highScoreVersion);
            // Survival time is rounded, so 63.5 becomes 64.
            form.AddField("points", Mathf.RoundToInt(GameGlobals.totalTime));
            form.AddField("additionalData", string.Empty);
        }
        else if (GameGlobals.gameMode == GameModes.sports)
        {
            form.AddField("gameName", GameGlobals.gameName + "_Sports_Basketball_v" + GameGlobals.highScoreVersion);
            form.AddField("points", GameGlobals.playerScore);
            form.AddField("additionalData", string.Empty);
        }

        form.AddField("playerName", PlayerPrefs.GetString("PlayerName"));
        form.AddField("playerUniqueID", PlayerPrefs.GetString("playerUniqueID"));
        // The stored country code is sent in upper case. Downloaded codes are lowered again for
        // flag sprite names.
        form.AddField("countryNameISO", PlayerPrefs.GetString("CountryCode").ToUpper());

        string httpType = "https";
        if (SystemInfo.deviceType == DeviceType.Console)
        {
            httpType = "http";
        }

        WWW wwwRequest = new WWW(httpType + "://www.arcadestudio.example/API_General.asmx/SetRankDataFIXEDAdditionalData?randValue=" + UnityEngine.Random.Range(0, 10000).ToString(), form);

        yield return wwwRequest;

        if (string.IsNullOrEmpty(wwwRequest.error))
        {
            CGUtils.DebugLog("WWW SetRankDataFIXED Result:" + wwwRequest.text);
            GetLeaderboard();
        }
        else
        {
            CGUtils.DebugLogError("WWW SetRankDataFIXED Error:" + wwwRequest.error);
            uiLabelLeaderboardStatus.text = "UPLOAD FAILED";
        }
    }

    // Incoming text string form the ListRank versions 3 and higher
    // Returns true if the text is parsed correctly, false if not
    private bool ParseHighScoreList(string textFromWebserver)
    {
        GameGlobals.highScoreList.Clear();

        int iterationCount = 0;
        Color colorText = Color.white;
        // Records are separated by '|'. Only segments containing "name=" become entries, and their
        // fields are separated by ';' as key=value pairs.
        string[] tempStringArray = textFromWebserver.Split('|');

        // Fewer than three segments, as in "a|b", returns false and leaves the list empty.
        if (tempStringArray.Length > 2)
        {
            for (int i = 0; i < tempStringArray.Length; i++)
            {
                if (tempStringArray[i].Contains("name="))
                {
                    iterationCount++;
                    string[] highScoreValues = tempStringArray[i].Split(';');

                    string playerName = string.Empty;
                    string playerScore = string.Empty;
                    string playerCountryCode = string.Empty;
                    string playerUnique = string.Empty;
                    string playerDateAdded = string.Empty; // V3.4 new - additional data

                    for (int j = 0; j < highScoreValues.Length; j++)
                    {
                        if (highScoreValues[j].Contains("name="))
                        {
                            // Split('=')[1] keeps only the text up to any second '=', so a value
                            // containing '=' is cut short.
                            playerName = highScoreValues[j].Split('=')[1];
                        }
                        else if (highScoreValues[j].Contains("points="))
                        {
                            playerScore = highScoreValues[j].Split('=')[1];
                        }
                        else if (highScoreValues[j].Contains("unique="))
                        {
                            playerUnique = highScoreValues[j].Split('=')[1];
                            if (playerUnique == PlayerPrefs.GetString("playerUniqueID"))
                            {
                                colorText = Color.red;
                            }
                            else
                            {
                                colorText = Color.white;
                            }
                        }
                        else if (highScoreValues[j].Contains("country="))
                        {
                            playerCountryCode = highScoreValues[j].Split('=')[1];
                        }
                        else if (highScoreValues[j].Contains("additionalData="))
                        {
                            playerDateAdded = highScoreValues[j].Split('=')[1];
                        }
                    }

                    // For example, "name=P1;points=120;unique=u1;country=SE;additionalData=7"
                    // becomes an entry named P1 with score "120", flag "se" and additional data
                    // "7". Fields that are missing stay empty.
                    string countryFlagSpriteName = playerCountryCode.ToLower();
                    string unusedData = string.Empty;

                    HighScoreListItem newHighScoreItem = new HighScoreListItem(playerName, playerScore, unusedData, playerUnique, countryFlagSpriteName, playerDateAdded);
                    GameGlobals.highScoreList.Add(newHighScoreItem);

                }// if player;
            }
        }
        else
        {
            return false;
        }

        CGUtils.DebugLog("High score list parse ok!");
        return true;
    }
}
