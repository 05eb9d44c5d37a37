// Stand-in of the SparkLinq library (not the library): the few allocation-free queries the game
// calls on lists and arrays. First with a predicate gives the default when nothing matches.
using System;
using System.Collections.Generic;

namespace SparkLinq
{
    public static class SparkLinqExtensions
    {
        public static bool Any<T>(this IList<T> list, Func<T, bool> predicate)
        {
            for (int i = 0; i < list.Count; i++)
                if (predicate(list[i]))
                    return true;
            return false;
        }

        public static T First<T>(this IList<T> list, Func<T, bool> predicate)
        {
            for (int i = 0; i < list.Count; i++)
                if (predicate(list[i]))
                    return list[i];
            return default(T);
        }

        public static void ForEach<T>(this IList<T> list, Action<T> action)
        {
            for (int i = 0; i < list.Count; i++)
                action(list[i]);
        }

        public static T Last<T>(this IList<T> list)
        {
            return list.Count > 0 ? list[list.Count - 1] : default(T);
        }
    }
}
