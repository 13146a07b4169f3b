// Stand-in for the Google Mobile Ads plug-in (GoogleMobileAds.Api): LoadAd answers on the next frame,
// OnAdLoaded, or OnAdFailedToLoad while the no-fill switch (MobileAds.noFill) is on. Show on an
// interstitial raises OnAdClosed, on the reward video OnAdRewarded then OnAdClosed; after Show the ad
// is not loaded until the next load. Nothing is shown.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        /// <summary>Host side: the network has no ad to give.</summary>
        public static bool noFill;

        internal static void Clear()
        {
            noFill = false;
            RewardBasedVideoAd.instance = null;
        }
    }

    public class AdRequest
    {
        public class Builder
        {
            /// <summary>
            /// The tag argument is ignored in this stub and the built request carries nothing,
            /// unlike the plug-in, which adds the child-directed setting to the request.
            /// </summary>
            public Builder TagForChildDirectedTreatment(bool tag) => this;
            public AdRequest Build() => new AdRequest();
        }
    }

    public class AdSize
    {
        public readonly string name;
        AdSize(string name) { this.name = name; }
        public static readonly AdSize SmartBanner = new AdSize("SmartBanner");
        public static readonly AdSize Banner = new AdSize("Banner");
        public static readonly AdSize IABBanner = new AdSize("IABBanner");
        public static readonly AdSize Leaderboard = new AdSize("Leaderboard");
    }

    public enum AdPosition { Top, Bottom }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public class Reward : EventArgs
    {
        public string Type { get; set; }
        public double Amount { get; set; }
    }

    /// <summary>The shared load: answers on the next frame.</summary>
    public abstract class AdBase
    {
        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdClosed;
        protected bool loaded;

        public bool IsLoaded() => loaded;
        public void Destroy() => loaded = false;

        public void LoadAd(AdRequest request)
        {
            Engine.Later(() =>
            {
                if (MobileAds.noFill)
                {
                    loaded = false;
                    OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = "No fill" });
                }
                else
                {
                    loaded = true;
                    OnAdLoaded?.Invoke(this, EventArgs.Empty);
                }
            });
        }

        protected void RaiseClosed() => OnAdClosed?.Invoke(this, EventArgs.Empty);
    }

    public class BannerView : AdBase
    {
        public readonly AdSize adSize;
        public bool isShowing;
        /// <summary>
        /// The ad unit id and the position are ignored in this stub, while the plug-in places the
        /// banner at that position and loads that unit.
        /// </summary>
        public BannerView(string adUnitId, AdSize adSize, AdPosition position) { this.adSize = adSize; }
        public void Show() => isShowing = true;
        public void Hide() => isShowing = false;
    }

    public class InterstitialAd : AdBase
    {
        /// <summary>
        /// This stub never raises this event.
        /// </summary>
        public event EventHandler<EventArgs> OnAdLeavingApplication;
        public InterstitialAd(string adUnitId) { }

        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            Debug.Log("AdMob interstitial shown");
            RaiseClosed();
        }
    }

    public class RewardBasedVideoAd : AdBase
    {
        internal static RewardBasedVideoAd instance;
        public static RewardBasedVideoAd Instance => instance ??= new RewardBasedVideoAd();
        public event EventHandler<Reward> OnAdRewarded;

        public void LoadAd(AdRequest request, string adUnitId) => LoadAd(request);

        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            Debug.Log("AdMob reward video shown");
            // The reward is fixed in this stub, whereas the plug-in passes on the type and amount
            // configured for the ad unit.
            OnAdRewarded?.Invoke(this, new Reward { Type = "skip", Amount = 1 });
            RaiseClosed();
        }
    }
}
