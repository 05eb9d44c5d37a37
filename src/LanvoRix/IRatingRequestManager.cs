namespace LanvoRix
{
	/// <summary>
	/// Asks the player to rate the game, when the player may be asked.
	/// </summary>
	public interface IRatingRequestManager
	{
		void RequestRating();
	}
}
