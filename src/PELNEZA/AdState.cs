/*
 * Stage of an ad: none, being requested, available or showing.
 */
namespace PELNEZA
{
	public enum AdState
	{
		None,
		Requesting,
		Available,
		Showing
	}
}
