using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class GameCompletedSurveyHandler : MonoBehaviour
{
    public UIPanel uiPanelSurvey;
    public UIPanel uiPanelRate;
    string answerToSurveyQuestion = string.Empty;
	
    // Use this for initialization
    void Awake()
    {
        if (GameGlobals.isConsole) { //disable mouse controls as you have controller
            UICamera uiCameraComponent = this.gameObject.GetComponentInChildren<UICamera>();
            uiCameraComponent.useMouse = false; //disable mouse input, we are not on a PC, we do not need mouse, we have joystick/Xbox controller
            Cursor.lockState = CursorLockMode.Locked;
            Cursor.visible = false;
        }
    }

    void Start()
    {
        OSCommunication.FireHideAds();
        GoogleAdsHandler.HideAds(); //make sure no ad is shown
    }

    // Update is called once per frame, on Android: back button = "Escape"
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) || Input.GetButtonDown("Fire2")) //handle back button = "Escape"
            this.OnNoRateClicked();
    }

    public void OnYesClicked()
    {
        this.answerToSurveyQuestion = "Yes";
        StartCoroutine("SetSurveyResponse");
    }

    public void OnNoClicked()
    {
        this.answerToSurveyQuestion = "No";
        StartCoroutine("SetSurveyResponse");
    }

    public void OnYesRateClicked()
    {
        PlayerPrefs.SetInt("reviewProvided", 1);
        OSCommunication.FireRequestReview();
		
		#if UNITY_ANDROID
        //get App
        AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
        AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("parse", "market://details?id=com.example.SuperBounceBallMaze");

        //go to Android market
        AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
        AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent", intentClass.GetStatic<string>("ACTION_VIEW"), uriObject);

        //start activity
        AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        var currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
        currentActivity.Call("startActivity", intentObject);
        #endif
		
        SceneManager.LoadScene(1);
    }

    public void OnNoRateClicked()
    {
        PlayerPrefs.SetInt("reviewProvided", 1);
        SceneManager.LoadScene(1);
    }

    public void OnNewsletterClicked()
    {
        Application.OpenURL("https://newsletter.example/signup");
    }

    private IEnumerator SetSurveyResponse()
    {
        WWWForm form = new WWWForm();
        form.AddField("responseToSurveyID", 4); //Game Completed
        form.AddField("response", this.answerToSurveyQuestion);
        form.AddField("platform", Application.platform.ToString());
        form.AddField("playerUniqueID", PlayerPrefs.GetString("playerUniqueID"));
        WWW wwwRequest = new WWW("http://api.example/API_General.asmx/SetSurveyResponse?randValue=" + UnityEngine.Random.Range(0, 10000), form);
        yield return wwwRequest;
        wwwRequest.Dispose();

        Levels.levelIndex = 0;

        if (this.answerToSurveyQuestion == "Yes")
        {
            if (Application.platform == RuntimePlatform.WSAPlayerARM || Application.platform == RuntimePlatform.WSAPlayerX64 || Application.platform == RuntimePlatform.WSAPlayerX86 || Application.platform == RuntimePlatform.Android)
            {
                if (PlayerPrefs.GetInt("reviewProvided") != 1) //dont ask player to rate this game again
                {
                    this.uiPanelSurvey.gameObject.SetActive(false);
                    this.uiPanelRate.gameObject.SetActive(true);
                }
                else
                    SceneManager.LoadScene(0);
            }
            else
                SceneManager.LoadScene(0);
        }
        else
            SceneManager.LoadScene(0);
    }
}
