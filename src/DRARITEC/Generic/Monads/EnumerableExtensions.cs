using System;
using System.Collections.Generic;

namespace DRARITEC.Generic.Monads
{
    public static class EnumerableExtensions
    {
        /// <summary>
        /// Calls the action on each element, in order.
        /// </summary>
        public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach (var item in source)
            {
                action(item);
            }
        }
    }
}
