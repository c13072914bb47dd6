/*
 * Date range for the current day, from local midnight today to 23:59:59 today.
 */
using System;
using System.Linq;
using Evvovik.DeviceManager.Common.Tools.Mvvm;

namespace Evvovik.DeviceManager.Internal.XrayModule.ReportListNew.DateRangeSelector
{
    public class RangeToday : BindableBase, IDateRange
    {
        public RangeToday()
            : this(DateTime.Now, DateTime.Now)
        {
        }

		private RangeToday(DateTime @from, DateTime to)
        {
            // Both ends come from DateTime.Now at construction, so an instance kept past midnight
            // still describes the day it was made.
            From = @from.Date;
            To = to.Date.AddDays(1).AddSeconds(-1);
        }

        public DateTime From { get; }

        public DateTime To { get; }

        public string DisplayName
        {
            get
            {
                return global::Evvovik.DeviceManager.XrayModule.Resources.Properties.Resources.DateRangeToday;
            }
        }
    }
}
