namespace PELNEZAEnums
{
	/// <summary>
	/// Coordinate space of a currency animation's position; RawPosition is 0.
	/// </summary>
	public enum CurrencyAnimPositionType
	{
		RawPosition,
		ScreenPosition,
		WorldPosition
	}
}
