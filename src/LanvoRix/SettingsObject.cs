using System.Collections.Generic;

namespace LanvoRix
{
	/// <summary>
	/// A set of named settings, one value per key of <see cref="GetKeys"/>, read from its
	/// platform-dependent values. A setting without a value gives the default asked for.
	/// </summary>
	public abstract class SettingsObject<T> where T : SettingsObject<T>, new()
	{
		static T _instance;

		PlatformDependentSettings _settings;

		public static T Instance
		{
			get { return _instance ?? (_instance = new T()); }
		}

		PlatformDependentSettings Settings
		{
			get { return _settings ?? (_settings = new PlatformDependentSettings(GetKeys())); }
		}

		public string GetSetting(string key, string defaultValue)
		{
			var setting = Settings.GetSetting(key);
			return string.IsNullOrEmpty(setting) ? defaultValue : setting;
		}

		public abstract List<string> GetKeys();
	}
}
