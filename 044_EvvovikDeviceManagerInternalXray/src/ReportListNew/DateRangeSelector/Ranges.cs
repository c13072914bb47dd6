/*
 * Defines date-range options that each pin From to midnight of the start day and To to 23:59:59 of
 * the end day, so the end day is fully included. RangeLast30Days and RangeLastSixMonths compute
 * their bounds from DateTime.Now once, when constructed, while RangeCustom takes any two dates.
 */
using System;
using Evvovik.DeviceManager.Common.Tools.Mvvm;

namespace Evvovik.DeviceManager.Internal.XrayModule.ReportListNew.DateRangeSelector
{
    public partial class RangeCustom : BindableBase, IDateRange
    {
        /// <summary>
        /// The time parts of both arguments are dropped, and nothing checks that from lies before
        /// to.
        /// </summary>
        public RangeCustom(DateTime from, DateTime to)
        {
            From = from.Date;
            To = to.Date.AddDays(1).AddSeconds(-1); // To is not available, so add 1 day and subtract 1 second to be able to pick days before
        }

        public string DisplayName => Evvovik.DeviceManager.XrayModule.Resources.Properties.Resources.DateRangeCustom;
        public DateTime From { get; }
        public DateTime To { get; }
    }

    internal class RangeLast30Days : BindableBase, IDateRange
    {
        /// <summary>
        /// Example: built at 14:30, From becomes midnight thirty days earlier and To becomes
        /// 23:59:59 of the same day; the bounds stay fixed if the object outlives midnight.
        /// </summary>
        public RangeLast30Days() : this(DateTime.Now.AddDays(-30), DateTime.Now)
        {
        }

        private RangeLast30Days(DateTime from, DateTime to)
        {
            From = from.Date;
            To = to.Date.AddDays(1).AddSeconds(-1);
        }

        public string DisplayName => Evvovik.DeviceManager.XrayModule.Resources.Properties.Resources.DateRangeLast30Days;
        public DateTime From { get; }
        public DateTime To { get; }
    }

    internal class RangeLastSixMonths : BindableBase, IDateRange
    {
        public RangeLastSixMonths() : this(DateTime.Now.AddMonths(-6), DateTime.Now)
        {
        }

        private RangeLastSixMonths(DateTime from, DateTime to)
        {
            From = from.Date;
            To = to.Date.AddDays(1).AddSeconds(-1);
        }

        public string DisplayName => Evvovik.DeviceManager.XrayModule.Resources.Properties.Resources.DateRangeLastSixMonths;
        public DateTime From { get; }
        public DateTime To { get; }
    }
}
