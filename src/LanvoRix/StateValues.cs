using System;
using System.Collections.Generic;
using IXBERO.Storage;

namespace LanvoRix
{
    /// <summary>
    /// Where a saved state keeps its values: the "dictionary" under its storage key, made, and
    /// started through onNewState, when the save lacks it.
    /// </summary>
    internal static class StateValues
    {
        private const string DictionaryKey = "dictionary";

        public static Dictionary<string, object> Get(StorageLifecycle lifecycle, string storageKey, Action onNewState)
        {
            var state = Storage.Get(lifecycle).GetDictionary(storageKey);
            object values;
            if (state.TryGetValue(DictionaryKey, out values) && values is Dictionary<string, object>)
                return (Dictionary<string, object>)values;

            state[DictionaryKey] = values = new Dictionary<string, object>();
            onNewState();
            return (Dictionary<string, object>)values;
        }
    }
}
