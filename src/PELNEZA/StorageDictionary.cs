using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace PELNEZA
{
    /// <summary>
    /// Typed access to a dictionary of saved values.
    /// </summary>
    public class StorageDictionary
    {
        private readonly Dictionary<string, object> _values;

        public StorageDictionary(Dictionary<string, object> values)
        {
            _values = values;
        }

        public void Set(string key, object value)
        {
            _values[key] = value;
        }

        /// <summary>
        /// The saved dictionary under the key, its values converted to T; empty when none is saved.
        /// </summary>
        public Dictionary<string, T> GetDictionary<T>(string key)
        {
            object value;
            if (!_values.TryGetValue(key, out value) || !(value is System.Collections.IDictionary))
                return new Dictionary<string, T>();
            var dictionary = (System.Collections.IDictionary)value;
            return dictionary.Keys.Cast<object>().ToDictionary(k => (string)k, k => (T)Convert.ChangeType(dictionary[k], typeof(T), CultureInfo.InvariantCulture));
        }
    }
}
