/*
 * Date range for the last year, from local midnight twelve months back to 23:59:59 today. Both
 * ends come from DateTime.Now when the instance is constructed.
 */
using System;
using System.Linq;
using Evvovik.DeviceManager.Common.Tools.Mvvm;

namespace Evvovik.DeviceManager.Internal.XrayModule.ReportListNew.DateRangeSelector
{
    class RangeLastYear : BindableBase, IDateRange
    {
        public RangeLastYear()
            : this(DateTime.Now.AddMonths(-12), DateTime.Now)
        {
        }

		private RangeLastYear(DateTime @from, DateTime to)
        {
            // Both ends drop their time part first, so a range created at 14:30 still starts at
            // 00:00:00 and ends at 23:59:59, regardless of the creation time.
            From = @from.Date;
            To = to.Date.AddDays(1).AddSeconds(-1);
        }

        public string DisplayName
        {
            get
            {
                return global::Evvovik.DeviceManager.XrayModule.Resources.Properties.Resources.DateRangeLastYear;
            }
        }
        public DateTime From { get; }

        public DateTime To { get; }
    }
}
