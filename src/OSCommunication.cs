/*
 * Static event hub between the game and platform code for ads, reviews and updates. Each Fire
 * method raises its event with a null sender and null arguments, and only when something has
 * subscribed, so firing with no listener does nothing.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class OSCommunication {

	public static event EventHandler ShowAds;
	public static event EventHandler HideAds;
	public static event EventHandler RequestFullScreenAd;
	public static event EventHandler ShowFullScreenAd;
	public static event EventHandler RequestReview;
    public static event EventHandler RequestUpdate;

    public static void FireShowAds()
	{
		// Banner ads are also gated on GameGlobals.showAds.
		if(ShowAds != null && GameGlobals.showAds){
			ShowAds(null, null);
		}
	}

	public static void FireHideAds()
	{
		if(HideAds != null)
		{
			HideAds(null, null);
		}
	}

	public static void FireRequestFullScreenAd()
	{
		if(RequestFullScreenAd != null)
		{
			RequestFullScreenAd(null, null);
		}
	}

	public static void FireShowFullScreenAd()
	{
		if(ShowFullScreenAd != null)
		{
			// The availability and viewed flags are cleared before the ad is shown, and only when
			// a handler is attached; FullScreenAdAvailable sets availability again.
			GameGlobals.isFullScreenAdAvailable = false;
			GameGlobals.isFullScreenViewed = false;
			ShowFullScreenAd(null, null);
		}
	}

	public static void FullScreenAdAvailable()
	{
		GameGlobals.isFullScreenAdAvailable = true;
	}

	public static void FireRequestReview()
	{
		if(RequestReview != null)
		{
			RequestReview(null, null);
		}
	}


    public static void FireRequestUpdate()
    {
        if (RequestUpdate != null)
        {
            RequestUpdate(null, null);
        }
    }
}
