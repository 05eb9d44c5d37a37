namespace PELNEZAEnums
{
	/// <summary>
	/// Shop ids 0 to 8 in order; Custom_list is set to 9.
	/// </summary>
	public enum ShopType
	{
		Shop_gold,
		Shop_goldSale,
		Shop_cash,
		Shop_cashSale,
		Shop_residential,
		Shop_commercial,
		Shop_community,
		Shop_decorations,
		Shop_cranes,
		Custom_list = 9
	}
}
