using System;
using Evvovik.DeviceManager.API.V1.Xray.Types.DeviceService;

namespace Evvovik.DeviceManager.API.V1.Xray.QualityChecks
{
    /// <summary>
    /// Row model for one sensor in the constancy test list, built by
    /// IQualityCheckStandard.CreateConstancyTestSensorViewModels.
    /// </summary>
    public class ConstancyTestSensorViewModel
    {
        public ConstancyTestSensorViewModel(AcceptanceQualityCheckInfo acceptanceQualityCheck)
        {
            // The check is stored as given and not validated, so it may be null. OnClick receives
            // this same instance.
            AcceptanceQualityCheck = acceptanceQualityCheck;
        }

        public AcceptanceQualityCheckInfo AcceptanceQualityCheck { get; }

        public string IconResourceKey { get; set; }

        /// <summary>
        /// Display text chosen by the creating standard, not a parsed interval.
        /// </summary>
        public string Interval { get; set; }

        public string SensorName { get; set; }

        /// <summary>
        /// A plain DateTime, so a never-executed sensor shows DateTime.MinValue unless the creator
        /// sets a value.
        /// </summary>
        public DateTime LastExecuted { get; set; }

        public Action<AcceptanceQualityCheckInfo> OnClick { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this item will highlight as overdue.
        /// </summary>
        public bool IsOverdue { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to show the overdue warning icon.
        /// </summary>
        public bool ShowOverdueWarningIcon { get; set; }
        
        /// <summary>
        /// Gets or sets a value indicating whether this item requires the Sidexis service mode.
        /// </summary>
        public bool RequiresServiceMode { get; set; }

        [Obsolete("This property is no longer used in the UI.")]
        public bool IsLongestNotExecuted { get; set; }

        [Obsolete("This property is no longer used in the UI.")]
        public bool MarkLongestNotExecuted { get; set; }

        public override string ToString()
        {
            return $"{SensorName} | {Interval} | {LastExecuted}";
        }
    }
}
