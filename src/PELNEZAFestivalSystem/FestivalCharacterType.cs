namespace PELNEZAFestivalSystem
{
	/// <summary>
	/// Festival character roles; CratesManager is 0, EnergyManager is 3.
	/// </summary>
	public enum FestivalCharacterType
	{
		CratesManager,
		FestivalManager,
		RecruitmentManager,
		EnergyManager
	}
}
