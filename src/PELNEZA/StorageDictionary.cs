/*
 * Wraps a plain string-keyed dictionary of a save and converts values on the way in and out.
 * Writes go through ToStorable, which flattens serializable objects, dates, dictionaries and lists
 * into dictionaries, ticks and lists. Reads go through ToType, which turns stored values back into
 * the requested type. Nested dictionaries are wrapped rather than copied, so writes through a
 * child land in the parent's data.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace PELNEZA
{
    /// <summary>
    /// Typed access to one dictionary of a save. It holds only what the storage file can keep:
    /// objects are written as their Serialize() dictionaries, lists as lists and dates as ticks.
    /// </summary>
    public class StorageDictionary
    {
        public StorageDictionary() : this(new Dictionary<string, object>())
        {
        }

        public StorageDictionary(Dictionary<string, object> values)
        {
            // Keeps the reference itself, so writes through this wrapper change the caller's
            // dictionary.
            Dictionary = values;
        }

        public Dictionary<string, object> Dictionary { get; private set; }

        public bool Contains(string key)
        {
            return Dictionary.ContainsKey(key);
        }

        public T Get<T>(string key, T defaultValue)
        {
            object value;
            // A null value is treated like a missing key and gives the default.
            return Dictionary.TryGetValue(key, out value) && value != null ? ToType<T>(value) : defaultValue;
        }

        public DateTime GetDateTime(string key, DateTime defaultValue)
        {
            // Dates are stored as long ticks. The result is always marked UTC, including when the
            // default's ticks are used.
            return new DateTime(Get(key, defaultValue.Ticks), DateTimeKind.Utc);
        }

        public List<T> GetList<T>(string key)
        {
            // A missing key gives an empty list; each element is converted with ToType.
            return Get(key, new List<object>()).Select(ToType<T>).ToList();
        }

        public Dictionary<string, T> GetDictionary<T>(string key)
        {
            // Goes through GetStorageDict, so reading a missing key stores an empty dictionary
            // under it.
            return GetStorageDict(key).Dictionary.ToDictionary(pair => pair.Key, pair => ToType<T>(pair.Value));
        }

        /// <summary>
        /// The dictionary under key; an empty one, kept under key, when there is none.
        /// </summary>
        public StorageDictionary GetStorageDict(string key)
        {
            var values = Get<Dictionary<string, object>>(key, null);
            if (values == null)
                Dictionary[key] = values = new Dictionary<string, object>();
            return new StorageDictionary(values);
        }

        /// <summary>
        /// The objects saved as a list under key, each made by create from its dictionary.
        /// </summary>
        public List<T> GetModels<T>(string key, Func<StorageDictionary, T> create)
        {
            // Each list element must be a dictionary, which create turns into a model.
            return GetList<Dictionary<string, object>>(key).Select(values => create(new StorageDictionary(values))).ToList();
        }

        public void Set(string key, object value)
        {
            Dictionary[key] = ToStorable(value);
        }

        public void SetOrRemove(string key, ICanSerialize value)
        {
            // Null removes the key instead of storing a null value.
            if (value == null)
                Dictionary.Remove(key);
            else
                Set(key, value);
        }

        private static object ToStorable(object value)
        {
            if (value is ICanSerialize)
                return ((ICanSerialize)value).Serialize().Dictionary;
            if (value is DateTime)
                return ((DateTime)value).Ticks;
            if (value is IDictionary)
            {
                var values = new Dictionary<string, object>();
                foreach (DictionaryEntry entry in (IDictionary)value)
                    values[(string)entry.Key] = ToStorable(entry.Value);
                return values;
            }
            // Strings are excluded because a string is itself an IEnumerable of characters.
            if (value is IEnumerable && !(value is string))
                return ((IEnumerable)value).Cast<object>().Select(ToStorable).ToList();
            return value;
        }

        private static T ToType<T>(object value)
        {
            if (value is T)
                return (T)value;
            if (typeof(T).IsEnum)
                return (T)(value is string ? Enum.Parse(typeof(T), (string)value) : Enum.ToObject(typeof(T), value));
            // Other types go through ChangeType with the invariant culture, so a stored long 5
            // reads as int 5.
            return (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
        }
    }
}
