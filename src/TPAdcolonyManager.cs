using UnityEngine;

public class TPAdcolonyManager : MonoBehaviour {

	//android
	private static string ADCOLONY_ZONEID_ANDROID = "ADCOLONY_ZONE_ID_PLACEHOLDER";       
	private static string ADCOLONY_APPID_ANDROID = "ADCOLONY_APP_ID_PLACEHOLDER";
	
	/*******************************************************************************
	 * Set Up  
	 * 
	 *******************************************************************************/
	public static void Init() {
		// Configure AdColony, with the client version, the zone,
        // as well as the currencies you have configured on the ClientSide.
        // Make sure this method is only called once, at the very first scene of your gam       
		AdColony.Configure ("version:1.4,store:google" ,
		                       ADCOLONY_APPID_ANDROID,
		                       new string[] { ADCOLONY_ZONEID_ANDROID });
	}
	
	/*******************************************************************************
	 * Show Video
	 * 
	 *******************************************************************************/
	
	public static bool HasCachedVideo() {
		return AdColony.IsVideoAvailable(ADCOLONY_ZONEID_ANDROID);
    }

    public static void DisplayVideo() {
		AdColony.ShowVideoAd(ADCOLONY_ZONEID_ANDROID);
    }
}
