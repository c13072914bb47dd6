/*
 * Constancy test node, which can hang under an acceptance test node. The constructor builds a
 * localized interval label from the summary's Interval and composes ReportFileName from the
 * execution timestamp, a culture-dependent type code, that label, and the device and sensor names.
 * ParentAcceptanceTestId prefers the linked parent node's Guid and otherwise uses a stored id.
 */
using System;
using Evvovik.DeviceManager.Common.Tools.Data;
using Evvovik.DeviceManager.API.Internal;
using Evvovik.DeviceManager.API.V1.Xray;
using Evvovik.DeviceManager.API.V1.Xray.Types.DeviceService;
using Evvovik.DeviceManager.XrayModule.Resources.Properties;

namespace Evvovik.DeviceManager.Internal.XrayModule.ReportList.ViewItems
{
    public class ConstancyTestViewItem : BaseTestViewItem
    {
        /// <summary>
        /// The chained constructor runs first, so ReportFileName is already built before the parent
        /// link is assigned.
        /// </summary>
        public ConstancyTestViewItem(QualityCheckSummary summary, ReportViewType viewType, AcceptanceTestViewItem parentAcceptanceTestViewItem) : 
            this(summary, viewType)
        {
            ParentAcceptanceTestViewItem = parentAcceptanceTestViewItem;
        }

        public ConstancyTestViewItem(QualityCheckSummary summary, ReportViewType viewType) 
            : base(viewType, summary)
        {
            // Unlike the base constructor, this dereferences summary, so a null summary throws
            // here.
            IntervalDisplayValue = GetIntervalDisplayValue(summary.Interval);
            // "KP" is used only when the UI culture Name is exactly "de"; a culture such as
            // "de-DE" has a different Name and gets "CT". The result has the form
            // timestamp_CT_label_device_sensor, with the timestamp written as yyyyMMddTHHmmss.
            string typeCode = DeviceManagerLocalization.GetCurrentUICulture().Name == "de" ? "KP" : "CT";
            ReportFileName = $"{ExecutionDate:yyyyMMddTHHmmss}_{typeCode}_{IntervalDisplayValue}_{DeviceName}_{SensorName}";
        }

        /// <summary>
        /// Gets or sets ParentAcceptanceTestViewItem
        /// This is used for dynamically building a tree as we add test view items into
        /// </summary>
        public AcceptanceTestViewItem ParentAcceptanceTestViewItem { get; set; }
        
        private Guid _parentAcceptanceTestId;
        public Guid ParentAcceptanceTestId
        {
            //Primary: Return this Acceptance Test Id from directly linked Acceptance Test ViewItem
            get
            {
                // A linked parent always wins, so a value set through the setter is only visible
                // while no parent node is attached.
                if (ParentAcceptanceTestViewItem != null)
                {
                    return ParentAcceptanceTestViewItem.Guid;
                }
                return _parentAcceptanceTestId;
            }
            //Secondary: Set this Acceptance Test Id from its own source model 
            set => _parentAcceptanceTestId = value;
        }

        public string IntervalDisplayValue { get; set; }

        public override string ToString()
        {
            return string.Format("Constancy Test | Sort: {0} | Selected: {1} | OnExport: {2} | {3} | {4}", 
                SortOrder, ToNumber(IsSelected), ToNumber(IsOnExportList), ExecutionDateDisplayShort, Guid);
        }
        private string ToNumber(bool b)
        {
            if (b == false)
            {
                return "0";
            }
            return "1";
        }

        /// <summary>
        /// Only Monthly and Annually map to resource strings. Null, unparseable input and every
        /// other enum value, None included, fall through to "-".
        /// </summary>
        public static string GetIntervalDisplayValue(int? interval)
        {
            switch (ConvertToInterval(interval))
            {
                case ConstancyTestInterval.Monthly: return Resources.ConstancyTestIntervalMonthly;
                case ConstancyTestInterval.Annually: return Resources.ConstancyTestIntervalAnnually;
            }
            return "-";
        }

        #region private methods
        private static ConstancyTestInterval ConvertToInterval(int? interval)
        {
            // Enum.TryParse accepts any integer string, even one not defined in
            // ConstancyTestInterval, so an undefined number passes through here and then displays
            // as "-".
            if (interval != null && Enum.TryParse(interval.ToString(), out ConstancyTestInterval result))
            {
                return result;
            }
            return ConstancyTestInterval.None;
        }
        #endregion
    }
}
