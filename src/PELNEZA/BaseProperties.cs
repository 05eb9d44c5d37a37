/*
 * Base class for balance classes. Each instance reads one named entry of the combined properties
 * dictionary, and subclasses pull typed values from it through the protected getters. Every getter
 * goes through TryGetValue, which treats a missing or null value as absent and logs only for
 * required keys. Values then pass through Convert, which turns raw values into enums, UTC dates,
 * currency sets, lists or plain types. References to other entries are stored as entry names and
 * resolved through Properties.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using LanvoRix;
using PELNEZAFestivalSystem;
using UnityEngine;

namespace PELNEZA
{
    /// <summary>
    /// A class of balance values read from the entry named BaseKey. A required key that is missing
    /// is logged and read as the default; a missing optional list reads as empty.
    /// </summary>
    public abstract class BaseProperties
    {
        private readonly Dictionary<string, object> _entry;

        protected BaseProperties(CombinedPropertiesDictionary propsDict, string baseKey)
        {
            BaseKey = baseKey;
            // With no entry of that name, an empty one is used, so every read falls back to its
            // default and each required key is logged.
            _entry = propsDict.GetEntry(baseKey) ?? new Dictionary<string, object>();
            // The inherit flag is false, so a subclass without its own attribute gets an empty
            // Type.
            var attribute = (BalancePropertyClassAttribute)Attribute.GetCustomAttribute(GetType(), typeof(BalancePropertyClassAttribute), false);
            Type = attribute != null ? attribute.Key : string.Empty;
        }

        /// <summary>
        /// The key of this class's BalancePropertyClass attribute, which the entries name as type.
        /// </summary>
        public string Type { get; private set; }

        public string BaseKey { get; private set; }

        protected bool HasProperty(string key)
        {
            return _entry.ContainsKey(key);
        }

        protected T GetProperty<T>(string key, T defaultValue, bool optional)
        {
            object value;
            // The default is returned both for a missing optional key and, after logging, for a
            // missing required key.
            return TryGetValue(key, optional, out value) ? (T)Convert(value, typeof(T)) : defaultValue;
        }

        protected T GetEnum<T>(string key, bool optional) where T : struct
        {
            object value;
            // A missing key gives default(T), the enum member with value zero.
            return TryGetValue(key, optional, out value) ? (T)Convert(value, typeof(T)) : default(T);
        }

        protected T[] GetEnumList<T>(string key, bool optional) where T : struct
        {
            // Read as a List<T> and copied to an array; a missing key gives an empty array.
            return GetProperty(key, new List<T>(), optional).ToArray();
        }

        /// <summary>
        /// The entry whose name the key holds.
        /// </summary>
        protected T GetProperties<T>(string key, Properties properties, bool optional) where T : BaseProperties
        {
            object value;
            // The stored value must be a string naming the other entry.
            return TryGetValue(key, optional, out value) ? properties.GetProperties<T>((string)value) : null;
        }

        /// <summary>
        /// The entries whose names the key lists, in list order.
        /// </summary>
        protected T[] GetPropertiesList<T>(string key, Properties properties, bool optional) where T : BaseProperties
        {
            // A missing key gives an empty array; each name is resolved in list order.
            return GetProperty(key, new List<string>(), optional).Select(properties.GetProperties<T>).ToArray();
        }

        private bool TryGetValue(string key, bool optional, out object value)
        {
            // A null value counts the same as a missing key.
            if (_entry.TryGetValue(key, out value) && value != null)
                return true;
            if (!optional)
                Debug.LogErrorFormat("Balance entry '{0}' lacks the required key '{1}'.", BaseKey, key);
            return false;
        }

        private static object Convert(object value, Type type)
        {
            if (type.IsEnum)
                return Enum.Parse(type, (string)value, true);
            if (type == typeof(DateTime))
                return DateTime.Parse((string)value, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);
            if (type == typeof(FestivalCurrency) || type == typeof(FestivalCurrencies) || type == typeof(Currencies))
            {
                var amounts = (Dictionary<string, object>)value;
                if (type == typeof(Currencies))
                    return amounts.Aggregate(new Currencies(), (sum, pair) => sum + new Currencies(pair.Key, System.Convert.ToDecimal(pair.Value)));
                var currencies = FestivalCurrencies.FromDictionary(amounts);
                // A single FestivalCurrency is the first currency of the parsed set.
                return type == typeof(FestivalCurrency) ? (object)currencies.GetCurrency(0) : currencies;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (var item in (IEnumerable)value)
                    list.Add(Convert(item, type.GetGenericArguments()[0]));
                return list;
            }
            // Converts with the invariant culture, so "1.5" reads as 1.5 whatever the device
            // culture, and a long 3 reads as int 3.
            return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }
    }
}
