/*
 * Input for creating a constancy check under an existing acceptance check, which it names by Guid,
 * along with an optional interval.
 */
using System;

namespace VelnoLin.Api.DeviceService.V4.Types
{
    public class NewConstancyQualityCheckInfo
    {
        public NewConstancyQualityCheckInfo()
        {
        }

        public NewConstancyQualityCheckInfo(string description, Guid acceptanceQualityCheck, int? interval, QualityCheckStandard standard, string comment)
        {
            Description = description;
            AcceptanceQualityCheck = acceptanceQualityCheck;
            Interval = interval;
            Standard = standard;
            Comment = comment;
        }

        public string Description { get; set; }
        public Guid AcceptanceQualityCheck { get; set; }
        /// <summary>
        /// Null leaves the interval unset; QualityCheckInfo and QualityCheckSummary carry the same
        /// nullable value.
        /// </summary>
        public int? Interval { get; set; }
        public QualityCheckStandard Standard { get; set; }
        public string Comment { get; set; }
    }
}
