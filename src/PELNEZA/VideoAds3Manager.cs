namespace PELNEZA
{
	/// <summary>
	/// The videos of the festivals.
	/// </summary>
	public sealed class VideoAds3Manager : VideoAdsManager<VideoAds3Manager>
	{
	}
}
