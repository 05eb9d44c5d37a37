namespace PELNEZAEnums
{
	/// <summary>
	/// Building stats numbered 0 to 9; Happiness is 5, FestivalProfit 7.
	/// </summary>
	public enum BuildingProperty
	{
		People,
		Employees,
		Profit,
		ProfitXp,
		TimeUntilProfit,
		Happiness,
		ConstructionXp,
		FestivalProfit,
		FestivalBoostableTimeUntilProfit,
		FestivalBoostedTimeUntilProfit
	}
}
