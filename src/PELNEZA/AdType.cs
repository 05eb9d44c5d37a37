/*
 * Ad category reported by IAdProvider.AdType; Video is 0.
 */
namespace PELNEZA
{
	public enum AdType
	{
		Video,
		Interstitial
	}
}
