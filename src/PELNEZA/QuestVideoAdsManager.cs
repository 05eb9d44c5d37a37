namespace PELNEZA
{
	/// <summary>
	/// The videos of the video quests.
	/// </summary>
	public sealed class QuestVideoAdsManager : VideoAdsManager<QuestVideoAdsManager>
	{
		/// <summary>
		/// Shows a quest video when one is ready; one watched to the end counts for the video quests.
		/// </summary>
		public void ShowVideoQuestAd()
		{
			ShowAd((watched, clicked) =>
			{
				if (watched)
					PELNEZAGameStats.Instance.AddQuestVideoWatched();
			});
		}
	}
}
