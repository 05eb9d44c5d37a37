/*
 * Whether an ad adapter is ready; NotReady is the default 0.
 */
namespace GoogleMobileAds.Api
{
	public enum AdapterState
	{
		NotReady,
		Ready
	}
}
