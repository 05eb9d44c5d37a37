namespace PELNEZAEnums
{
	/// <summary>
	/// Icons shown on grid tiles, numbered 0 to 16; the festival icons occupy 10 through 16.
	/// </summary>
	public enum GridTileIconType
	{
		Activate,
		Demolish,
		MissingRoad,
		NoEmployees,
		Level,
		Profit,
		LowProfit,
		GoldProfit,
		UpgradeArrow,
		WalkerBalloon,
		FestivalProfit,
		FestivalCommercialConversion,
		FestivalHintBalloon,
		FestivalCurrencyBalloon,
		FestivalDelivery,
		FestivalEntrance,
		FestivalProducing
	}
}
