using System.Collections.Generic;

namespace PELNEZA
{
    public static class CollectionExtensions
    {
        /// <summary>
        /// A random item; the default when there is none.
        /// </summary>
        public static T PickRandom<T>(this IList<T> list)
        {
            return list.Count == 0 ? default(T) : list[UnityEngine.Random.Range(0, list.Count)];
        }
    }
}
