using System.Collections.Generic;
using IXBERO.Core;
using IXBERO.Storage;

namespace LanvoRix
{
    /// <summary>
    /// A plain singleton whose values are saved in storage under its storage key's "dictionary". A
    /// save that does not hold them yet starts them through OnNewGameState.
    /// </summary>
    public abstract class StatefulSingleton<T> where T : StatefulSingleton<T>, new()
    {
        private Dictionary<string, object> Values
        {
            get { return StateValues.Get(GetLifecycle(), GetStorageKey(), OnNewGameState); }
        }

        public object GetValue(string key, object defaultValue = null)
        {
            return Values.Get(key, defaultValue);
        }

        public void SetValue(string key, object value)
        {
            Values[key] = value;
        }

        public bool ContainsValue(string key)
        {
            return Values.ContainsKey(key);
        }

        protected abstract void OnNewGameState();

        protected abstract string GetStorageKey();

        protected abstract StorageLifecycle GetLifecycle();
    }
}
