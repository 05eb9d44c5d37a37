/*
 * A string that yields its translated text through Translate().
 */
namespace PELNEZA.Translation
{
	public interface ILocalizedString
	{
		string Translate();
	}
}
