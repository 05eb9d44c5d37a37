namespace PELNEZAEnums
{
	/// <summary>
	/// The two currencies: Cash is 0, Gold is 1.
	/// </summary>
	public enum CurrencyType
	{
		Cash,
		Gold
	}
}
