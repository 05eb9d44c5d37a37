/*
 * Builds notifications through the given factory, translating with a generic localizer.
 */
namespace PELNEZAFestivalSystem
{
	public interface IHaveFestivalNotifications
	{
		IFestivalNotification[] GetNotifications<TTranslationArg>(CreateFestivalNotification createFestivalNotification, ILocalizer<TTranslationArg> localizer);
	}
}
