namespace PELNEZAEnums
{
	/// <summary>
	/// Which time step to read: unscaled, animation or game time.
	/// </summary>
	public enum DeltaTimeType
	{
		Unscaled,
		Animation,
		Game
	}
}
