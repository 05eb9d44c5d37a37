namespace PELNEZAFestivalSystem
{
	/// <summary>
	/// Four attraction slots of a festival building, numbered 0 to 3.
	/// </summary>
	public enum FestivalBuildingChildType
	{
		Attraction1,
		Attraction2,
		Attraction3,
		Attraction4
	}
}
