using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Evvovik.DeviceManager.API.Internal.Xray;
using Evvovik.DeviceManager.API.V1.Xray.QualityChecks;
using Evvovik.DeviceManager.API.V1.Xray.Types.DeviceService;
using Evvovik.DeviceManager.API.V1.Xray.Types.Media;
using Evvovik.DeviceManager.Internal.XrayServicesModule.ExportServices.Reports;
using MediaInfo = Evvovik.DeviceManager.API.V1.Xray.Types.DeviceService.MediaInfo;

namespace Evvovik.DeviceManager.Internal.XrayServicesModule.ExportServices
{
    /// <summary>
    /// Reads a quality check from the report service: its report PDF, its exposures as PNG in the order they
    /// were taken (the first is the check's exposure, the rest are additional ones) and, for a constancy test,
    /// the first exposure of its acceptance test as the reference to compare with.
    /// </summary>
    public class QualityCheckDataLoader : IQualityCheckDataLoader
    {
        private readonly IQualityCheckReportService _qualityCheckReportService;

        public QualityCheckDataLoader(IQualityCheckReportService qualityCheckReportService)
        {
            _qualityCheckReportService = qualityCheckReportService;
        }

        public async Task<QualityCheckData> Load(QualityCheckExportModel qualityCheckExportModel)
        {
            var reportBytes = await _qualityCheckReportService.GetQualityCheckReportBytesAsync(qualityCheckExportModel.Guid);
            // Null or empty bytes mean no report, rather than an empty PDF.
            var report = reportBytes == null || reportBytes.Length == 0 ? null : new PdfDocumentWrapper(new MemoryStream(reportBytes));

            var media = await LoadMediaAsync(qualityCheckExportModel.Guid, qualityCheckExportModel.HardwareSetType);
            QualityCheckMedia comparisonMedia = null;
            // Only a constancy test loads its acceptance test, and it keeps just that test's
            // earliest exposure, or null if it has none.
            if (!qualityCheckExportModel.IsAcceptanceTest)
            {
                comparisonMedia = (await LoadMediaAsync(qualityCheckExportModel.AcceptanceTestGuid, qualityCheckExportModel.HardwareSetType)).FirstOrDefault();
            }

            // The earliest exposure is the check's own and the rest are additional. With no
            // exposures, this passes null and an empty list.
            return new QualityCheckData(qualityCheckExportModel.DeviceName, qualityCheckExportModel.Name, report, media.FirstOrDefault(), comparisonMedia,
                media.Skip(1).ToList(), qualityCheckExportModel.IsAcceptanceTest, qualityCheckExportModel.ExecutionDate);
        }

        private async Task<List<QualityCheckMedia>> LoadMediaAsync(Guid qualityCheckId, HardwareSetType? hardwareSetType)
        {
            var result = new List<QualityCheckMedia>();
            // A null answer is treated as no exposures.
            var mediaInfos = await _qualityCheckReportService.GetQualityCheckMediaInfoAsync(qualityCheckId) ?? Enumerable.Empty<MediaInfo>();
            // Oldest first, so index 0 is the first exposure taken. The images and acquisition
            // infos are fetched one after another.
            foreach (var mediaInfo in mediaInfos.OrderBy(info => info.CreationTimeStamp))
            {
                var bytes = await _qualityCheckReportService.GetQualityCheckImageBytesAsync(mediaInfo.MediaGuid, MediaFormat.png);
                var acquisitionInfo = await _qualityCheckReportService.GetQualityCheckAcquisitionInfoAsync(mediaInfo.MediaGuid);
                result.Add(new QualityCheckMedia(bytes, acquisitionInfo, mediaInfo.Name, hardwareSetType, mediaInfo.CreationTimeStamp));
            }

            return result;
        }
    }
}
