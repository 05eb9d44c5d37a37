using System.Collections.Generic;
using UnityEngine;

namespace LanvoRix.Tracking
{
	/// <summary>
	/// A click on something of a category, tracked as a "Click" event whose value is the second of
	/// the session in which it happened.
	/// </summary>
	public class TimedClick : IGameEvent
	{
		private readonly string _category;
		private readonly string _label;
		private readonly long _second = (long)Time.realtimeSinceStartup;

		public TimedClick(string category, string label)
		{
			_category = category;
			_label = label;
		}

		public ITrackingEvent Convert(ITrackingEvent type)
		{
			return type is GoogleEvent ? new GoogleEvent(_category, "Click", _label, _second) : null;
		}

		public List<ITrackingEvent> ConvertToMany(ITrackingEvent type)
		{
			return null;
		}
	}
}
