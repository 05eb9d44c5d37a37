/*
 * Declares the single call through which a game event is handed to a tracker.
 */
namespace LanvoRix.Tracking
{
	public interface ITracker
	{
		void Track(IGameEvent gameEvent);
	}
}
