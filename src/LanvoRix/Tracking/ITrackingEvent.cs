namespace LanvoRix.Tracking
{
	/// <summary>
	/// An event in the form of one tracking service; an instance also names that form when a game
	/// event is converted.
	/// </summary>
	public interface ITrackingEvent
	{
	}
}
