namespace PELNEZAEnums
{
	/// <summary>
	/// How an object survives scene loads; DetachFromParent is 0.
	/// </summary>
	public enum DontDestroyObjectOnLoadMode
	{
		DetachFromParent,
		DontDestroyTopParent
	}
}
