/*
 * A quality check view model for acceptance tests that adds two settable dates, MaxCtDate and
 * MinCtDate, with no logic of its own.
 */
using System;
using Evvovik.DeviceManager.API.V1.Xray.Types.DeviceService;

namespace Evvovik.DeviceManager.Internal.XrayModule.ReportListNew
{
    public class AcceptanceQualityCheckViewModel : QualityCheckViewModel
    {
        public AcceptanceQualityCheckViewModel(QualityCheckSummary summary) 
            : base(summary)
        {
        }

        public DateTime MaxCtDate { get; set; }

        public DateTime MinCtDate { get; set; }
    }
}
