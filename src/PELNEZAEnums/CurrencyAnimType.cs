namespace PELNEZAEnums
{
	/// <summary>
	/// Currency animation kinds; Any is 0, Crane is 4.
	/// </summary>
	public enum CurrencyAnimType
	{
		Any,
		Cash,
		XP,
		Gold,
		Crane
	}
}
