using System;
using System.Collections.Generic;
using IXBERO.Core;

namespace PELNEZA
{
    /// <summary>
    /// A scene's collection of assets by key. A key that has no asset gets a blank one of its name,
    /// as missing art does.
    /// </summary>
    public abstract class DictionaryAssetCollection<TDictionary, TKey, TValue, TSelf> : SingletonMonobehaviour<TSelf>
        where TDictionary : DictionaryAssetCollection<TDictionary, TKey, TValue, TSelf>.SerializableDictionary, new()
        where TValue : UnityEngine.Object
        where TSelf : DictionaryAssetCollection<TDictionary, TKey, TValue, TSelf>
    {
        [Serializable]
        public class SerializableDictionary : Dictionary<TKey, TValue>
        {
        }

        [UnityEngine.SerializeField]
        private TDictionary _assets = new TDictionary();

        public TValue GetAsset(TKey key)
        {
            TValue asset;
            if (!_assets.TryGetValue(key, out asset) || asset == null)
            {
                asset = (TValue)Activator.CreateInstance(typeof(TValue), true);
                asset.name = key.ToString();
                _assets[key] = asset;
            }

            return asset;
        }
    }
}
