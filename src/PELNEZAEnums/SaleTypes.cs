namespace PELNEZAEnums
{
	/// <summary>
	/// Sale currency: CashSale is 0, GoldSale is 1.
	/// </summary>
	public enum SaleTypes
	{
		CashSale,
		GoldSale
	}
}
