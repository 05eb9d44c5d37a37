namespace PELNEZAEnums
{
	/// <summary>
	/// Pling kinds: Cash, Gold and Xp, then two text styles.
	/// </summary>
	public enum PlingType
	{
		Cash,
		Gold,
		Xp,
		Text,
		RedWarningText
	}
}
