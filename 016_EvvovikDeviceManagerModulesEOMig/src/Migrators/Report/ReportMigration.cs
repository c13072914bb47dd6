/*
 * Migrates one stored quality-check report into a PDF and stores it. GetReportData deserializes
 * the XML blob in QualityCheckInfo.Report into a ReportDataResult, and GetPdf dispatches on that
 * object's runtime type to the matching IReportCreator.CreatePdf overload. Start then writes the
 * returned PDF into a pooled memory stream and passes that stream, together with the quality-check
 * GUID, to IQualityCheckReportService. Start is the sole public entry and turns every failure into
 * a logged error and a false result instead of throwing.
 */
using System;
using System.Threading.Tasks;
using Evvovik.Acquisition.Common.Defines;
using Evvovik.Acquisition.Common.Defines.Order.OrderInfos;
using Evvovik.DeviceManager.API.V1.Common.Logging;
using Evvovik.DeviceManager.API.V1.Xray.QualityChecks;
using Evvovik.DeviceManager.Modules.EO.MigrationModule.Extensions;
using Evvovik.DeviceManager.Modules.EO.MigrationModule.Logging;
using Evvovik.DeviceManager.Modules.EO.MigrationModule.Migrators.Report.Exceptions;
using Microsoft.IO;

namespace Evvovik.DeviceManager.Modules.EO.MigrationModule.Migrators.Report
{
    internal class ReportMigration : IReportMigration
    {
        /// <summary>
        /// One stream pool per instance, reused by every Start call; each stream taken from it is
        /// disposed by the using block in Start, which hands it back to the pool.
        /// </summary>
        private readonly RecyclableMemoryStreamManager _memoryStreamManager = new RecyclableMemoryStreamManager();

        private readonly IQualityCheckReportService _qualityCheckReportService;
        private readonly ILogger<ReportMigration> _logger;
        private readonly IReportCreator _reportCreator;

        public ReportMigration(IQualityCheckReportService qualityCheckReportService,
            ILogger<ReportMigration> logger,
            IReportCreator reportCreator)
        {
            _qualityCheckReportService = qualityCheckReportService;
            _logger = logger;
            _reportCreator = reportCreator;
        }

        /// <summary>
        /// Returns true only after deserialization, PDF creation, writing to the stream and storage
        /// all succeed; a null qualityCheckInfo returns false at once, before the stopwatch starts
        /// or the start message is logged.
        /// </summary>
        public async Task<bool> Start(Guid qualityCheckGuid, QualityCheckInfo qualityCheckInfo, IMigrationLogger logger)
        {
            if (qualityCheckInfo == null)
            {
                logger.Error("Failed to migrate report because QualityCheckInfo was null");
                return false;
            }

            var sw = System.Diagnostics.Stopwatch.StartNew();
            try
            {
                logger.Info("Start migrating report {guid}", qualityCheckGuid);
                // Throws ReportMigrationException when the blob is missing or unreadable; the
                // outer catch turns that into false.
                var reportData = GetReportData(qualityCheckInfo, logger);
                // Both usings dispose the PDF and the pooled stream on every exit, including the
                // return false inside the inner catch.
                using (var pdfDocument = await GetPdf(reportData, logger).ConfigureAwait(false))
                using (var pdfStream = _memoryStreamManager.GetStream())
                {
                    pdfDocument.ToStream(pdfStream);
                    // Uses the injected module logger, not the per-migration logger, so the length
                    // appears only in the module's debug log.
                    _logger.Debug("Generated report has a length of {length}", pdfStream.Length);

                    // The inner catch lets a storage failure be logged with the quality-check
                    // GUID; it returns false itself, so the outer catch never sees that failure.
                    try
                    {
                        await _qualityCheckReportService.StoreQualityCheckReportAsync(
                            qualityCheckGuid, pdfStream).ConfigureAwait(false);
                    }
                    catch (Exception ex)
                    {
                        logger.Error(ex, "Storing the migrated report {qualityCheckGuid} failed.", qualityCheckGuid);
                        return false;
                    }
                }
            }
            catch (Exception exception)
            {
                logger.Error(exception, "Migrating report data failed.");
                return false;
            }

            // Elapsed time spans deserialization, PDF creation and storage, and is logged only on
            // the success path.
            logger.Info("Successfully migrated report in {ellapsed}ms.", sw.ElapsedMilliseconds);
            return true;
        }

        /// <summary>
        /// Picks the CreatePdf overload from the runtime type of the deserialized result; six
        /// subtypes are handled and any other type throws ArgumentOutOfRangeException. A null
        /// reportData fails even earlier, at GetType in the debug call, with a
        /// NullReferenceException.
        /// </summary>
        private async Task<PdfSharpPdfDocumentWrapper> GetPdf(ReportDataResult reportData, IMigrationLogger logger)
        {
            logger.Debug( "Creating report for report data type: {reportDataType}", reportData.GetType().Name );
            switch (reportData)
            {
                case ReportDataResultThreeDAcceptanceTest reportData3DAWrapper:
                    return await _reportCreator.CreatePdf(reportData3DAWrapper, logger);
                case ReportDataResultThreeDConstancyTest reportData3DCWrapper:
                    return await _reportCreator.CreatePdf(reportData3DCWrapper, logger);
                case ReportDataResultThreeDDin6868AcceptanceTest reportData3DDin6868AWrapper:
                    return await _reportCreator.CreatePdf(reportData3DDin6868AWrapper, logger);
                case ReportDataResultThreeDDin6868ConstancyTest reportData3DDin6868CWrapper:
                    return await _reportCreator.CreatePdf(reportData3DDin6868CWrapper, logger);
                case ReportDataResultTwoDAcceptanceTest reportData2DAWrapper:
                    return await _reportCreator.CreatePdf(reportData2DAWrapper, logger);
                case ReportDataResultTwoDConstancyTest reportData2DCWrapper:
                    return await _reportCreator.CreatePdf(reportData2DCWrapper, logger);
                default:
                    throw new ArgumentOutOfRangeException(nameof(reportData));
            }
        }

        /// <summary>
        /// Throws ReportMigrationException in both failure cases so Start sees one exception type;
        /// a deserialization error is kept as the inner exception.
        /// </summary>
        private ReportDataResult GetReportData(QualityCheckInfo qualityCheckInfo, IMigrationLogger logger)
        {
            logger.Debug("Getting report data from the stored QualityCheckInfo");
            if (qualityCheckInfo.Report == null)
            {
                throw new ReportMigrationException("QualityCheckInfo does not contain any report data.");
            }
            
            try
            {
                return XmlHelper<ReportDataResult>.DeserializeFromBlob(qualityCheckInfo.Report);
            }
            catch (Exception exception)
            {
                throw new ReportMigrationException("The report XML data seems to be corrupted", exception);
            }
        }
    }
}
