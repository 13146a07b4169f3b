// Stand-in for the Tappx ads plug-in (TappxManagerUnity): loadInterstitial makes one interstitial
// available and interstitialShow uses it up. Nothing is shown.
using UnityEngine;

public class TappxManagerUnity
{
    public static TappxManagerUnity instance = new TappxManagerUnity();

    public bool isInterstitialAdAvailable;

    public void loadInterstitial(bool autoShow)
    {
        isInterstitialAdAvailable = true;
        if (autoShow) interstitialShow();
    }

    public void interstitialShow()
    {
        if (!isInterstitialAdAvailable) return;
        isInterstitialAdAvailable = false;
        Debug.Log("Tappx interstitial shown");
    }

    internal static void Clear() => instance = new TappxManagerUnity();
}
