namespace PELNEZAEnums
{
	/// <summary>
	/// Shop menu tabs in declaration order; Gold is 0, Decorations 6.
	/// </summary>
	public enum ShopMenuTabs
	{
		Gold,
		Cash,
		Cranes,
		Residential,
		Commercial,
		Community,
		Decorations
	}
}
