/*
 * Exposes ad settings read through the inherited GetSetting lookup (an app id, a comma-separated
 * zone list and an integer weight, each with a fallback) plus a fixed version string.
 */
namespace LanvoRix.Ads {
	public class AdColonySettings : SettingsObject<AdColonySettings> {
		private const string AppIdKey = "AppId";
		private const string ZoneIdsKey = "ZoneIds";
		private const string WeightKey = "Weight";

		public AdColonySettings()
		{
		}

		public string AppVersion {
			get {
				// Built from constants only, so no stored setting affects it.
				return string.Format("build:{0},version:{1}", 12314, "1.1.1");
			}
		}

		public string AppId {
			get {
				return GetSetting(AdColonySettings.AppIdKey, string.Empty);
			}
		}

		public string[] ZoneIds {
			get {
				// An unset value yields a one-element array holding an empty string, not an empty
				// array.
				return GetSetting(AdColonySettings.ZoneIdsKey, string.Empty).Split(new char[]{ ',' });
			}
		}

		public int Weight {
			get {
				string s = GetSetting(AdColonySettings.WeightKey, "1");

				try {
					return int.Parse(s);
				}
				// Exceptions happens if int.parse cannot convert the string into an integer, so we'll handle that and return 1 instead
				catch (System.Exception) {}

				return 1;
			}
		}

		/// <summary>
		/// Lists only the three stored keys; AppVersion is not one of them.
		/// </summary>
		public override System.Collections.Generic.List<string> GetKeys()
		{
			var keys = new System.Collections.Generic.List<string>();
			keys.Add(AdColonySettings.AppIdKey);
			keys.Add(AdColonySettings.ZoneIdsKey);
			keys.Add(AdColonySettings.WeightKey);

			return keys;
		}
	}
}
