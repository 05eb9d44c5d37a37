namespace PELNEZAEnums
{
	/// <summary>
	/// Advice kinds, numbered 0 to 5 in declaration order.
	/// </summary>
	public enum AdviceType
	{
		BuildDecorations,
		BuyLand,
		CreateJobs,
		BuildHouses,
		AttractPeople,
		ContinueBuilding
	}
}
