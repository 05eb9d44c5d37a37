using System;
using System.Collections.Generic;
using System.Globalization;
using IXBERO.Core;
using IXBERO.Storage;

namespace LanvoRix
{
    /// <summary>
    /// A scene singleton whose values are saved in storage, under its storage key's "dictionary".
    /// A save that does not hold them yet starts them through OnNewGameState.
    /// </summary>
    public abstract class DailyAbstractState<T> : SingletonMonobehaviour<T> where T : DailyAbstractState<T>
    {
        public delegate void ValueChangedEventHandler(string key, object oldValue, object newValue);

        public event ValueChangedEventHandler ValueChangedEvent;

        /// <summary>
        /// Looked up in storage on each use, so a save that replaces the storage is seen at once.
        /// </summary>
        private Dictionary<string, object> Values
        {
            get { return StateValues.Get(GetLifecycle(), GetStorageKey(), OnNewGameState); }
        }

        protected override void Awake()
        {
            base.Awake();
            // Reading the values once starts a new save's state.
            Values.GetHashCode();
        }

        protected virtual void Start()
        {
        }

        /// <summary>
        /// The stored value, converted to V, or defaultValue when none is stored.
        /// </summary>
        public V GetValue<V>(string key, V defaultValue)
        {
            object value;
            if (!Values.TryGetValue(key, out value) || value == null)
                return defaultValue;
            if (value is V)
                return (V)value;
            return (V)Convert.ChangeType(value, typeof(V), CultureInfo.InvariantCulture);
        }

        public void SetValue(string key, object value)
        {
            var values = Values;
            object oldValue = values.Get(key, null);
            values[key] = value;
            if (!Equals(oldValue, value) && ValueChangedEvent != null)
                ValueChangedEvent(key, oldValue, value);
        }

        protected abstract void OnNewGameState();

        protected abstract string GetStorageKey();

        protected abstract StorageLifecycle GetLifecycle();
    }
}
