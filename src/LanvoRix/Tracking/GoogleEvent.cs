/*
 * Holds the four fields of a tracking event, set once in the constructor and read-only afterwards,
 * and prints them slash-separated, for example "event Shop/Buy/Gold/5".
 */
namespace LanvoRix.Tracking
{
	/// <summary>
	/// An analytics event: category, action, label and a value.
	/// </summary>
	public class GoogleEvent : ITrackingEvent
	{
		public GoogleEvent(string category, string action, string label, long value)
		{
			Category = category;
			Action = action;
			Label = label;
			Value = value;
		}

		public string Category { get; private set; }
		public string Action { get; private set; }
		public string Label { get; private set; }
		public long Value { get; private set; }

		public override string ToString()
		{
			return string.Format("event {0}/{1}/{2}/{3}", Category, Action, Label, Value);
		}
	}
}
