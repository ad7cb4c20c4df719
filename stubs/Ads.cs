// Stand-ins for the ad networks (Chartboost, AdMob, AdColony, Unity Ads): no ad is fetched;
// each prints one line for what a player would see and raises the events that the SDK would.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Chartboost
{
	public static event Action<string> didCacheInterstitialEvent, didCacheMoreAppsEvent, didCacheRewardedVideoEvent;
	public static event Action<string, string> didFailToCacheInterstitialEvent, didFinishInterstitialEvent, didFailToCacheMoreAppsEvent,
		didFailToLoadRewardedVideoEvent, didFinishRewardedVideoEvent;
	public static event Action<int> didCompleteRewardedVideoEvent;

	/// <summary>At most one ad of each kind per location.</summary>
	static readonly HashSet<string> cached = new HashSet<string>();

	public static void init(string androidAppId, string androidAppSignature, string iosAppId, string iosAppSignature, bool shouldRequestInterstitialsInFirstSession) { }

	public static void cacheInterstitial(string location) => Cache("interstitial", location, didCacheInterstitialEvent);

	public static bool hasCachedInterstitial(string location) => cached.Contains("interstitial " + location);

	public static void showInterstitial(string location)
	{
		if (Show("interstitial", location)) {
			didFinishInterstitialEvent?.Invoke(location, "closed");
		} else {
			didFailToCacheInterstitialEvent?.Invoke(location, "no ad cached");
		}
	}

	public static void cacheRewardedVideo(string location) => Cache("rewarded video", location, didCacheRewardedVideoEvent);

	public static bool hasCachedRewardedVideo(string location) => cached.Contains("rewarded video " + location);

	/// <summary>A watched video rewards 50 coins, as the game's other video paths grant.</summary>
	public static void showRewardedVideo(string location)
	{
		if (Show("rewarded video", location)) {
			didFinishRewardedVideoEvent?.Invoke(location, "closed");
			didCompleteRewardedVideoEvent?.Invoke(50);
		} else {
			didFailToLoadRewardedVideoEvent?.Invoke(location, "no video cached");
		}
	}

	public static void cacheMoreApps(string location) => Cache("more apps", location, didCacheMoreAppsEvent);

	public static void showMoreApps(string location)
	{
		if (!Show("more apps", location)) {
			didFailToCacheMoreAppsEvent?.Invoke(location, "nothing cached");
		}
	}

	static void Cache(string kind, string location, Action<string> cachedEvent)
	{
		cached.Add(kind + " " + location);
		cachedEvent?.Invoke(location);
	}

	static bool Show(string kind, string location)
	{
		if (!cached.Remove(kind + " " + location)) {
			return false;
		}
		Debug.Log("[Chartboost] " + kind + " shown");
		return true;
	}
}

public static class ChartboostAndroid
{
	public static void setImpressionsUseActivities(bool impressionsUseActivities) { }
}

public enum AdMobBanner { SmartBanner }

public enum AdMobLocation { TopCenter }

public static class AdMob
{
	public static event Action receivedAdEvent, interstitialReceivedAdEvent;
	public static event Action<string> failedToReceiveAdEvent, interstitialFailedToReceiveAdEvent;
	static bool interstitialReady;

	public static void createBanner(string iosAdUnitId, string androidAdUnitId, AdMobBanner type, AdMobLocation location)
	{
		AdMobAndroid.hideBanner(false);
		receivedAdEvent?.Invoke();
	}

	public static void requestInterstital(string androidAdUnitId, string iosAdUnitId)
	{
		interstitialReady = true;
		interstitialReceivedAdEvent?.Invoke();
	}

	public static bool isInterstitalReady() => interstitialReady;

	public static void displayInterstital()
	{
		if (!interstitialReady) {
			return;
		}
		interstitialReady = false;
		Debug.Log("[AdMob] interstitial shown");
		AdMobAndroidManager.Dismiss();
	}
}

public static class AdMobAndroid
{
	public static bool bannerShown;

	public static void hideBanner(bool shouldHide)
	{
		if (bannerShown == shouldHide) {
			Debug.Log(shouldHide ? "[AdMob] banner hidden" : "[AdMob] banner shown");
		}
		bannerShown = !shouldHide;
	}
}

public static class AdMobAndroidManager
{
	public static event Action interstitialDismissingScreenEvent;

	internal static void Dismiss() => interstitialDismissingScreenEvent?.Invoke();
}

/// <summary>Every configured zone has a video, watched to the end.</summary>
public static class AdColony
{
	public static event Action<bool> OnVideoFinished;
	static string[] zones = new string[0];

	public static void Configure(string clientOptions, string appId, string[] zoneIds) => zones = zoneIds;

	public static bool IsVideoAvailable(string zoneId) => Array.IndexOf(zones, zoneId) >= 0;

	public static void ShowVideoAd(string zoneId)
	{
		if (IsVideoAvailable(zoneId)) {
			Debug.Log("[AdColony] video shown");
			OnVideoFinished?.Invoke(true);
		}
	}
}

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public bool pause;
		public Action<ShowResult> resultCallback;
	}

	/// <summary>Ready once initialised; every video is watched to the end.</summary>
	public static class Advertisement
	{
		/// <summary>
		/// Fixed at true here on every platform, whereas Unity Ads sets it only where ads can run.
		/// </summary>
		public static bool isSupported = true;
		public static bool allowPrecache;
		static bool initialized;

		public static void Initialize(string appId, bool testMode) => initialized = true;

		public static bool isReady() => initialized;

		/// <summary>
		/// The zone id is ignored, and a Show before Initialize still finishes here, unlike Unity
		/// Ads, which shows no ad before it is initialised and ready.
		/// </summary>
		public static void Show(string zoneId, ShowOptions options)
		{
			Debug.Log("[Unity Ads] video shown");
			options.resultCallback?.Invoke(ShowResult.Finished);
		}
	}
}
