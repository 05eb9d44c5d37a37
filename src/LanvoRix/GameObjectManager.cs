/*
 * Pools GameObject instances by prefab name. Prefabs from the serialized list are registered into
 * per-name stores. GetOrCreate hands out a pooled instance or makes a new one, and ReturnToStore
 * deactivates an instance and files it back. Stores are keyed by the lower-cased name, so an
 * instance must keep its prefab's name for this round trip to work.
 */
using System;
using System.Collections.Generic;
using IXBERO.Core;
using UnityEngine;

namespace LanvoRix
{
    public sealed class GameObjectManager : IXBERO.Core.SingletonMonobehaviour<GameObjectManager>
    {
        [SerializeField] private List<GameObject> _additionalPrefabs;

        /// <summary>
        /// Maps each lower-cased prefab name to its store, so "Rock" and "rock" share one key.
        /// </summary>
        private Dictionary<string, GameObjectStore> stores = new Dictionary<string, GameObjectStore>();

        /// <summary>
        /// Becomes true on the first CollectPrefabs call and is never reset, so later calls return
        /// at once.
        /// </summary>
        private bool prefabsCollected = false;

        protected override void Awake()
        {
            base.Awake();
            // Skips prefab collection when _isValidNewInstance is false after base.Awake.
            if (!_isValidNewInstance) return;

            CollectPrefabs();
        }

        public void Register(GameObject prefab)
        {
            // A second prefab with the same lower-cased name is logged and ignored, so the first
            // one registered keeps the key.
            if (stores.ContainsKey(prefab.name.ToLower()))
            {
                Debug.LogError(String.Format("Prefab with name {0} registered more than once.", prefab.name));
                return;
            }

            stores.Add(prefab.name.ToLower(), new GameObjectStore(prefab));
        }

        public void ReturnToStore(GameObject obj)
        {
            CollectPrefabs();

            // The lookup uses the instance's current name, so an object renamed after GetOrCreate
            // is not found and is destroyed.
            if (!stores.ContainsKey(obj.name.ToLower()))
            {
                Debug.LogError(String.Format("Object {0} disabled which is not registered, object will be destroyed instead.", obj.name));
                GameObject.Destroy(obj);
                return;
            }

            obj.SetActive(false);
            // Appended to the end of the list, which is where GetOrCreate takes from next.
            stores[obj.name.ToLower()].objects.Add(obj);
        }

        public GameObject GetOrCreate(string name)
        {
            CollectPrefabs();

            name = name.ToLower();

            if (!stores.ContainsKey(name))
            {
                Debug.LogError(String.Format("Prefab with name {0} NOT registered.", name));
                return null;
            }

            GameObjectStore store = stores[name];

            // Reuses the most recently returned instance first, last in, first out, and
            // reactivates it before handing it out.
            if (store.objects.Count > 0)
            {
                GameObject return_value = store.objects[store.objects.Count - 1];
                store.objects.RemoveAt(store.objects.Count - 1);

                return_value.SetActive(true);
                return return_value;
            }

            GameObject created = GameObject.Instantiate(store.prefab);
            // Instantiate appends "(Clone)" to the name, and restoring the prefab name lets
            // ReturnToStore find the store later.
            created.name = store.prefab.name;
            return created;
        }

        public bool HavePrefabWithName(string name)
        {
            CollectPrefabs();

            return stores.ContainsKey(name.ToLower());
        }

        public GameObject GetPrefabWithName(string name)
        {
            CollectPrefabs();

            name = name.ToLower();

            if (stores.ContainsKey(name))
                return stores[name].prefab;

            return null;
        }
        
        public bool AddAdditionalPrefab(GameObject newPrefab)
        {
            if (!_additionalPrefabs.Contains(newPrefab))
            {
                _additionalPrefabs.Add(newPrefab);
                if (prefabsCollected) Register(newPrefab);
                return true;
            }

            return false;
        }

        public bool RemoveEmptyPrefabs()
        {
            bool removedAny = false;
            // Walks backwards so RemoveAt does not shift entries that have not been checked yet.
            for (int i = _additionalPrefabs.Count -1; i >= 0; i-- )
            {
                if (_additionalPrefabs[i] == null)
                {
                    _additionalPrefabs.RemoveAt(i);
                    removedAny = true;
                }
            }

            return removedAny;
        }

        public List<GameObject> AdditionalPrefabs { get { return _additionalPrefabs; } }

        /// <summary>
        /// Runs lazily so calls made before Awake still see the prefabs. It runs only once;
        /// AddAdditionalPrefab registers the prefabs added afterwards.
        /// </summary>
        private void CollectPrefabs()
        {
            if(prefabsCollected)
                return;

            if (_additionalPrefabs != null)
            {
                int count = _additionalPrefabs.Count;
                for (int i = 0; i < count; i++)
                {
                    Register(_additionalPrefabs[i]);
                }
            }
                
            prefabsCollected = true;
        }
    }
}
