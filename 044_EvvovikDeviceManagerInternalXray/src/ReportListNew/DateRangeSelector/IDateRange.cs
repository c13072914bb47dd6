using System;
using System.ComponentModel;

namespace Evvovik.DeviceManager.Internal.XrayModule.ReportListNew.DateRangeSelector
{
    /// <summary>
    /// Interface for selectable date ranges
    /// </summary>
    public interface IDateRange : INotifyPropertyChanged
    {
        /// <summary>
        /// Start of date range
        /// </summary>
        DateTime From { get; }

        /// <summary>
        /// End of date range
        /// </summary>
        DateTime To { get; }

        /// <summary>
        /// User friendly display name
        /// </summary>
        string DisplayName { get; }
    }
}
