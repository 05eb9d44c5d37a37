namespace PELNEZA
{
	/// <summary>
	/// Ad source that caches ads, reports readiness through IsReady and its event, and shows ads
	/// with a callback.
	/// </summary>
	public interface IAdProvider
	{
		event AdAvailabilityChangedEventHandler AvailabilityChangedEvent;
		void StartCaching();
		bool ShowAd(System.Action<bool, bool> callback);
		bool IsReady { get; }
		AdType AdType { get; }
		AdProviderType AdProviderType { get; }
	}
}
