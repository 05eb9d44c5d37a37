/*
 * Translates keys with T arguments, and makes T arguments from keys, numbers or plurals.
 */
namespace PELNEZAFestivalSystem
{
	public interface ILocalizer<T>
	{
		string Translate(string key, params T[] translateArgs);
		T TranslateArg(string key);
		T TranslateArg(int value);
		T TranslateArg(string pluralKey, int count, params T[] translateArgs);
	}
}
