/*
 * Date range covering one whole day, from 00:00:00 to 23:59:59, defaulting to yesterday.
 */
using System;
using Evvovik.DeviceManager.Common.Tools.Mvvm;

namespace Evvovik.DeviceManager.Internal.XrayModule.ReportListNew.DateRangeSelector
{
    class RangeYesterday : BindableBase, IDateRange
    {
        public RangeYesterday()
            : this(DateTime.Now.AddDays(-1))
        {
        }

		/// <summary>
		/// This constructor is public and accepts any date, and only the date part is used. For
		/// example, a value at 09:30 yields 00:00:00 to 23:59:59 of that same day.
		/// </summary>
		public  RangeYesterday(DateTime dateTime)
        {
            From = dateTime.Date;
            To = dateTime.Date.AddDays(1).AddSeconds(-1);
        }

        public DateTime From { get; }

        public DateTime To { get; }

        public string DisplayName
        {
            get
            {
                return global::Evvovik.DeviceManager.XrayModule.Resources.Properties.Resources.DateRangeYesterday;
            }
        }
    }
}
