/*
 * Registers for notifications, schedules a NativeNotification, and cancels all scheduled ones.
 */
namespace PELNEZA
{
	public interface INotifier
	{
		void RegisterForNotifications();
		void ScheduleNotification(NativeNotification notification);
		void CancelAllNotifications();
	}
}
