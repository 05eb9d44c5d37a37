namespace PELNEZAEnums
{
	/// <summary>
	/// Which view a building popup shows; Info is the default 0.
	/// </summary>
	public enum BuildingPopupContent
	{
		Info,
		Upgrade,
		Activate,
		Preview
	}
}
