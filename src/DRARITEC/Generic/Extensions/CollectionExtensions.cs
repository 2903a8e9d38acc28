using System.Collections.Generic;
using UnityEngine;

namespace DRARITEC.Generic.Extensions
{
    public static class CollectionExtensions
    {
        /// <summary>
        /// An element picked at random; the list must not be empty.
        /// </summary>
        public static T RandomElement<T>(this IList<T> list)
        {
            return list[Random.Range(0, list.Count)];
        }

        /// <summary>
        /// Puts the elements in a random order, in place.
        /// </summary>
        public static void Shuffle<T>(this IList<T> list)
        {
            for (var i = list.Count - 1; i > 0; i--)
            {
                var j = Random.Range(0, i + 1);
                var t = list[i];
                list[i] = list[j];
                list[j] = t;
            }
        }

        /// <summary>
        /// Sets the value of the key, whether or not the key is there already.
        /// </summary>
        public static void ModifyOrAdd<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, TValue value)
        {
            dictionary[key] = value;
        }
    }
}
