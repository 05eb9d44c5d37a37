namespace PELNEZAEnums
{
	/// <summary>
	/// Tabs of the build/demolish menu; Build is 0.
	/// </summary>
	public enum BuildDemolishTabs
	{
		Build,
		Demolish
	}
}
