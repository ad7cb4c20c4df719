/// <summary>
/// Kinds of video zone: None, Interstitial or V4VC, numbered zero to two.
/// </summary>
public enum ADCVideoZoneType {
	None = 0,
	Interstitial = 1,
	V4VC = 2,
}
