/*
 * Wraps the Chartboost SDK in static calls for one interstitial location and one rewarded-video
 * location. Init must run first: it initializes the SDK with the Android and iOS credentials and
 * subscribes handlers to the SDK's cache and finish events. Once Globals.hasRemoveAds is set, the
 * interstitial and more-apps calls do nothing and HasCachedInterstitial returns false, while the
 * rewarded-video calls ignore that flag. Of the SDK callbacks, only a successful more-apps cache
 * reaches callers, through moreAppsCached.
 */
using UnityEngine;

public delegate void ChartboostCachedMoreAppsHandler();

public class TPChartboostManager {
	static string androidAppId;
	static string androidAppSignature;
	
	/// <summary>
	/// Interstitial and rewarded-video calls use these names for caching, checking and showing.
	/// </summary>
	static string CB_VIDEO_LOCATION = "cblocation_vid";
	static string CB_LOCATION = "cblocation";

	static string CB_ANDROID_APP_ID = "YOUR_CHARTBOOST_ANDROID_APP_ID";
	static string CB_ANDROID_APP_SIGNATURE = "YOUR_CHARTBOOST_ANDROID_APP_SIGNATURE";

	static string CB_IOS_APP_ID = "YOUR_CHARTBOOST_IOS_APP_ID";
	static string CB_IOS_APP_SIGNATURE = "YOUR_CHARTBOOST_IOS_APP_SIGNATURE";
	
	public static event ChartboostCachedMoreAppsHandler moreAppsCached;
	
	public static void Init () {
		androidAppId = CB_ANDROID_APP_ID;
		androidAppSignature = CB_ANDROID_APP_SIGNATURE;
		Chartboost.init(androidAppId, androidAppSignature, CB_IOS_APP_ID, CB_IOS_APP_SIGNATURE, true);
		Chartboost.didCacheInterstitialEvent += DidCacheInterstitialEvent;
		Chartboost.didFailToCacheInterstitialEvent += DidFailToCacheInterstitialEvent;
		Chartboost.didCacheMoreAppsEvent += DidCacheMoreAppsEvent;
		Chartboost.didFailToCacheMoreAppsEvent += DidFailToCacheMoreAppsEvent;
		Chartboost.didFinishInterstitialEvent += DidFinishInterstitialEvent;
		ChartboostAndroid.setImpressionsUseActivities(true);
	}

	/// <summary>
	/// Drops all subscribers, so a later more-apps cache success notifies no one until handlers are
	/// added again.
	/// </summary>
	public static void ClearAllEvents() {
		moreAppsCached = null;
	}
	
	public static void CacheVideo() {
		if (!Chartboost.hasCachedRewardedVideo(CB_VIDEO_LOCATION)) {
			Chartboost.cacheRewardedVideo(CB_VIDEO_LOCATION);
		}
	}
	
	/// <summary>
	/// forceCache requests a cache even when one is already held; otherwise a request is made only
	/// when none is ready.
	/// </summary>
	public static void CacheInterstitial(bool forceCache = false) {
		if (Globals.hasRemoveAds) {
			return;
		}
		
		if (forceCache || !HasCachedInterstitial()) {
			Chartboost.cacheInterstitial(CB_LOCATION);	
		}
	}
	
	public static bool HasCachedInterstitial() {
		if (Globals.hasRemoveAds) {
			return false;
		}
		
		return Chartboost.hasCachedInterstitial(CB_LOCATION);
	}
	
	public static bool HasCachedVideo() {
		return Chartboost.hasCachedRewardedVideo(CB_VIDEO_LOCATION);
	}
	
	public static void DisplayVideo() {
		Chartboost.showRewardedVideo(CB_VIDEO_LOCATION);
	}
	
	public static void DisplayAd() {
		if (Globals.hasRemoveAds) {
			return;
		}
		
		Chartboost.showInterstitial(CB_LOCATION);
	}
	
	public static void CacheMoreApps() {
		if (Globals.hasRemoveAds) {
			return;
		}
		
		Chartboost.cacheMoreApps(null);
	}

	public static void ShowMoreApps() {
		if (Globals.hasRemoveAds) {
			return;
		}
		
		Chartboost.showMoreApps(null);
	}
	
	static void DidCacheInterstitialEvent (string location) {	
	}

	static void DidFailToCacheInterstitialEvent (string location, string error)	{
	}

	static void DidCacheMoreAppsEvent (string location ) {
		// The null check skips raising the event when nothing is subscribed.
		if (moreAppsCached != null) {
			moreAppsCached();
		}
	}
	
	static void DidFailToCacheMoreAppsEvent (string location, string error)	{
	}
	
	static void DidFinishInterstitialEvent (string location, string reason) {
	}
}
