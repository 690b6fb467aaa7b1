/*
 * Plain stand-ins for the outside plug-ins that can't be had here: the analytics plug-in
 * (GoogleAnalytics), the ad plug-in (AdMobPlugin) and the Android activity plug-in
 * (XUnityActivityPlugin). Each reports what it is asked to the host as one line.
 */
using UnityEngine;

/// <summary>Stand-in for the analytics plug-in: each screen is reported as "analytics: NAME".</summary>
public class GoogleAnalytics : MonoBehaviour
{
	public static GoogleAnalytics instance;
	public string appVersion = string.Empty;

	void Awake()
	{
		instance = this;
	}

	public void LogScreen(string title)
	{
		Engine.Report("analytics: " + title);
	}
}

/// <summary>Stand-in for the ad plug-in: shows no ad, reports each call as "ad: ...".</summary>
public static class AdMobPlugin
{
	public enum AdSize { SmartBanner }

	public static void CreateBannerView(string adUnitId, AdSize adSize, bool positionAtTop)
	{
		Engine.Report("ad: banner " + adSize + " " + adUnitId);
	}

	public static void RequestBannerAd(bool isTesting, string testDeviceId)
	{
		Engine.Report("ad: request banner");
	}

	public static void RequestInterstitialAd(string adUnitId, bool isTesting, string testDeviceId)
	{
		Engine.Report("ad: request interstitial " + adUnitId);
	}

	public static void ShowInterstitialAd()
	{
		Engine.Report("ad: show interstitial");
	}
}

/// <summary>Stand-in for the Android activity plug-in: there is no Android activity here, so no bars.</summary>
public class XUnityActivityPlugin : MonoBehaviour
{
	public static XUnityActivityPlugin instance;

	void Awake()
	{
		instance = this;
	}

	public int GetNavigationBarHeight() { return 0; }
	public int GetBannerHeight() { return 0; }
}
