namespace PELNEZA
{
	/// <summary>
	/// The videos of the video quests.
	/// </summary>
	public sealed class VideoAds1Manager : VideoAdsManager<VideoAds1Manager>
	{
		/// <summary>
		/// Shows a quest video when one is ready.
		/// </summary>
		public void ShowVideoQuestAd()
		{
			ShowAd(null);
		}
	}
}
