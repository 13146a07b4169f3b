using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine.SceneManagement;
using UnityEngine.Purchasing;
using GooglePlayGames;

public class MainMenu : MonoBehaviour
{       
	public UIRoot uiRoot;

	[Header("Panels")]
	public UIPanel uiPanelMain;
	public UIPanel uiPanelSettings;
	public UIPanel uiPanelSelectLevel;
    public UIPanel uiPanelSelectGameMode;
    public UIPanel uiPanelNumberOfPlayers;
    public UIPanel uiPanelMoreGamesXbox;
    public UIPanel uiPanelReviewPanel;
	public UIPanel uiPanelMainStorePanel;
	public UIPanel uiPanelStorePanelBuy;
	public UIPanel uiPanelStorePanelSuccessful;
    public UIPanel uiPanelSetPlayerName;

    [Header("Grids")]
	public UIGrid uiGridMain;

    [Header("Settings")]
	public UILabel uiLabelAudioState;
    public UILabel uiLabelPlayerName;
    public UIInput uiInputPlayerName;
    public UIButton uiButtonChangePlayerName;
	public UIGrid uiGridSettings;
    private bool playerChangingNameFromSettings = false;

    [Header("Buttons")]
    public UIButton uiButtonChatWithDev;
    public UIButton uiButtonAchievements;
    public UIButton uiButtonMoreGames;
	public UIButton uiButtonStore;
	public UIButton uiButtonNextSkinMain;
    public UIButton uiButtonFacebook;
    public TweenAlpha tweenAlphaFadeOut;

	[Header("Player Ball")]
	public GameObject playerBall;

	[Header("LockedChar")]
	public UIWidget lockedContainer;
	public UILabel uiLabelStarsRequried;

	private bool isStartLevelClicked;

	[Header("IAP")]
	public StoreHandler storeHandler;

	[Header("Music")]
	public AudioSource audioSourceMenuMusic;

	[Header("Labels")]
	public UILabel uiLabelVersion;
	public UILabel uiLabelLoading;

	[Header("Background")]
	public UI2DSprite ui2DSpriteBackgroundScreenshot;

	public int levelIndex;
	private int skinIndex;
	private PlayerAnimation playerAnimation;
	private string updateURL = string.Empty;
	private int numberOfTimesPlayed;
	private static IStoreController m_StoreController;
	private static IExtensionProvider m_StoreExtensionProvider;
    private string logToServerHeader = string.Empty;
    private string logToServerData = string.Empty;

    void Awake()
	{
		if (GameGlobals.isConsole == true) {
			UICamera uiCamera = gameObject.GetComponentInChildren<UICamera> ();
			uiCamera.useMouse = false;

            Cursor.lockState = CursorLockMode.Locked;
            Cursor.visible = false;
		}
		uiLabelVersion.text = "v" + GameGlobals.gameVersion;
	}

	// Use this for initialization
	void Start ()
	{
        GameGlobals.numberOfPlayers = 1;
        UpdateAudio();
		OSCommunication.FireHideAds();
        GoogleAdsHandler.HideAds();

		numberOfTimesPlayed = PlayerPrefs.GetInt ("numberOfTimesPlayed");
		uiButtonChangePlayerName.gameObject.SetActive (false);

		if (GameGlobals.isPremiumVersion == true) {
			uiButtonStore.gameObject.SetActive (false);
		}

		playerAnimation = playerBall.GetComponentInChildren<PlayerAnimation> ();

		skinIndex = PlayerPrefs.GetInt ("playerSkinID");
		IsCharLocked (skinIndex);

		if (GameGlobals.isBackFromPlaying == true) {
			GameGlobals.isBackFromPlaying = false;
			OnOpenLevelSelect();
		}
			

		uiGridMain.Reposition ();
		uiGridSettings.Reposition ();
		
		LoadLastDeathScreenshot ();
    }

	// Update is called once per frame
	void Update ()
	{
		if (isStartLevelClicked == true) {
			audioSourceMenuMusic.volume = Mathf.Lerp (audioSourceMenuMusic.volume, 0.0f, Time.deltaTime);
		}

		if (Input.GetKeyDown (KeyCode.Escape) == true || Input.GetButtonDown ("Fire2") == true || Input.GetKeyDown (KeyCode.B) == true) {
            if (uiPanelSelectGameMode.gameObject.activeInHierarchy == true) {
                HideAllPanels();

                uiPanelMain.gameObject.SetActive(true);
            }
            else if (uiPanelSelectLevel.gameObject.activeInHierarchy == true) {
                HideAllPanels();

                uiPanelSelectGameMode.gameObject.SetActive(true);
            }
            else if (uiPanelSettings.gameObject.activeInHierarchy == true) {
                HideAllPanels();

                uiPanelMain.gameObject.SetActive(true);
            }
            else if (uiPanelMoreGamesXbox.gameObject.activeInHierarchy == true) {
                HideAllPanels();

                uiPanelMain.gameObject.SetActive(true);
            }
            else if (uiPanelReviewPanel.gameObject.activeInHierarchy == true) {
                HideAllPanels();

                uiPanelMain.gameObject.SetActive(true);
            }
            else if (uiPanelMainStorePanel.gameObject.activeInHierarchy == true) {
                HideAllPanels();

                uiPanelMain.gameObject.SetActive(true);
            }
            else if (uiPanelNumberOfPlayers.gameObject.activeInHierarchy == true) {
                HideAllPanels();

                uiPanelSelectGameMode.gameObject.SetActive(true);
            }
		}

		if (playerBall.activeInHierarchy == true) {
			if (Input.GetButtonDown ("RightBumper") == true) {
				OnNextPlayerSkin ();
			}

			if (Input.GetButtonDown ("LeftBumper") == true) {
				OnPrevPlayerSkin ();
			}
		}


		if (uiPanelMain.gameObject.activeInHierarchy == true || uiPanelSettings.gameObject.activeInHierarchy == true) {
			playerBall.SetActive (true);
			uiButtonNextSkinMain.gameObject.SetActive (true);

			if (IsCharLocked (skinIndex) == true) {
				lockedContainer.gameObject.SetActive (true);
			} else {
				lockedContainer.gameObject.SetActive (false);
			}
		} else {
			playerBall.SetActive (false);
			lockedContainer.gameObject.SetActive (false);
			uiButtonNextSkinMain.gameObject.SetActive (false);
		}
			
		if (storeHandler.isPurchaseCompleted == true && 
			uiPanelStorePanelSuccessful.gameObject.activeInHierarchy == false) {

			uiPanelStorePanelBuy.gameObject.SetActive (false);
			uiPanelStorePanelSuccessful.gameObject.SetActive (true);
		}

        if (Input.touchCount > 0 && GameGlobals.isConsole == false) {
            GameGlobals.isTouchUsed = true;
        }

        if (uiInputPlayerName != null) {
            GameGlobals.isPlayerNameInputActive = uiInputPlayerName.isSelected;
        }
    }
		
	public void OnChangePlayerNameClicked()
	{
        HideAllPanels();

        playerChangingNameFromSettings = true;
        uiPanelSetPlayerName.gameObject.SetActive(true);
        uiLabelPlayerName.text = PlayerPrefs.GetString("PlayerName");
        uiInputPlayerName.defaultText = PlayerPrefs.GetString("PlayerName");
	}

    public void OnSaveName()
    {
        HideAllPanels();


        if (uiLabelPlayerName.text.Length == 0 || uiLabelPlayerName.text == "Enter nickname") {
            PlayerPrefs.SetString("PlayerName", CGUtils.CreateRandomName());
        }
        else {
            PlayerPrefs.SetString("PlayerName", uiLabelPlayerName.text);
        }
        PlayerPrefs.Save();

        if (playerChangingNameFromSettings == true) {
            uiPanelSettings.gameObject.SetActive(true);
        }
        else {
            uiPanelMain.gameObject.SetActive(true);
        }
    }

	public void OnStartLevelClicked()
	{	
        HideAllPanels();

        uiLabelLoading.gameObject.SetActive (true);
        isStartLevelClicked = true;
        tweenAlphaFadeOut.PlayReverse();
        Invoke ("StartLevel", 2.0f);

		CGUtils.DebugLog ("OnStartLevelClicked");
    }

	public void OnOpenSettings()
	{
        HideAllPanels();

        uiPanelSettings.gameObject.SetActive (true);
	}

	public void OnClosedSettings()
	{
        HideAllPanels();

        uiPanelMain.gameObject.SetActive (true);
	}

	public void OnAudioClicked()
	{
		int audioOn = PlayerPrefs.GetInt ("AudioOff");

		if (audioOn == 1) {
			PlayerPrefs.SetInt ("AudioOff", 0);
		} else {
			PlayerPrefs.SetInt ("AudioOff", 1);
		}
		PlayerPrefs.Save ();

		UpdateAudio ();
	}

	void StartLevel()
	{
        HideAllPanels();

        uiLabelLoading.gameObject.SetActive (true);
		Levels.LoadLevel (levelIndex);
	}

    public void OnCloseNumberOfPlayers()
    {
        OnOpenGameModeSelect();
    }

    public void OnSurivorSelected()
    {
        GameGlobals.numberOfPlayers = 1;
        GameGlobals.gameMode = GameModes.survivor;
        HideAllPanels();

        uiPanelNumberOfPlayers.gameObject.SetActive(true);
    }

    public void OnBasketballSelected()
    {
        GameGlobals.numberOfPlayers = 1;
        GameGlobals.gameMode = GameModes.sports;
        HideAllPanels();

        uiPanelNumberOfPlayers.gameObject.SetActive(true);
    }

    public void OnStart1Player()
    {
        GameGlobals.numberOfPlayers = 1;
        StartSelectedGameMode();
    }

    public void OnStart2Player()
    {
        GameGlobals.numberOfPlayers = 2;
        StartSelectedGameMode();
    }

    public void OnStart3Player()
    {
        GameGlobals.numberOfPlayers = 3;
        StartSelectedGameMode();
    }

    public void OnStart4Player()
    {
        GameGlobals.numberOfPlayers = 4;
        StartSelectedGameMode();
    }

    void StartSelectedGameMode()
    {
        if (GameGlobals.gameMode == GameModes.sports) {
            StartBasketBall();
        }
        else if (GameGlobals.gameMode == GameModes.survivor) {
            StartSurvivor();
        }
    }

    void StartBasketBall()
    {
        HideAllPanels();

        uiLabelLoading.gameObject.SetActive(true);
        Levels.LoadBasketballLevel();
    }

    void StartSurvivor()
    {
        HideAllPanels();

        uiLabelLoading.gameObject.SetActive(true);
        Levels.LoadSurvivorLevel();
    }

    public void OnStartEndless()
    {
        HideAllPanels();

        uiLabelLoading.gameObject.SetActive(true);
        Levels.LoadEndlessLevel();
    }

    void UpdateAudio()
	{
		if (PlayerPrefs.GetInt ("AudioOff") == 1) {
			AudioListener.volume = 0.0f;
			uiLabelAudioState.text = "SOUND: OFF";
		} else {
			AudioListener.volume = 1.0f;
			uiLabelAudioState.text = "SOUND: ON";
		}
	}

	void HideAllPanels()
	{
		uiPanelMain.gameObject.SetActive (false);
		uiPanelSettings.gameObject.SetActive (false);
		uiPanelSelectLevel.gameObject.SetActive (false);
        uiPanelMoreGamesXbox.gameObject.SetActive(false);
        uiPanelReviewPanel.gameObject.SetActive (false);
		uiPanelMainStorePanel.gameObject.SetActive (false);
        uiPanelSelectGameMode.gameObject.SetActive(false);
        uiPanelSetPlayerName.gameObject.SetActive(false);
        uiPanelNumberOfPlayers.gameObject.SetActive (false);
	}

    public void OnOpenGameModeSelect()
    {
        HideAllPanels();

        uiPanelSelectGameMode.gameObject.SetActive(true);
    }

    public void OnOpenLevelSelect()
	{
        HideAllPanels();

        uiPanelSelectLevel.gameObject.SetActive (true);
	}

    public void OnCloseLevelSelect()
    {
        OnOpenGameModeSelect();
    }

    public void OnBackToMainMenu()
	{
        HideAllPanels();

        uiPanelMain.gameObject.SetActive (true);
	}

	public void OnOpenReviewPanel()
	{
        HideAllPanels();

        if (Application.platform != RuntimePlatform.WSAPlayerARM &&
           Application.platform != RuntimePlatform.WSAPlayerX86) {

            uiPanelReviewPanel.gameObject.SetActive(true);
        }
        else {
            OnReview();
        }
	}

	public void OnReview()
	{
		OSCommunication.FireRequestReview ();


		#if UNITY_ANDROID

		AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
        AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("parse", "market://details?id=com.studio.example.SuperJumpyBall");

		AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
        AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent", intentClass.GetStatic<string>("ACTION_VIEW"), uriObject);

        AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
        currentActivity.Call("startActivity", intentObject);
		#endif
	}

	public void OnTwitter()
	{
        Application.OpenURL ("https://twitter.com/example_dev");
	}

    public void OnFaceBook()
    {
        Application.OpenURL("https://www.facebook.com/ExampleStudio");
    }

    public void OnMoreGames()
	{
        HideAllPanels();

        uiPanelMoreGamesXbox.gameObject.SetActive (true);
	}
		
	public void OnOpenAchivements()
	{
		if (Social.localUser.authenticated == false) {
			PlayGamesPlatform.Activate ();

			Social.localUser.Authenticate((bool Success) => { 
				Social.ShowAchievementsUI ();
			});
			return;
		}

		Social.ShowAchievementsUI ();
	}

	public void OnOpenScoreBoard()
	{
		if (Social.localUser.authenticated == false) {
			PlayGamesPlatform.Activate ();
			Social.localUser.Authenticate((bool Success) => { 
				Social.ShowLeaderboardUI ();
			});
			return;
		}

		Social.ShowLeaderboardUI ();
	}

    public void OnPlayOnXboxOne()
    {

        string productID = "YOUR_STORE_PRODUCT_ID";

        Application.OpenURL("https://www.microsoft.com/store/apps/" + productID + "?cid=" + GameGlobals.gameName + "_" + Application.platform.ToString());
    }

    public void OnShowAllGames()
	{
        if (Application.platform == RuntimePlatform.WSAPlayerARM ||
            Application.platform == RuntimePlatform.WSAPlayerX64 ||
            Application.platform == RuntimePlatform.WSAPlayerX86) {

            if (GameGlobals.isPremiumVersion == true) {
                Application.OpenURL("ms-windows-store://publisher/?name=Example Studio&cid=" + GameGlobals.gameName + "Premium");
            }
            else {
                Application.OpenURL("ms-windows-store://publisher/?name=Example Studio&cid=" + GameGlobals.gameName);
            }
        }
        else {
            #if UNITY_ANDROID

            AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
            AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("parse", "market://search?q=pub:ExampleStudio&referrer=utm_source%3DSuperJumpyBall");

            AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
            AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent", intentClass.GetStatic<string>("ACTION_VIEW"), uriObject);

            AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
            currentActivity.Call("startActivity", intentObject);
            #endif
        }
	}

	public void OnChatWithDev()
	{
		Application.OpenURL ("https://discord.gg/EXAMPLE");
	}

    public void OnNewsletterSubscribe()
    {
        Application.OpenURL("http://eepurl.com/example");

    }

    public void OnUpdate()
	{
        OSCommunication.FireRequestUpdate();

        #if UNITY_ANDROID

        AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
        AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("parse", "market://details?id=com.studio.example.SuperJumpyBall");

        AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
        AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent", intentClass.GetStatic<string>("ACTION_VIEW"), uriObject);

        AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
        currentActivity.Call("startActivity", intentObject);
        #endif
        HideAllPanels();

        uiPanelMain.gameObject.SetActive(true);
    }

    public void OnUpdateNotNow()
    {
        HideAllPanels();

        uiPanelMain.gameObject.SetActive(true);
    }

    public void OnVisitWebsite()
    {
        Application.OpenURL("http://blog.studio.example/super-bounce-ball-maze/");
    }

    public void OnPowerOffButton()
    {
        Application.Quit();
    }

	public void OnNextPlayerSkin()
	{
		skinIndex++;

		if (skinIndex > playerAnimation.regularSprite.Length - 1) {
			skinIndex = 0;
		}

		if (IsCharLocked (skinIndex) == false) {
			PlayerPrefs.SetInt ("playerSkinID", skinIndex);
		}

		playerAnimation.UpdatePlayerSkin (skinIndex);
	}

	public void OnPrevPlayerSkin()
	{
		skinIndex--;

		if (skinIndex < 0) {
			skinIndex = playerAnimation.regularSprite.Length - 1;
		}

		if (IsCharLocked (skinIndex) == false) {
			PlayerPrefs.SetInt ("playerSkinID", skinIndex);
		}

		playerAnimation.UpdatePlayerSkin (skinIndex);
	}

	bool IsCharLocked(int index)
	{
		bool isLocked = false;
		int starsCollected = 0;

		for (int i = 0; i < Levels.levelNames.Length; i++) {
			if (PlayerPrefs.HasKey (Levels.levelNames [i] + "_star") == true){
				starsCollected++;
			}
		}

		if (index == 0) {
			lockedContainer.gameObject.SetActive (false);
		} else if (index == 1) {
			if (starsCollected >= 3) {
				lockedContainer.gameObject.SetActive (false);
			} else {
				lockedContainer.gameObject.SetActive (true);

				uiLabelStarsRequried.text = "3X";
				isLocked = true;
			}
		} else if (index == 2) {
			if (starsCollected >= 6) {
				lockedContainer.gameObject.SetActive (false);
			} else {
				lockedContainer.gameObject.SetActive (true);

				uiLabelStarsRequried.text = "6X";
				isLocked = true;
			}
		} else if (index == 3) {
			if (starsCollected >= 9) {
				lockedContainer.gameObject.SetActive (false);
			} else {
				lockedContainer.gameObject.SetActive (true);

				uiLabelStarsRequried.text = "9X";
				isLocked = true;
			}
		} else if (index == 4) {
			if (starsCollected >= 11) {
				lockedContainer.gameObject.SetActive (false);
			} else {
				lockedContainer.gameObject.SetActive (true);

				uiLabelStarsRequried.text = "11X";
				isLocked = true;
			}
		} else if (index == 5) {
			if (starsCollected >= 13) {
				lockedContainer.gameObject.SetActive (false);
			} else {
				lockedContainer.gameObject.SetActive (true);

				uiLabelStarsRequried.text = "13X";
				isLocked = true;			
			}
		} else if (index == 6) {
			if (starsCollected >= 14) {
				lockedContainer.gameObject.SetActive (false);
			} else {
				lockedContainer.gameObject.SetActive (true);

				uiLabelStarsRequried.text = "14X";
				isLocked = true;
			}
		} else if (index == 7) {
			if (starsCollected >= 15) {
				lockedContainer.gameObject.SetActive (false);
			} else {
				lockedContainer.gameObject.SetActive (true);

				uiLabelStarsRequried.text = "15X";
				isLocked = true;
			}
		} else if (index == 8) {
			if (starsCollected >= 18) {
				lockedContainer.gameObject.SetActive (false);
			} else {
				lockedContainer.gameObject.SetActive (true);

				uiLabelStarsRequried.text = "18X";
				isLocked = true;
			}
		} else if (index == 9) {
			if (starsCollected >= 25) {
				lockedContainer.gameObject.SetActive (false);
			} else {
				lockedContainer.gameObject.SetActive (true);

				uiLabelStarsRequried.text = "25X";
				isLocked = true;
			}
		} else if (index == 10) {
			if (starsCollected >= 30) {
				lockedContainer.gameObject.SetActive (false);
			} else {
				lockedContainer.gameObject.SetActive (true);

				uiLabelStarsRequried.text = "30X";
				isLocked = true;
			}
		} else if (index == 11) {
			if (starsCollected >= 35) {
				lockedContainer.gameObject.SetActive (false);
			} else {
				lockedContainer.gameObject.SetActive (true);

				uiLabelStarsRequried.text = "35X";
				isLocked = true;
			}
		}

		return isLocked;
	}

	public void OnOpenStore()
	{
        HideAllPanels();

		uiPanelMainStorePanel.gameObject.SetActive (true);
	}

	void LoadLastDeathScreenshot()
	{
		int width = PlayerPrefs.GetInt ("LastDeathTextureWidth");
		int height = PlayerPrefs.GetInt ("LastDeathTextureHeight");

		if (width == 0 && height == 0) {
			return;
		}

		if (File.Exists (Path.Combine (Application.persistentDataPath, "lastDeath.png")) == false) {
			return;
		}

        string filePath = Path.Combine(Application.persistentDataPath, "lastDeath.png");

		byte[] bytes = File.ReadAllBytes (filePath);

		Texture2D texture = new Texture2D (width, height);
		texture.LoadImage (bytes);

		Sprite sprite = Sprite.Create (texture, new Rect (0.0f, 0.0f, texture.width, texture.height), new Vector2 (0.5f, 0.5f));

		ui2DSpriteBackgroundScreenshot.sprite2D = sprite;
	}

    public void LogToServer(string header, string data)
    {
        logToServerHeader = header;
        logToServerData = data;

        StartCoroutine("LogToServerCo");
    }

    public void OnNewsletterNewLevelsClicked()
    {
        Application.OpenURL("https://goo.gl/example");
    }

    IEnumerator LogToServerCo()
    {
        WWWForm form = new WWWForm();

        form.AddField("gameName", GameGlobals.gameName);
        form.AddField("gameVersion", GameGlobals.gameVersion);
        form.AddField("platform", Application.platform.ToString());
        form.AddField("logHeader", logToServerHeader);
        form.AddField("logData", logToServerData);
        form.AddField("numberOfTimesPlayed", PlayerPrefs.GetInt("numberOfTimesPlayed"));
        form.AddField("playerUniqueID", PlayerPrefs.GetString("playerUniqueID"));
        form.AddField("countryCode", PlayerPrefs.GetString("CountryCode"));

        WWW wwwRequest = new WWW("http://www.studio.example/API_General.asmx/SetLogger?randValue=" + Random.Range(0, 10000), form);

        yield return wwwRequest;

        if (string.IsNullOrEmpty(wwwRequest.error)) {
            CGUtils.DebugLog("WWW LogToServerCo Result:" + wwwRequest.text);
        }
        else {
            CGUtils.DebugLog("WWW LogToServerCo Error:" + wwwRequest.error);
        }
        wwwRequest.Dispose();
    }
}
