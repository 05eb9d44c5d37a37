/*
 * Separates interstitials for non-paying and paying users, and serves as a per-type storage key.
 */
namespace LanvoRix.Ads {
	public enum InterstitialType
	{
		NonPayer, Payer
	}
}
