namespace Evvovik.Acquisition.Common.Utils
{
    using System;

    /// <summary>
    /// Timing Tools
    /// </summary>
    public static class TimeUtil
    {
        /// <summary>
        /// returns total milliseconds between start and now
        /// </summary>
        /// <param name="start">The start.</param>
        /// <returns>total milliseconds between start and now</returns>
        public static int GetTimeSpanTotalMilliseconds(DateTime start)
        {
            // Uses local time, so the start must also be local. A clock or daylight-saving change
            // moves the result.
            var now = DateTime.Now;
            return GetTimeSpanTotalMilliseconds(start, now);
        }

        /// <summary>
        /// <para>returns total milliseconds between two DateTimes</para>
        /// </summary>
        /// <param name="start">The start time.</param>
        /// <param name="end">The end time.</param>
        /// <returns>total milliseconds between two DateTimes</returns>
        public static int GetTimeSpanTotalMilliseconds(DateTime start, DateTime end)
        {
            var diff = end - start;
            // Fractions are dropped by the int cast, e.g. 1500.9 ms gives 1500. A negative result
            // means end is before start. Spans beyond about 24.8 days exceed int range.
            var timespan = (int)diff.TotalMilliseconds;
            return timespan;
        }
    }
}
