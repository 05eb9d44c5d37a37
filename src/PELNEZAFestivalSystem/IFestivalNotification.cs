/*
 * Notification data: a number of seconds and a description.
 */
namespace PELNEZAFestivalSystem
{
	public interface IFestivalNotification
	{
		int Seconds { get; }
		string Description { get; }
	}
}
