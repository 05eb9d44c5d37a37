/*
 * Factory signature that builds a festival notification from seconds and a description.
 */
namespace PELNEZAFestivalSystem
{
	public delegate IFestivalNotification CreateFestivalNotification(int seconds, string description);
}
