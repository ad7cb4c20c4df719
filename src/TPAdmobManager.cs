/*
 * Wraps AdMob banners and interstitials in static calls; all of them except HideBanner return
 * without acting once remove-ads is owned. Init must run first: it picks the Android ad unit ids
 * and subscribes the handlers, and each call adds them again. Interstitials form a cycle: a
 * request may be flagged to show on arrival, showing one hides the banner, and dismissal quietly
 * requests the next.
 */
using UnityEngine;

// Admob mobile advertisint sdk for unity
public class TPAdmobManager {

	private const string ADMOB_INTERSTITIAL_ANDROID_ID = "ADMOB_INTERSTITIAL_ANDROID_ID_PLACEHOLDER";
	private const string ADMOB_BANNER_TOP_ANDROID_ID = "ADMOB_BANNER_TOP_ANDROID_ID_PLACEHOLDER";
	
	private const string ADMOB_INTERSTITIAL_IOS_ID = "ADMOB_INTERSTITIAL_IOS_ID_PLACEHOLDER";
	private const string ADMOB_BANNER_TOP_IOS_ID = "ADMOB_BANNER_TOP_IOS_ID_PLACEHOLDER";
	
	private const string ADMOB_INTERSTITIAL_SLIDEME_ID = "ADMOB_INTERSTITIAL_SLIDEME_ID_PLACEHOLDER";
	private const string ADMOB_BANNER_TOP_SLIDEME_ID = "ADMOB_BANNER_TOP_SLIDEME_ID_PLACEHOLDER";
	
	/// <summary>
	/// Set only when a banner ad actually arrives, so after a failed load ShowTopBanner creates the
	/// banner again.
	/// </summary>
	private static bool bannerCreated = false;
	private static bool isBannerForMenu;
	private static bool forceShowAd;
	private static string androidBannerId;
	private static string androidInterstitialId;
	
	public static void Init() {
		androidBannerId = ADMOB_BANNER_TOP_ANDROID_ID;
		androidInterstitialId = ADMOB_INTERSTITIAL_ANDROID_ID;
	
		AdMob.receivedAdEvent += ReceivedAdEvent;
		AdMob.failedToReceiveAdEvent += FailedToReceiveAdEvent;
		
		AdMob.interstitialReceivedAdEvent += InterstitialReceivedAdEvent;
   		AdMob.interstitialFailedToReceiveAdEvent += InterstitialFailedToReceiveAdEvent;
		AdMobAndroidManager.interstitialDismissingScreenEvent += InterstitialDismissingScreenEvent;
	}

	
	public static void HideBanner() {
		AdMobAndroid.hideBanner(true);
	}
	
	public static void ShowTopBanner(bool isMenu) {
		if (Globals.hasRemoveAds) {
			return;	
		}
		
		// Remembered so that a banner arriving after the menu scene has closed is hidden in
		// ReceivedAdEvent.
		isBannerForMenu = isMenu;
		
		if (bannerCreated) {
			AdMobAndroid.hideBanner(false);
		} else {
			AdMob.createBanner( ADMOB_BANNER_TOP_IOS_ID, androidBannerId, AdMobBanner.SmartBanner, AdMobLocation.TopCenter );
		}
	}
	
	public static void RequestInterstitial(bool forceShow) {
		if (Globals.hasRemoveAds) {
			return;	
		}
		
		forceShowAd = forceShow;
		
		// A forced request always goes out, even with an interstitial cached, and
		// InterstitialReceivedAdEvent shows the result on arrival.
		if (forceShow || !HasCachedInterstitial()) {
			AdMob.requestInterstital(androidInterstitialId, ADMOB_INTERSTITIAL_IOS_ID);		
		}
		
	}
	
	public static void ShowInterstitial() {
		if (Globals.hasRemoveAds) {
			return;	
		}

		AdMob.displayInterstital();
		AdMobAndroid.hideBanner(true);
		
		// Cleared so that a later interstitial loading in the background is not shown
		// automatically.
		forceShowAd = false;
	}
	
	public static bool HasCachedInterstitial() {
		if (Globals.hasRemoveAds) {
			return false;
		}
		
		return (AdMob.isInterstitalReady());
	}
	
	/****************
	 *  HANDLERS    *
   	 ****************/
	static void ReceivedAdEvent() {
		bannerCreated = true;
		
		if (isBannerForMenu && Application.loadedLevelName != "Menu") {
			AdMobAndroid.hideBanner(true);
		}
    }

	static void FailedToReceiveAdEvent(string error) {
		bannerCreated = false;
    }
	
	static void InterstitialReceivedAdEvent() {
		if (forceShowAd) {
			ShowInterstitial();	
		}
		
		Globals.isAdmobCached = true;
    }

	static void InterstitialFailedToReceiveAdEvent(string error) {
		forceShowAd = false;
		Globals.isAdmobCached = false;
    }
	
	static void InterstitialDismissingScreenEvent() {
		RequestInterstitial(false);
    }
	
	
}
