/*
 * Input for creating an acceptance check; it names the hardware set by Guid.
 */
using System;

namespace VelnoLin.Api.DeviceService.V4.Types
{
    public class NewAcceptanceQualityCheckInfo
    {
        public NewAcceptanceQualityCheckInfo()
        {
        }

        public NewAcceptanceQualityCheckInfo(string description, Guid hardwareSet, QualityCheckStandard standard, string comment)
        {
            Description = description;
            HardwareSet = hardwareSet;
            Standard = standard;
            Comment = comment;
        }

        public string Description { get; set; }
        /// <summary>
        /// After the empty constructor this is Guid.Empty until assigned, so callers set it before
        /// sending.
        /// </summary>
        public Guid HardwareSet { get; set; }
        public QualityCheckStandard Standard { get; set; }
        public string Comment { get; set; }
    }
}
