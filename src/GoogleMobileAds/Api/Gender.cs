/*
 * Gender value; Unknown is 0, so an unset field reads Unknown.
 */
namespace GoogleMobileAds.Api
{
	public enum Gender
	{
		Unknown,
		Male,
		Female
	}
}
