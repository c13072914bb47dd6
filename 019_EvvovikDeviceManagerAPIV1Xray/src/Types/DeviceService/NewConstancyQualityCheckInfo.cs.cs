/*
 * Input for creating a constancy quality check under an existing acceptance check, which is given
 * by its Guid, with an optional interval.
 */
using System;

namespace Evvovik.DeviceManager.API.V1.Xray.Types.DeviceService
{
    public class NewConstancyQualityCheckInfo
    {
        public NewConstancyQualityCheckInfo()
        {
        }

        public NewConstancyQualityCheckInfo(string description, Guid acceptanceQualityCheck, int? interval,
            QualityCheckStandard standard, string comment)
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
        /// Null means no interval was given.
        /// </summary>
        public int? Interval { get; set; }

        public QualityCheckStandard Standard { get; set; }

        public string Comment { get; set; }

        /// <summary>
        /// Standard is printed through its own ToString, and a null Standard or Interval prints as
        /// empty text.
        /// </summary>
        public override string ToString()
        {
            return
                $"[Description: {Description}; Interval: {Interval}; Comment: {Comment}; AcceptanceQualityCheck: {AcceptanceQualityCheck}; Standard: {Standard};]";
        }
    }
}
