namespace PELNEZA
{
	/// <summary>
	/// The videos that start the HUD's ad effects.
	/// </summary>
	public sealed class VideoAds2Manager : VideoAdsManager<VideoAds2Manager>
	{
	}
}
