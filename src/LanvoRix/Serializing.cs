using System.Collections.Generic;
using IXBERO.Storage;
using UnityEngine;

namespace LanvoRix
{
    /// <summary>
    /// Keeps the components of its object in the game storage under its key: they add their values
    /// in OnSerialize(values) and read them back in OnDeserialize(values), then hear OnDeserialized.
    /// With a key set in the scene, the object loads itself at Start.
    /// </summary>
    public class Serializing : MonoBehaviour
    {
        public string key;

        private bool _deserialized;

        private void Start()
        {
            if (!_deserialized && !string.IsNullOrEmpty(key))
                Deserialize(true);
        }

        public void Serialize()
        {
            // What the object has saved is what it holds, so it is not loaded again.
            _deserialized = true;
            var values = new Dictionary<string, object>();
            SendMessage("OnSerialize", values, SendMessageOptions.DontRequireReceiver);
            Storage.Get(StorageLifecycle.Game).Root[key] = values;
        }

        /// <summary>
        /// Reads the saved values, if any; sends OnDeserialized when finished is true.
        /// </summary>
        public void Deserialize(bool finished)
        {
            _deserialized = true;
            object values;
            if (Storage.Get(StorageLifecycle.Game).Root.TryGetValue(key, out values) && values is Dictionary<string, object>)
                SendMessage("OnDeserialize", values, SendMessageOptions.DontRequireReceiver);
            if (finished)
                SendMessage("OnDeserialized", SendMessageOptions.DontRequireReceiver);
        }
    }
}
