/*
 * Wraps a DateTime behind an interface; Now returns a new wrapper holding the current local time,
 * whatever instance it is called on.
 */
using System;

namespace Evvovik.Acquisition.Common.DataStorage.Internal.Utils
{
    internal interface IDateTime
    {
        DateTime Instance { get; }

        IDateTime Now { get; }
    }

    internal class DateTimeWrapper : IDateTime
    {
        private readonly DateTime _instance;

        public DateTimeWrapper()
        {
            // new DateTime() holds zero ticks, the same as DateTime.MinValue.
            _instance = new DateTime();
        }

        public DateTimeWrapper(DateTime instance)
        {
            _instance = instance;
        }

        public DateTime Instance
        {
            get { return _instance; }
        }

        public IDateTime Now
        {
            get { return new DateTimeWrapper(DateTime.Now); }
        }
    }
}
