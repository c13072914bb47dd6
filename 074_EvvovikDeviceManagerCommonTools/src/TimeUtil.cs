using System;

namespace Evvovik.DeviceManager.Common.Tools
{
    public static class TimeUtil
    {
        /// <summary>
        /// Whole milliseconds from start (local time) until now.
        /// </summary>
        public static int GetTimeSpanTotalMilliseconds(DateTime start)
        {
            return (int)(DateTime.Now - start).TotalMilliseconds;
        }
    }
}
