/*
 * Exposes a single AppId setting read through the base settings store, returning empty when unset;
 * GetKeys lists its name.
 */
using System.Collections.Generic;
using LanvoRix;

namespace LanvoRix.Ads
{
	public class UnityAdsSettings : SettingsObject<UnityAdsSettings>
	{
		private const string AppIdKey = "AppId";

		public string AppId { get { return GetSetting(AppIdKey, string.Empty); } }

		public override List<string> GetKeys()
		{
			List<string> keys = new List<string>();
			keys.Add(AppIdKey);
			return keys;
		}
	}
}
