namespace PELNEZAEnums
{
	/// <summary>
	/// Notification ids 0 to 3, with Test set apart at 100.
	/// </summary>
	public enum NotificationId
	{
		Crash,
		CommercialBuildingsReady,
		ComeBack,
		DailyRewards,
		Test = 100
	}
}
