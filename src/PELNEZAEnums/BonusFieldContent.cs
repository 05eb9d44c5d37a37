namespace PELNEZAEnums
{
	/// <summary>
	/// What a bonus field holds; Empty is the default 0.
	/// </summary>
	public enum BonusFieldContent
	{
		Empty,
		DeltaWithNextLevel,
		Boost
	}
}
