/*
 * Date range for the last three years: it starts at local midnight of the same day three years ago
 * and ends at 23:59:59 today. Both ends are computed once, when the instance is constructed.
 */
using System;
using System.Linq;
using Evvovik.DeviceManager.Common.Tools.Mvvm;

namespace Evvovik.DeviceManager.Internal.XrayModule.ReportListNew.DateRangeSelector
{
    class RangeLastThreeYears : BindableBase, IDateRange
    {
        public RangeLastThreeYears()
            : this(DateTime.Now.AddYears(-3), DateTime.Now)
        {
        }

		private RangeLastThreeYears(DateTime @from, DateTime to)
        {
            From = @from.Date;
            // The end is the start of the next day minus one second; a report at 10:15 today falls
            // inside, and one in the final fraction of a second after 23:59:59 falls outside.
            To = to.Date.AddDays(1).AddSeconds(-1);
        }

        public string DisplayName
        {
            get
            {
                return global::Evvovik.DeviceManager.XrayModule.Resources.Properties.Resources.DateRangeLastThreeYears;
            }
        }

        public DateTime From { get; }

        public DateTime To { get; }
    }
}
