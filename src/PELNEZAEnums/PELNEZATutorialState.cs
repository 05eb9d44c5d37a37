namespace PELNEZAEnums
{
	/// <summary>
	/// Explicit values make BuildCommunity 7, after Success 5 and Finished 6.
	/// </summary>
	public enum PELNEZATutorialState
	{
		Initial,
		Welcome,
		BuildHouse,
		Road,
		BuildCommercial,
		BuildCommunity = 7,
		Success = 5,
		Finished,
		StateCount = 7
	}
}
