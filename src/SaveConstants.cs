/*
 * Holds the PlayerPrefs key names that SaveManager uses for settings, currencies, purchase flags,
 * upgrade levels and best score. SaveHelper encodes these names before use, so renaming one makes
 * the value stored under the old name load as its default.
 */
using UnityEngine;

public class SaveConstants
{
	public static readonly string sensitivity = "ybnoomqq28";
	public static readonly string controlMode = "dsbbbfd425";
	public static readonly string clipSize = "qqwdf44bnk";
	public static readonly string fireRate = "afb555bf79";
	
	public static readonly string totalMoney = "bbbfdt5445";
	public static readonly string totalGems = "bbbfdt1116";
	
	public static readonly string hasSemiAuto = "vvdfg55557";
	
	public static readonly string yourBest = "cccerert43";
	
	public static readonly string hasRemoveAds = "cnbnr44445";
	public static readonly string hasDoubleCoin = "cnbnr44446";
	
	public static readonly string hasLevel2 = "vsdgher400";
	public static readonly string hasNoKick = "fdbgffg1hv";
}
