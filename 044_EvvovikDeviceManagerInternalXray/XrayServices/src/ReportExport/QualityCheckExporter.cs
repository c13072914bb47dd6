using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Evvovik.DeviceManager.API.Internal.Xray;
using Evvovik.DeviceManager.API.V1.Common.Logging;
using Evvovik.DeviceManager.Internal.XrayServicesModule.ExportServices;
using Evvovik.DeviceManager.Internal.XrayServicesModule.ExportServices.SiteInfo;

namespace Evvovik.DeviceManager.Internal.XrayServicesModule.ReportExport
{
    /// <summary>
    /// Writes one PDF per quality check (report and exposures) into the TargetPath folder. A check that cannot
    /// be loaded or written is listed in FailedExports and the export goes on with the next one.
    /// </summary>
    public class QualityCheckExporter : IQualityCheckExporter
    {
        private readonly IQualityCheckDataLoader _qualityCheckDataLoader;
        private readonly IQualityCheckPdfCreator _qualityCheckPdfCreator;
        private readonly ISiteInformationCache _siteInformationCache;
        private readonly ILogger _log;

        public QualityCheckExporter(IQualityCheckDataLoader qualityCheckDataLoader, IQualityCheckPdfCreator qualityCheckPdfCreator,
            ISiteInformationCache siteInformationCache, ILoggerFactory loggerFactory)
        {
            _qualityCheckDataLoader = qualityCheckDataLoader;
            _qualityCheckPdfCreator = qualityCheckPdfCreator;
            _siteInformationCache = siteInformationCache;
            _log = loggerFactory.GetLogger(GetType());
        }

        public string TargetPath { get; set; }

        public async Task Export(IEnumerable<QualityCheckExportModel> exportModels, IProgress<ExportProgress> progressCallback,
            CancellationToken cancellationToken)
        {
            // The sequence is read once here, so the count used for progress cannot change while
            // the export runs.
            var models = exportModels.ToList();
            var failedExports = new List<string>();
            // Site information is fetched once for all checks and outside the try, so a failure
            // here ends the export before any file is written.
            var siteInformation = await _siteInformationCache.GetAsync().ConfigureAwait(false);

            // Progress is reported after every check, failed or not, in integer maths: after 1 of
            // 3 it is 33, and after 3 of 3 it is 100.
            for (var i = 0; i < models.Count; i++)
            {
                // Cancelling throws before the next check starts, so a PDF already being written
                // is finished and no further progress is reported.
                cancellationToken.ThrowIfCancellationRequested();
                // The name is built before the try so the catch can list it as failed.
                var fileName = GetFileName(models[i]);
                try
                {
                    var data = await _qualityCheckDataLoader.Load(models[i]).ConfigureAwait(false);
                    using (var pdf = _qualityCheckPdfCreator.CreatePdf(data, siteInformation))
                    {
                        // A null TargetPath makes Path.Combine throw, and every check is then
                        // listed as failed.
                        pdf.SaveToFile(Path.Combine(TargetPath, fileName));
                    }
                }
                catch (Exception ex)
                {
                    _log.Error($"Exporting quality check {models[i].Guid} failed", ex);
                    failedExports.Add(fileName);
                }

                // Each report carries its own copy of the failures, as the receiver replaces its list.
                progressCallback?.Report(new ExportProgress(models.Count)
                {
                    FinishedItemsCount = i + 1,
                    Progress = (i + 1) * 100 / models.Count,
                    FailedExports = failedExports.ToArray()
                });
            }
        }

        private static string GetFileName(QualityCheckExportModel model)
        {
            // Two checks with the same device, name and execution second get the same file name.
            var name = $"{model.DeviceName}_{model.Name}_{model.ExecutionDate:yyyy-MM-dd_HH-mm-ss}.pdf";
            // Characters not allowed in file names become '_', so "A/B" turns into "A_B".
            return string.Concat(name.Select(c => Path.GetInvalidFileNameChars().Contains(c) ? '_' : c));
        }
    }
}
