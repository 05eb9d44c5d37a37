using PELNEZA;

namespace LanvoRix.Tracking
{
	/// <summary>
	/// Tracks each game event in the analytics log, in every form it has.
	/// </summary>
	public class AnalyticsTracker : ITracker
	{
		private static readonly ITrackingEvent[] Forms = { new GoogleEvent(null, null, null, 0), new GoogleConversion(null, null, null, false) };

		public void Track(IGameEvent gameEvent)
		{
			foreach (var form in Forms)
			{
				var converted = gameEvent.Convert(form);
				if (converted != null)
					Analytics.LogEvent(converted.ToString());
				foreach (var each in gameEvent.ConvertToMany(form) ?? new System.Collections.Generic.List<ITrackingEvent>())
					Analytics.LogEvent(each.ToString());
			}
		}
	}
}
