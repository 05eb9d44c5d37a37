/*
 * Time units, with None at 0, then days down to seconds.
 */
namespace PELNEZAFestivalSystem
{
	public enum TimeUnitType
	{
		None,
		Days,
		Hours,
		Minutes,
		Seconds
	}
}
