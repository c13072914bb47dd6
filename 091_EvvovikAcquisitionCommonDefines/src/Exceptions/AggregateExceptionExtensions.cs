/*
 * Reports whether any direct inner exception of an AggregateException is of type T or derives from
 * it. Nested aggregates are not searched.
 */
using System;

namespace Evvovik.Acquisition.Common.Defines.Exceptions
{
    public static class AggregateExceptionExtensions
    {
        public static bool HasInnerException<T>(this AggregateException aggregateException) where T : Exception
        {
            var hasException = false;

            // An empty collection leaves the result false. The loop stops at the first match.
            if ((aggregateException.InnerExceptions != null) && (aggregateException.InnerExceptions.Count > 0))
            {
                foreach (var innerEx in aggregateException.InnerExceptions)
                {
                    if (innerEx is T)
                    {
                        hasException = true;
                        break;
                    }
                }
            }
            return hasException;
        }
    }
}
