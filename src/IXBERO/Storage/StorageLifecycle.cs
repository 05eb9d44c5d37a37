namespace IXBERO.Storage
{
	/// <summary>
	/// How long stored values live: Game values go with a new game, Forever values outlive it.
	/// </summary>
	public enum StorageLifecycle
	{
		Game,
		Forever
	}
}
