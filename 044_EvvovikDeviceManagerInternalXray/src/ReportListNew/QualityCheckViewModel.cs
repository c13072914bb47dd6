/*
 * Wraps one QualityCheckSummary as a bindable report row whose data fields read straight through
 * to the summary, while SortOrder and IsEnabled are set from outside.
 */
using Evvovik.DeviceManager.API.V1.Xray.Types.DeviceService;
using Evvovik.DeviceManager.Common.Tools.Mvvm;
using System;

namespace Evvovik.DeviceManager.Internal.XrayModule.ReportListNew
{
    public class QualityCheckViewModel : BindableBase, IQualityCheckViewModel
    {
        private readonly QualityCheckSummary _summary;
        private bool _isEnabled;

        public QualityCheckViewModel(QualityCheckSummary summary)
        {
            _summary = summary;
            // Rows start enabled.
            _isEnabled = true;
        }

        /// <summary>
        /// Plain property with no change notification; the loader assigns it on every rebuild.
        /// </summary>
        public int SortOrder { get; set; }

        public string DeviceLocation => _summary.DeviceLocation;
        public string DeviceName => _summary.DeviceName;

        public string HardwareSetName => _summary.HardwareSetName;

        public DateTime CreationDate
        {
            get { return _summary.CreationDate; }
        }

        public string Comment => _summary.Comment;

        public int? Interval => _summary.Interval;

        public bool IsEnabled
        {
            get => _isEnabled;
            // IsEnabled is the only property here that raises change notification, through
            // SetProperty.
            set => SetProperty(ref _isEnabled, value);
        }

        public string QualityCheckStandard => this._summary?.Standard?.Name;

        /// <summary>
        /// A summary with no AcceptanceTestGuid is itself an acceptance test.
        /// </summary>
        public bool IsAcceptanceTest => _summary.AcceptanceTestGuid == null;

        public QualityCheckSummary QualityCheckSummary => _summary;
    }
}
