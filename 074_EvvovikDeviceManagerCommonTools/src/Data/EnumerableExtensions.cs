using System;
using System.Collections.Generic;
using System.Linq;

namespace Evvovik.DeviceManager.Common.Tools.Data
{
    public static class EnumerableExtensions
    {
        /// <summary>
        /// Applies the filter only when the condition holds.
        /// </summary>
        public static IEnumerable<T> WhereIf<T>(this IEnumerable<T> source, bool condition, Func<T, bool> predicate)
        {
            return condition ? source.Where(predicate) : source;
        }
    }
}
