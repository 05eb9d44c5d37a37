namespace PELNEZAEnums
{
	/// <summary>
	/// Road kinds with values 0, 1, 2 and 4; 3 is unnamed.
	/// </summary>
	public enum RoadType
	{
		None,
		Road,
		Walkway,
		River = 4
	}
}
