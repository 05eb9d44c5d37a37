using System.Collections.Generic;

namespace LanvoRix.Tracking
{
	/// <summary>
	/// Something the game tracks. A tracker asks for it in its own form (type names the form);
	/// null means the event has nothing in that form.
	/// </summary>
	public interface IGameEvent
	{
		ITrackingEvent Convert(ITrackingEvent type);

		List<ITrackingEvent> ConvertToMany(ITrackingEvent type);
	}
}
