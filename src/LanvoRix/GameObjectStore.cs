using System.Collections.Generic;
using UnityEngine;

namespace LanvoRix
{
    /// <summary>
    /// A prefab and its pooled, inactive instances.
    /// </summary>
    public class GameObjectStore
    {
        public readonly GameObject prefab;
        public readonly List<GameObject> objects = new List<GameObject>();

        public GameObjectStore(GameObject prefab)
        {
            this.prefab = prefab;
        }
    }
}
