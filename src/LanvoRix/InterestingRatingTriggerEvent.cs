namespace LanvoRix
{
	/// <summary>
	/// The message that a moment of kind T happened that may be worth a rating request.
	/// </summary>
	public class InterestingRatingTriggerEvent<T>
	{
		public InterestingRatingTriggerEvent(T eventType)
		{
			EventType = eventType;
		}

		public T EventType { get; private set; }
	}
}
