/*
 * Signature for handlers told that an ad provider's availability changed.
 */
namespace PELNEZA
{
	public delegate void AdAvailabilityChangedEventHandler(IAdProvider adProvider);
}
