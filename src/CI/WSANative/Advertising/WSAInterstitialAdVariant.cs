/*
 * Whether an interstitial ad is of the display or video kind.
 */
namespace CI.WSANative.Advertising
{
	public enum WSAInterstitialAdVariant
	{
		Display,
		Video
	}
}
