using System;
using System.Collections.Generic;

namespace Evvovik.DeviceManager.API.Internal.Xray
{
    /// <summary>
    /// Represents a quality check that failed
    /// </summary>
    public class FailedQualityCheckData : QualityCheckData
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FailedQualityCheckData"/> class.
        /// </summary>
        /// <param name="qualityCheckExportModel">QualityCheckExportModel</param>

        public FailedQualityCheckData(QualityCheckExportModel qualityCheckExportModel) : base(qualityCheckExportModel.DeviceName, qualityCheckExportModel.Name, null, null, null,
            new List<QualityCheckMedia>(), qualityCheckExportModel.IsAcceptanceTest, DateTime.MinValue)
        {
            // Name comes from the export model's check name, while the other constructor takes it
            // from the report title.
            Name = qualityCheckExportModel.Name;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FailedQualityCheckData"/> class.
        /// </summary>
        /// <param name="qualityCheckData">QualityCheckData</param>
        public FailedQualityCheckData(QualityCheckData qualityCheckData) : base(qualityCheckData.DeviceName,
            qualityCheckData.QualityCheckName, qualityCheckData.Report, qualityCheckData.QualityCheckMedia, qualityCheckData.ComparisonMedia, qualityCheckData.AdditionalMedia,
            qualityCheckData.IsAcceptanceTest, DateTime.MinValue)
        {
            // Null when the source data has no report, so a failure without a report has no file
            // name.
            Name = qualityCheckData.Report?.Title;
        }

        /// <summary>
        /// Gets the name of the file.
        /// </summary>
        public string Name { get; }
    }
}
