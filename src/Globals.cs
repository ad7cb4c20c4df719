/*
 * Static state shared by every scene: level choice, saved progress and purchases, control settings
 * and ad flags, which keep their values across scene loads.
 */
using UnityEngine;

public class Globals : MonoBehaviour
{

    public enum ControlMode
    {
        TILT,
        TOUCH
    };

    public static string curLevelName;

    public static readonly string leaderBoardID = "YOUR_LEADERBOARD_ID";




    public static int yourBest;
    public static int totalMoney;
    public static int totalGems;

    public static bool hasLevel2 = false;
    public static bool hasRemoveAds = false;
    public static bool hasDoubleCoins = false;
    public static bool hasSemiAuto;
    public static bool hasNoKick;

    public static int clipSizeLevel;
    public static int fireRateLevel;


    public static ControlMode controlMode;
    public static float sensitivity;

    /// <summary>
    /// Cleared when a popup ad is shown and set again on the next request, which produces
    /// PopupAdManager's every-other-call pattern.
    /// </summary>
    public static bool shouldDisplayAd = true;

    public static ScreenManager screenManager = new ScreenManager();
    public static bool isAdmobCached = false;
}
