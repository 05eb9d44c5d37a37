namespace PELNEZA.Translation
{
	using System.Linq;
	using PELNEZAFestivalSystem;

	/// <summary>
	/// The festival's texts through Localization: a key's text formatted with its arguments, which
	/// are localized strings; a plural key names the singular text, the plural one ends in "s".
	/// </summary>
	public class Localizer : ILocalizer<ILocalizedString>
	{
		public string Translate(string key, params ILocalizedString[] translateArgs)
		{
			return Localization.Format(Localization.Key(key), translateArgs).Translate();
		}

		public ILocalizedString TranslateArg(string key)
		{
			return Localization.Key(key);
		}

		public ILocalizedString TranslateArg(int value)
		{
			return Localization.Integer(value);
		}

		public ILocalizedString TranslateArg(string pluralKey, int count, params ILocalizedString[] translateArgs)
		{
			var args = new[] { TranslateArg(count) }.Concat(translateArgs).ToArray();
			return Localization.Format(Localization.Key(PELNEZAUtilities.IsSingular(count) ? pluralKey : pluralKey + "s"), args);
		}
	}
}
