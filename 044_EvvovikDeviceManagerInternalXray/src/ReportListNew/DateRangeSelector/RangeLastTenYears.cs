/*
 * Date range for the last ten years: From is local midnight of the same day ten years ago, and To
 * is the last whole second of today. Both ends are fixed when the instance is created.
 */
using System;
using System.Linq;
using Evvovik.DeviceManager.Common.Tools.Mvvm;

namespace Evvovik.DeviceManager.Internal.XrayModule.ReportListNew.DateRangeSelector
{
    class RangeLastTenYears : BindableBase, IDateRange
    {
        public RangeLastTenYears()
            : this(DateTime.Now.AddYears(-10), DateTime.Now)
        {
        }

		private RangeLastTenYears(DateTime @from, DateTime to)
        {
            From = @from.Date;
            // Date.AddDays(1).AddSeconds(-1) gives 23:59:59 of the end day, so a report at 18:00
            // today falls inside, while a time in the final fraction of a second after 23:59:59
            // falls outside.
            To = to.Date.AddDays(1).AddSeconds(-1);
        }

        public string DisplayName
        {
            get
            {
                return global::Evvovik.DeviceManager.XrayModule.Resources.Properties.Resources.DateRangeLastTenYears;
            }
        }

        public DateTime From { get; }

        public DateTime To { get; }
    }
}
