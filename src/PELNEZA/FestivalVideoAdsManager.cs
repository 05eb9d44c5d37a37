namespace PELNEZA
{
	/// <summary>
	/// The videos of the festivals.
	/// </summary>
	public sealed class FestivalVideoAdsManager : VideoAdsManager<FestivalVideoAdsManager>
	{
	}
}
