namespace PELNEZAEnums
{
	/// <summary>
	/// Store product categories; Cranes is 4, so 3 is unnamed.
	/// </summary>
	public enum StoreProductCategory
	{
		Unknown,
		Shop,
		ShopSale,
		Cranes = 4,
		StarterDeal
	}
}
