namespace PELNEZAEnums
{
	/// <summary>
	/// Speech balloon kinds; Upgrade is 0, FestivalCurrency is 8.
	/// </summary>
	public enum SpeechBalloonType
	{
		Upgrade,
		Community,
		Residential,
		Unemployed,
		Cash,
		XP,
		Advisor,
		FestivalHint,
		FestivalCurrency
	}
}
