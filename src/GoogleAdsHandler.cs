/*
 * Static wrapper around the Google Mobile Ads SDK for a top banner, an interstitial and a rewarded
 * video. Init creates the banner, using one of two unit IDs chosen at random at smart-banner size.
 * Each load failure rebuilds it hidden with the non-smart unit ID, trying Banner, IABBanner and
 * Leaderboard sizes in turn. Interstitial and reward objects must be created through their Init or
 * ForceInit calls before requesting or showing. Every request is tagged for child-directed
 * treatment. All state is held in static fields.
 */
using UnityEngine;
using System;
using GoogleMobileAds.Api;

public static class GoogleAdsHandler
{

    /// <summary>
    /// Set false on every banner load failure and true on each successful load. ShowAds shows the
    /// banner only while this is true.
    /// </summary>
    public static bool isAdmobBannerAvailable = true;

    private static string adUnitIDTestA = "ca-app-pub-0000000000000000/BANNER_AD_UNIT_ID";
    private static string adUnitIDTestB = "ca-app-pub-0000000000000000/BANNER_AD_UNIT_ID";
    
    private static string adUnitIdAdMobBanner = "ca-app-pub-0000000000000000/BANNER_AD_UNIT_ID";
    private static string adUnitIdAdMobNotSmartBanner = "ca-app-pub-0000000000000000/NOT_SMART_BANNER_AD_UNIT_ID";
    private static string adUnitInterstitial = "ca-app-pub-0000000000000000/INTERSTITIAL_AD_UNIT_ID";
    private static string adUnitReward = "ca-app-pub-0000000000000000/REWARD_AD_UNIT_ID";

    /// <summary>
    /// Does nothing when a banner already exists or ads are disabled. showAdsFromStart decides
    /// whether the new banner is shown or hidden right after its load request.
    /// </summary>
    public static void Init(bool showAdsFromStart)
    {
        if (bannerViewTop == null)
        {
            if (GameGlobals.showAds)
            {
                // Even odds between the two IDs.
                if (UnityEngine.Random.Range(0.0f, 1.0f) < 0.5f)
                {
                    adUnitIdAdMobBanner = adUnitIDTestA;
                }
                else
                {
                    adUnitIdAdMobBanner = adUnitIDTestB;
                }
                GoogleAdsHandler.CreateGoogleBannerAd(adUnitIdAdMobBanner, AdSize.SmartBanner, showAdsFromStart);
            }
        }
        
        CGUtils.DebugLog("AdMob init done!");
    }

    /// <summary>
    /// Counts load failures to pick the next fallback size. It is never reset here, so each
    /// fallback is tried at most once.
    /// </summary>
    private static int adMobBannerSequence = 0;
    public static BannerView bannerViewTop;
    public static InterstitialAd interstitialAd;
    public static RewardBasedVideoAd rewardAd;

    static void CreateGoogleBannerAd(string googleAdUnit, AdSize adsize, bool showBannerAdsFromStart)
    {

        // The previous view, whose load failed, is released before it is replaced.
        if (bannerViewTop != null)
        {
            bannerViewTop.Destroy();
        }
        bannerViewTop = new BannerView(googleAdUnit, adsize, AdPosition.Top);

        // Register for ad events.
        bannerViewTop.OnAdFailedToLoad += BannerViewTop_OnAdFailedToLoad;
        bannerViewTop.OnAdLoaded += BannerViewTop_OnAdLoaded;

        // Load a banner ad.
        AdRequest request = new AdRequest.Builder().TagForChildDirectedTreatment(true).Build();

        bannerViewTop.LoadAd(request);
        // Show or Hide is applied straight after LoadAd, before the load result arrives.
        if (showBannerAdsFromStart)
        {
            bannerViewTop.Show();
            CGUtils.DebugLog("Admob bannerViewTop.Show()");
        }
        else
        {
            bannerViewTop.Hide();
        }
    }

    private static void BannerViewTop_OnAdLoaded(object sender, EventArgs e)
    {
        isAdmobBannerAvailable = true;
        CGUtils.DebugLog("Admob BannerViewTop_OnAdLoaded start seq");
    }

    /// <summary>
    /// Failure 0 rebuilds at Banner size, 1 at IABBanner, 2 at Leaderboard; from the third failure
    /// on, no new banner is made. Fallbacks are created hidden, so they appear only on a later
    /// ShowAds.
    /// </summary>
    private static void BannerViewTop_OnAdFailedToLoad(object sender, AdFailedToLoadEventArgs e)
    {
        CGUtils.DebugLogError("BannerViewTop_OnAdFailedToLoad adMobBannerSequence="+ adMobBannerSequence);
        if (adMobBannerSequence == 0)
        {
            //Try regular banner
            CreateGoogleBannerAd(adUnitIdAdMobNotSmartBanner, AdSize.Banner, false);
            adMobBannerSequence++;
        }
        else if (adMobBannerSequence == 1)
        {
            //Try IAB banner
            CreateGoogleBannerAd(adUnitIdAdMobNotSmartBanner, AdSize.IABBanner, false);
            adMobBannerSequence++;
        }
        else if (adMobBannerSequence == 2)
        {
            //Try Leaderboard banner
            CreateGoogleBannerAd(adUnitIdAdMobNotSmartBanner, AdSize.Leaderboard, false);
            adMobBannerSequence++;
        }
        

        isAdmobBannerAvailable = false;
    }

    /// <summary>
    /// Creates the interstitial only the first time; ForceInitInterstitialAd below always replaces
    /// it.
    /// </summary>
    public static void InitInterstitialAd()
    {
        if (interstitialAd == null)
        {
            interstitialAd = new InterstitialAd(adUnitInterstitial);
            InterstitialAdRequestNewAd();
            CGUtils.DebugLog("AdMob InitInterstitialAd done!");
        }
    }

    public static void ForceInitInterstitialAd()
    {
        interstitialAd = new InterstitialAd(adUnitInterstitial);
        InterstitialAdRequestNewAd();
        CGUtils.DebugLog("AdMob ForceInitInterstitialAd done!");
    }

    /// <summary>
    /// Needs interstitialAd to have been created by one of the two init calls.
    /// </summary>
    public static void InterstitialAdRequestNewAd()
    {
        CGUtils.DebugLog("AdMob InterstitialAdRequestNewAd");
        AdRequest requestInterstitial = new AdRequest.Builder().TagForChildDirectedTreatment(true).Build();
        interstitialAd.LoadAd(requestInterstitial);
    }

    public static void InitRewardAd()
    {
        if (rewardAd == null)
        {
            // RewardBasedVideoAd.Instance is the SDK's single shared rewarded-video object.
            rewardAd = RewardBasedVideoAd.Instance;
            CGUtils.DebugLog("AdMob reward video init done!");
            RewardAdRequestNewAd();
        }
    }

    /// <summary>
    /// Unlike InitRewardAd, this requests no ad, so RewardAdRequestNewAd has to follow before
    /// anything can load.
    /// </summary>
    public static void ForceInitRewardAd()
    {
        rewardAd = RewardBasedVideoAd.Instance;
        CGUtils.DebugLog("AdMob ForceInitRewardAd done!");
    }

    public static void RewardAdRequestNewAd()
    {
        AdRequest requestVideo = new AdRequest.Builder().TagForChildDirectedTreatment(true).Build();
        rewardAd.LoadAd(requestVideo, adUnitReward);
        CGUtils.DebugLog("AdMob RewardAdRequestNewAd done!");
    }

    public static void HideAds()
    {
        if (bannerViewTop != null)
        {
            bannerViewTop.Hide();
            CGUtils.DebugLog("AdMob Hiding ads");
        }
    }

    /// <summary>
    /// With no banner yet, this creates one and shows it. With a banner whose last load failed, it
    /// does nothing.
    /// </summary>
    public static void ShowAds()
    {
        if (!GameGlobals.showAds)
            return;
        
        if (bannerViewTop != null)
        {
            if (isAdmobBannerAvailable == true)
            {
                bannerViewTop.Show();
                CGUtils.DebugLog("Showing Admobbanner adMobBannerSequence="+adMobBannerSequence);
            }
        }
        else
        {
            GoogleAdsHandler.Init(true);
        }
    }

    public static void ShowInterstitialAd()
    {
        if (interstitialAd != null)
        {
            if (interstitialAd.IsLoaded())
            {
                interstitialAd.Show();
            }
        }
    }


    public static void ShowRewardAd()
    {
        if (IsRewardAdAvailable())
        {
            rewardAd.Show();
        }
    }

    public static bool IsInterstitialAdAvailable()
    {
        if (interstitialAd != null)
        {
            if (interstitialAd.IsLoaded())
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Needs InitRewardAd or ForceInitRewardAd to have run, since rewardAd is used without a null
    /// check. ShowRewardAd depends on this too.
    /// </summary>
    public static bool IsRewardAdAvailable()
    {
        if (rewardAd.IsLoaded())
        {
            return true;
        }
        return false;
    }

    
}
