using System;
using System.Collections.Generic;

namespace VelnoLin.Fundamentals.UI.Controls.Extensions
{
    /// <summary>
    /// Extension helpers that run an action once per element.
    /// </summary>
    public static class IEnumerableExtensions
    {
        /// <summary>
        /// Counterpart of <see cref="List{T}.ForEach"/> for any enumerable.
        /// </summary>
        public static void ForEach<T>(this IEnumerable<T> enumerable, Action<T> action)
        {
            foreach (T element in enumerable)
            {
                action(element);
            }
        }

        /// <summary>
        /// Counterpart of <see cref="List{T}.ForEach"/> for any enumerable.
        /// </summary>
        /// <remarks>Additionally provides an iteration count.</remarks>
        public static void ForEach<T>(this IEnumerable<T> enumerable, Action<T, int> action)
        {
            int i = 0;

            foreach (T element in enumerable)
            {
                // The index starts at 0 and counts elements in enumeration order, so the first
                // element receives 0.
                action(element, i++);
            }
        }
    }
}
