/*
 * Input for creating an acceptance quality check. It names the hardware set by Guid rather than by
 * object and has no interval.
 */
using System;

namespace Evvovik.DeviceManager.API.V1.Xray.Types.DeviceService
{
    public class NewAcceptanceQualityCheckInfo
    {
        public NewAcceptanceQualityCheckInfo()
        {
        }

        public NewAcceptanceQualityCheckInfo(string description, Guid hardwareSet,
            QualityCheckStandard standard, string comment)
        {
            Description = description;
            HardwareSet = hardwareSet;
            Standard = standard;
            Comment = comment;
        }

        public string Description { get; set; }

        /// <summary>
        /// The Guid of the target hardware set, not a HardwareSetInfo.
        /// </summary>
        public Guid HardwareSet { get; set; }

        public QualityCheckStandard Standard { get; set; }

        public string Comment { get; set; }
    }
}
