namespace PELNEZAFestivalSystem
{
	/// <summary>
	/// Festival activity kinds numbered 0 to 9; VideoWatching, the last member, is 9.
	/// </summary>
	public enum FestivalActivityType
	{
		Balloons,
		HintBalloons,
		CommercialConversion,
		FestivalBuildingIntro,
		FindHotAirBalloons,
		FestivalDeliveryIntro,
		FestivalCharacterMessage,
		TokenGenerator,
		FestivalCurrenciesExchange,
		VideoWatching
	}
}
