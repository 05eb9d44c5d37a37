/*
 * Selects the network that supplies a banner ad.
 */
namespace CI.WSANative.Advertising
{
	public enum WSABannerAdType
	{
		AdDuplex,
		Microsoft
	}
}
