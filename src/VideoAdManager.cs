/*
 * Picks a rewarded-video source, alternating between Chartboost and AdColony and falling back to
 * Unity Ads. ShowVideo relies on the choice that IsVideoAvailable stores in nextVideoAdProvider
 * and shouldDisplayUnityAds, so the check must come first.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public delegate void UnityAdsFinishedHandler();

public class VideoAdManager : MonoBehaviour {
	static int nextVideoAdProvider = 0; //0>chart, 1>adcolony
	
	public static event UnityAdsFinishedHandler unityAdsFinishedEvent;
	
	static bool shouldDisplayUnityAds = false;
	
	public static bool IsVideoAvailable() {
		shouldDisplayUnityAds = false;
		bool hasVideoAvailable = false;
		// Example: with provider 0 and no Chartboost video, AdColony is checked and the provider
		// becomes 1, so ShowVideo then uses AdColony.
		if (nextVideoAdProvider == 0) {
			hasVideoAvailable = TPChartboostManager.HasCachedVideo();
			if (!hasVideoAvailable) {
				hasVideoAvailable = TPAdcolonyManager.HasCachedVideo();
				nextVideoAdProvider = 1;
			}
		} else { //adcolony first
			hasVideoAvailable = TPAdcolonyManager.HasCachedVideo();
			if (!hasVideoAvailable) {
				hasVideoAvailable = TPChartboostManager.HasCachedVideo();
				nextVideoAdProvider = 0;
			}			
		}
		
		if (!hasVideoAvailable) {
			hasVideoAvailable = Advertisement.isReady();
			if (hasVideoAvailable) {
				shouldDisplayUnityAds = true;
			}
		}
		
		return hasVideoAvailable;
	}
	
	public static void ShowVideo() {
		if (shouldDisplayUnityAds) {
			ShowOptions showOptions = new ShowOptions ();
			showOptions.pause = true;
			// Only a Finished result raises unityAdsFinishedEvent; skipped or failed views raise
			// nothing.
			showOptions.resultCallback = (ShowResult result) => {
				if (result == ShowResult.Finished) {
					if (unityAdsFinishedEvent != null) {
						unityAdsFinishedEvent();
					}
				}
			};
			Advertisement.Show (null, showOptions);
			shouldDisplayUnityAds = false;
		} else {
			if (nextVideoAdProvider == 0) {
				TPChartboostManager.DisplayVideo();
			} else {
				TPAdcolonyManager.DisplayVideo();
			}
		}
		// Flips between 0 and 1 after every show, including a Unity Ads show, so the next check
		// starts with the other provider.
		nextVideoAdProvider = (nextVideoAdProvider + 1) % 2;
	}
	
	public static bool isIntVideoAvailable() {
		return TPAdcolonyManager.HasCachedVideo();
	}
	
	public static void ShowIntVideo() {
		TPAdcolonyManager.DisplayVideo();
	}
}
