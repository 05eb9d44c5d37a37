namespace PELNEZA
{
	/// <summary>
	/// The videos that start the HUD's ad effects.
	/// </summary>
	public sealed class HUDVideoAdsManager : VideoAdsManager<HUDVideoAdsManager>
	{
	}
}
