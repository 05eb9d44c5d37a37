/*
 * Selects which of three networks supplies an interstitial ad.
 */
namespace CI.WSANative.Advertising
{
	public enum WSAInterstitialAdType
	{
		AdDuplex,
		Microsoft,
		Vungle
	}
}
