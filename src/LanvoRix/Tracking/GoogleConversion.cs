namespace LanvoRix.Tracking
{
	/// <summary>
	/// An ad conversion: its id, label and value, and whether it may be reported more than once.
	/// </summary>
	public class GoogleConversion : ITrackingEvent
	{
		public GoogleConversion(string id, string label, string value, bool repeatable)
		{
			Id = id;
			Label = label;
			Value = value;
			Repeatable = repeatable;
		}

		public string Id { get; private set; }
		public string Label { get; private set; }
		public string Value { get; private set; }
		public bool Repeatable { get; private set; }

		public override string ToString()
		{
			return string.Format("conversion {0}/{1}/{2}", Id, Label, Value);
		}
	}
}
