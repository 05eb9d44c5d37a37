namespace PELNEZAFestivalSystem
{
	/// <summary>
	/// Icon for the festival building intro popup; None is 0.
	/// </summary>
	public enum FestivalBuildingIntroPopupIconType
	{
		None,
		PresentWithStars
	}
}
