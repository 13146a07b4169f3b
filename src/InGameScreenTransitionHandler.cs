/*
 * Fades the in-game screen out after a level ends and shows full-screen ads between levels. Start
 * activates the transition object and preloads Google interstitial and reward ads. Update waits
 * for GameGlobals to report a finished level, then schedules FadeOut. FadeCompleted reloads the
 * same level after a failed run. ShowFullScreenAds tries a Google interstitial first, then Unity
 * Ads, and reports a no-fill to the server when neither is ready; the spacing between ads is
 * tracked in GameGlobals.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Analytics;
using Rewired;
using System.Collections;
using System.Collections.Generic;

public class InGameScreenTransitionHandler : MonoBehaviour
{
    public GameObject transitionObject;
    /// <summary>
    /// Fetched from transitionObject in Start; FadeOut plays it in reverse.
    /// </summary>
    private TweenAlpha tweenAlpha = null;
    /// <summary>
    /// Set only when FadeOut actually runs. Until then Update keeps scheduling FadeOut, and
    /// FadeCompleted ignores the tween.
    /// </summary>
    private bool fadeOutStarted = false;
    private StoreHandler storeHandler = null;

    private string adcolonyZoneID = "YOUR_ADCOLONY_ZONE_ID";
    private string adProvider = "Unity";
    /// <summary>
    /// Kept as a field so the Unity Ads result callback can report the same gap that
    /// ShowFullScreenAds measured.
    /// </summary>
    private int timeDiffBetweenAds = 0;

    private void Start()
    {
        CGUtils.DebugLog("InGameScreenTransitionHandler start");

        tweenAlpha = transitionObject.GetComponent<TweenAlpha>();
        // The transition object is switched on before any fade, so FadeOut always has a visible
        // tween to reverse.
        transitionObject.SetActive(true);

        // Initiate google ads interstitial
        GoogleAdsHandler.InitInterstitialAd();
        if (GoogleAdsHandler.IsInterstitialAdAvailable())
        {
            // Got a ad
        }
        else
        {
            // Runs when the normal init left no interstitial loaded, so ShowFullScreenAds has a
            // better chance of finding one ready.
            GoogleAdsHandler.ForceInitInterstitialAd();
        }        
        GoogleAdsHandler.InitRewardAd();
        if (!GoogleAdsHandler.IsRewardAdAvailable())
        {
            // Same fallback as for the interstitial, for the reward ad.
            GoogleAdsHandler.ForceInitRewardAd();
        }

        CGUtils.DebugLog("InGameScreenTransitionHandler start done");
    }

    private void Update()
    {
        // Check if the level has been completed, if so fade out - only if we have not started the fade already
        if (GameGlobals.gameState == GameState.levelCompleted && GameGlobals.levelOutcome == LevelOutcome.success && !fadeOutStarted)
        {            
            Invoke("FadeOut", 1.0f);
        }
        // Unless in tutorial mode, then load same level again
        if (GameGlobals.gameState == GameState.levelCompleted && GameGlobals.levelOutcome == LevelOutcome.failed && !fadeOutStarted && GameGlobals.gameMode == GameModes.normal)
        {
            Invoke("FadeOut", 1.0f);
        }
    }

    private void FadeOut()
    {
        // Reversing the alpha tween takes the overlay back toward its starting alpha.
        tweenAlpha.PlayReverse();
        fadeOutStarted = true;
    }

    public void FadeCompleted()
    {
        // Only a failed level is reloaded from here. On success this method does nothing.
        if (fadeOutStarted && GameGlobals.gameState == GameState.levelCompleted && GameGlobals.levelOutcome == LevelOutcome.failed)
        {
            GameGlobals.LoadSameLevel();
        }
    }

    public void ShowFullScreenAds()
    {
        CGUtils.DebugLog("ShowFullScreenAds start, levels without ads=" + PlayerPrefs.GetInt("levelsWithoutShowingAdsCounter"));

        if (GameGlobals.showAds) // If false it means the player has bought the IAP "No Ads"
        {
            // Seconds since the last full-screen ad, rounded. For example, last ad at 100.0 and
            // now 190.6 gives 91, so an ad may show; at 185.4 it gives 85, and nothing shows.
            timeDiffBetweenAds = Mathf.RoundToInt( Time.time - GameGlobals.timeLastFullScreenAdWasShown);

            // Check if we show google mobile ads
            if (GoogleAdsHandler.IsInterstitialAdAvailable())
            {                
                // Show ad based upon time since last ad
                if (timeDiffBetweenAds >= 90)
                {
                    CGUtils.DebugLog("Showing Google ad");

                    GameGlobals.numberOfFullscreenAdsShown++;
                    GameGlobals.timeLastFullScreenAdWasShown = Time.time;
                    GoogleAdsHandler.ShowInterstitialAd();
                    // Requests the next interstitial right away so one can be ready for the next
                    // call.
                    GoogleAdsHandler.ForceInitInterstitialAd();
                    // The counter that counts levels without ads is reset whenever an ad is shown.
                    PlayerPrefs.SetInt("levelsWithoutShowingAdsCounter", 0);
                    PlayerPrefs.Save();
                }
            }            
            // Check for Unity Ads
            else if (Advertisement.IsReady())
            {
                // Show ad based upon time since last ad
                if (timeDiffBetweenAds >= 90)
                {
                    CGUtils.DebugLog("Showing Unity ad");

                    adProvider = "Unity";
                    GameGlobals.numberOfFullscreenAdsShown++;
                    GameGlobals.timeLastFullScreenAdWasShown = Time.time;

                    // Report start of ad
                    string adEvent = "ViewFullScreenAd";
                    Dictionary<string, object> dataDictionaryAd = new Dictionary<string, object>();
                    dataDictionaryAd.Add("AdProvider", "Unity");
                    dataDictionaryAd.Add("State", "AdStart");
                    dataDictionaryAd.Add("NumAdsShown", GameGlobals.numberOfFullscreenAdsShown);
                    dataDictionaryAd.Add("SecondsBetweenAds", timeDiffBetweenAds);
                    // Logs the ad start. UnityAdsReportFullScreenAd sends the matching completion
                    // event.
                    Analytics.CustomEvent(adEvent, dataDictionaryAd);

                    // The callback runs when the Unity ad finishes.
                    var options = new ShowOptions { resultCallback = UnityAdsReportFullScreenAd };
                    Advertisement.Show("video", options);

                    PlayerPrefs.SetInt("levelsWithoutShowingAdsCounter", 0);
                    PlayerPrefs.Save();
                }
            }            
            else if (!GameGlobals.isLowFillRateAlreadyReported)
            {
                StartCoroutine(LogNoFillToServerCo());
            }
        }
    }

    /// <summary>
    /// Sends the "AdCompleted" event for any ShowResult, since the result value is not inspected.
    /// </summary>
    private void UnityAdsReportFullScreenAd(ShowResult result)
    {
        // Report end of ad
        string adEvent = "ViewFullScreenAd";
        Dictionary<string, object> dataDictionaryAd = new Dictionary<string, object>();
        dataDictionaryAd.Add("AdProvider", adProvider);
        dataDictionaryAd.Add("State", "AdCompleted");
        dataDictionaryAd.Add("NumAdsShown", GameGlobals.numberOfFullscreenAdsShown);
        dataDictionaryAd.Add("SecondsBetweenAds", timeDiffBetweenAds);
        Analytics.CustomEvent(adEvent, dataDictionaryAd);
    }

    private IEnumerator LogNoFillToServerCo()
    {
        // The flag is set before the request, so a second call during the upload does not start
        // another report.
        GameGlobals.isLowFillRateAlreadyReported = true;

        // Create a form object for sending log data to the server
        WWWForm form = new WWWForm();
        form.AddField("gameName", GameGlobals.gameName);
        form.AddField("gameVersion", GameGlobals.gameVersion);
        form.AddField("platform", Application.platform.ToString());
        form.AddField("logHeader", "ADS");
        form.AddField("logData", "NOFILL");
        form.AddField("numberOfTimesPlayed", PlayerPrefs.GetInt("numberOfTimesPlayed"));
        form.AddField("playerUniqueID", PlayerPrefs.GetString("playerUniqueID"));
        form.AddField("countryCode", PlayerPrefs.GetString("CountryCode"));

        // The random value from 0 to 9999 changes the URL on each call. The reply is only logged.
        WWW wwwRequest = new WWW("http://www.arcadestudio.example/API_General.asmx/SetLogger?randValue=" + UnityEngine.Random.Range(0, 10000).ToString(), form);
        yield return wwwRequest;

        if (string.IsNullOrEmpty(wwwRequest.error))
        {
            CGUtils.DebugLog("WWW LogToServerCo Result:" + wwwRequest.text);
        }
        else
        {
            CGUtils.DebugLog("WWW LogToServerCo Error:" + wwwRequest.error);
        }
    }
}
