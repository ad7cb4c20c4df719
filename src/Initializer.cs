/*
 * Loads settings in Awake so hasRemoveAds is known before Start sets up ad, purchase and
 * PlayGameServices sign-in services, then opens the menu scene 2.5 seconds later.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using System.Collections;
using System.Collections.Generic;

public class Initializer : MonoBehaviour
{
    private void Awake()
    {
        SaveManager.LoadSettings();
    }

	private void Start () 
    {	
		if(Advertisement.isSupported) {
			Advertisement.allowPrecache = true;
			Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID", false);			
			
		} else {
			Debug.Log("Platform not supported");			
		}
        PlayGameServices.attemptSilentAuthentication();

        TPIAPManager.Init();
        TPChartboostManager.Init();

        TPAdcolonyManager.Init();

		// Interstitial services are set up only while ads have not been removed.
		if(!Globals.hasRemoveAds) {
            TPAdmobManager.Init();
            TPAdmobManager.RequestInterstitial(false);
			TPChartboostManager.CacheInterstitial(true);
		}

		StartCoroutine("waitAndLoadMenu");
	}

	private IEnumerator waitAndLoadMenu ()
    {
		yield return new WaitForSeconds(2.5f);
		Application.LoadLevel("Menu");
	}
}
