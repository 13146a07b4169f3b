/*
 * Splash-screen logic. On consoles, Awake turns off mouse input and locks and hides the cursor.
 * Start begins a Google Play sign-in once per run, and after 4 seconds plus a further 1 second it
 * loads scene index 1.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.SceneManagement;
using UnityEngine.Video;
using GooglePlayGames;

public class IntroHandler : MonoBehaviour
{
    public UISprite uiSpriteWinStore;
    public UISprite uiSpriteGooglePlayStore;
    public UISprite uiSpriteAppleStore;

    void Awake()
    {
        if (GameGlobals.isConsole)
        {
            UICamera uiCamera = gameObject.GetComponentInChildren<UICamera>();
            uiCamera.useMouse = false;

            UnityEngine.Cursor.lockState = CursorLockMode.Locked;
            UnityEngine.Cursor.visible = false;
        }
    }

    void Start()
    {
        float introTime = 4.0f;

        // Authenticate google play
        if (!Social.localUser.authenticated) // Lets not have more than one init pr run
        {
            PlayGamesPlatform.Activate();

            // The callback ignores Success and stores the user name as PlayerName whenever it is
            // non-empty.
            Social.localUser.Authenticate((bool Success) =>
            {
                string gamerTag = Social.localUser.userName;
                if (gamerTag.Length > 0)
                {
                    PlayerPrefs.SetString("PlayerName", gamerTag);
                }
                return;
            });
        }

        Invoke("OnIntroCompleted", introTime);
    }

    void Update()
    {
    }

    public void OnIntroCompleted()
    {
        // The extra second is added to introTime, so the menu loads 5 seconds after Start.
        Invoke("LoadMenu", 1.0f);
    }

    private void LoadMenu()
    {
        SceneManager.LoadScene(1);
    }
}
