/*
 * Identifies which provider an IAdProvider represents, through its AdProviderType property.
 */
namespace PELNEZA
{
	public enum AdProviderType
	{
		AdColony,
		AdMobInterstitial,
		AdMobVideo,
		Unity,
		Vungle
	}
}
