/*
 * Supplies interstitial pacing limits through a two-step lookup. Each private constant names a
 * setting. GetSetting turns that name into a key, with an empty string if it is unset. The key is
 * then read as an integer from SharedAdState with a fixed default. For example,
 * InGameInterstitialInterval reads the setting "InGameInterstitialIntervalKey" to get a key K,
 * then returns SharedAdState.GetInt(K, 300).
 */
using System.Collections.Generic;
using LanvoRix;

namespace LanvoRix.Ads
{
	public class InterstitialSettings: SettingsObject<InterstitialSettings>
	{
		#region Setting keys
		private const string InGameInterstitialIntervalKeyKey = "InGameInterstitialIntervalKey";
		private const string InGameInterstitialMinutesKeyKey = "InGameInterstitialMinutesKey";
		private const string InGameInterstitialSecondsToFirstKeyKey = "InGameInterstitialSecondsToFirstKey";
		private const string MaxInterstitialsPerSessionKeyKey = "MaxInterstitialsPerSessionKey";
		#endregion
		
		/// <summary>
		/// Lists the resolved keys, not the setting names, in the same order as GetKeys; any entry
		/// may be empty.
		/// </summary>
		public List<string> WebserviceSettingKeys
		{
			get
			{
				List<string> keys = new List<string>();
				keys.Add(InGameInterstitialIntervalKey);
				keys.Add(InGameInterstitialMinutesKey);
				keys.Add(InGameInterstitialSecondsToFirstKey);
				keys.Add(MaxInterstitialsPerSessionKey);
				return keys;
			}
		}

		public int InGameInterstitialInterval
		{
			get
			{
				// 300 is the fallback passed to GetInt; the three getters below pass 10, 300 and
				// 100.
				return Singleton<SharedAdState>.Instance.GetInt(InGameInterstitialIntervalKey, 300);
			}
		}

		public int InGameInterstitialMinutes
		{
			get
			{
				return Singleton<SharedAdState>.Instance.GetInt(InGameInterstitialMinutesKey, 10);
			}
		}

		public int InGameInterstitialSecondsToFirst
		{
			get
			{
				return Singleton<SharedAdState>.Instance.GetInt(InGameInterstitialSecondsToFirstKey, 300);
			}
		}

		public int MaxInterstitialsPerSession
		{
			get 
			{ 

				return Singleton<SharedAdState>.Instance.GetInt(MaxInterstitialsPerSessionKey, 100); 
			}
		}

		/// <summary>
		/// Each of these four getters returns an empty string when its setting is missing.
		/// </summary>
		protected string InGameInterstitialIntervalKey { get { return GetSetting(InGameInterstitialIntervalKeyKey, string.Empty); } }
		protected string InGameInterstitialMinutesKey { get { return GetSetting(InGameInterstitialMinutesKeyKey, string.Empty); } }
		protected string InGameInterstitialSecondsToFirstKey { get { return GetSetting(InGameInterstitialSecondsToFirstKeyKey, string.Empty); } }
		protected string MaxInterstitialsPerSessionKey { get { return GetSetting(MaxInterstitialsPerSessionKeyKey, string.Empty); } }
		
		/// <summary>
		/// Lists the setting names themselves, the names these getters pass to GetSetting.
		/// </summary>
		public override List<string> GetKeys()
		{
			List<string> keys = new List<string>();
			keys.Add(InGameInterstitialIntervalKeyKey);
			keys.Add(InGameInterstitialMinutesKeyKey);
			keys.Add(InGameInterstitialSecondsToFirstKeyKey);
			keys.Add(MaxInterstitialsPerSessionKeyKey);
			return keys;
		}
	}
}
