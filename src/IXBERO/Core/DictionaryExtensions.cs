namespace IXBERO.Core
{
	using System;
	using System.Collections.Generic;
	using System.Globalization;

	/// <summary>
	/// Typed reads of saved values. A stored number is converted to the asked type, so an int saved
	/// now and read back as a long later still reads.
	/// </summary>
	public static class DictionaryExtensions
	{
		public static V Get<K, V>(this Dictionary<K, V> dict, K key, V defaultValue)
		{
			V value;
			return dict.TryGetValue(key, out value) ? value : defaultValue;
		}

		public static int GetInt(this Dictionary<string, object> dict, string key, int defaultValue)
		{
			object value;
			return dict.TryGetValue(key, out value) && value != null ? Convert.ToInt32(value, CultureInfo.InvariantCulture) : defaultValue;
		}

		public static long GetLong(this Dictionary<string, object> dict, string key, long defaultValue)
		{
			object value;
			return dict.TryGetValue(key, out value) && value != null ? Convert.ToInt64(value, CultureInfo.InvariantCulture) : defaultValue;
		}

		public static bool GetBoolean(this Dictionary<string, object> dict, string key, bool defaultValue)
		{
			object value;
			return dict.TryGetValue(key, out value) && value is bool ? (bool)value : defaultValue;
		}

		public static string GetString(this Dictionary<string, object> dict, string key, string defaultValue)
		{
			object value;
			return dict.TryGetValue(key, out value) && value != null ? value.ToString() : defaultValue;
		}
	}
}
