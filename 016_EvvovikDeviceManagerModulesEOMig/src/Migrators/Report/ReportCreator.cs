/*
 * Turns migrated test results into PDF reports. Each overload handles one result type in three
 * steps: it maps the result into a report data model, builds and lays out a WPF report on a
 * background STA thread, and hands that element to the injected PDF creator. Mapping always runs
 * before any UI object exists, so bad input fails early with a FormatException. Each CreatePdf
 * call is independent, and nothing is shared between calls except the PDF creator.
 */
using PdfSharp;
using PdfSharp.Pdf;
using Evvovik.Acquisition.Common.Defines;
using Evvovik.DeviceManager.Modules.EO.MigrationModule.Logging;
using Evvovik.DeviceManager.Modules.EO.MigrationModule.Threading;
using System;
using System.Threading.Tasks;
using System.Windows;
using Evvovik.DeviceManager.Modules.EO.MigrationModule.Migrators.Report.Templates;

namespace Evvovik.DeviceManager.Modules.EO.MigrationModule.Migrators.Report
{
    /// <summary>
    /// Has six CreatePdf overloads that share one pattern and differ only in the logged label, the
    /// data model type and the report control they create.
    /// </summary>
    internal class ReportCreator : IReportCreator
    {
        /// <summary>
        /// Receives every laid-out report element and does the actual PDF conversion. It is set
        /// once in the constructor and never replaced.
        /// </summary>
        private readonly IPdfCreator _pdfCreator;

        public ReportCreator(IPdfCreator pdfSharpPdfCreator)
        {
            _pdfCreator = pdfSharpPdfCreator;
        }

        /// <summary>
        /// Acceptance-test variant. It builds a Report_Evvovik_A bound to a
        /// ReportEvvovikDataModel_C.
        /// </summary>
        public async Task<PdfSharpPdfDocumentWrapper> CreatePdf(ReportDataResultThreeDAcceptanceTest dataResult,
            IMigrationLogger logger)
        {
            logger.Info("Creating report PDF for EvvovikAT");
            // Starts as null because it is assigned inside the lambda on the STA thread. The await
            // below must finish before the value is read.
            FrameworkElement report = null;
            ReportEvvovikDataModel_C reportDataModel;
            try
            {
                reportDataModel = ReportDataModelExtensions.ToReportDataModel(dataResult);
            }
            catch (Exception e)
            {
                logger.Error(e, "Mapping of data result failed");
                // The original error is logged first and then wrapped as the inner exception.
                // Callers therefore see one exception type for any mapping failure, and no UI work
                // starts.
                throw new FormatException("Mapping of data result failed", e);
            }


            // WPF elements must be created and laid out on an STA thread. Construction, binding
            // and layout all happen inside this one lambda so the element is only touched by the
            // thread that created it. If the awaited call returned before the lambda ran, report
            // would still be null on the next line.
            await BackgroundStaThread.BeginInvoke(() =>
            {
                report = new Report_Evvovik_A();
                report.DataContext = reportDataModel;
                report.IsEnabled = false;
                InitializeReport(report);
            });
            // Runs after the STA work completes, so the creator receives a fully measured and
            // arranged element.
            return await _pdfCreator.CreatePdfAsync(report);
        }

        /// <summary>
        /// Constancy-test variant of the same flow. It uses Report_Evvovik_C with the same data
        /// model type as the acceptance test.
        /// </summary>
        public async Task<PdfSharpPdfDocumentWrapper> CreatePdf(ReportDataResultThreeDConstancyTest dataResult,
            IMigrationLogger logger)
        {
            logger.Info("Creating report PDF for EvvovikCT");
            FrameworkElement report = null;
            ReportEvvovikDataModel_C reportDataModel;
            try
            {
                reportDataModel = ReportDataModelExtensions.ToReportDataModel(dataResult);
            }
            catch (Exception e)
            {
                logger.Error(e, "Mapping of data result failed");
                throw new FormatException("Mapping of data result failed", e);
            }

            await BackgroundStaThread.BeginInvoke(() =>
            {
                report = new Report_Evvovik_C();
                report.DataContext = reportDataModel;
                report.IsEnabled = false;
                InitializeReport(report);
            });
            return await _pdfCreator.CreatePdfAsync(report);
        }

        /// <summary>
        /// Pairs Report_DIN_A_3D with DIN_3D_A_DataModel.
        /// </summary>
        public async Task<PdfSharpPdfDocumentWrapper> CreatePdf(ReportDataResultThreeDDin6868AcceptanceTest dataResult,
            IMigrationLogger logger)
        {
            logger.Info("Creating report PDF for DIN 3D At");
            FrameworkElement report = null;
            DIN_3D_A_DataModel reportDataModel;
            try
            {
                reportDataModel = ReportDataModelExtensions.ToReportDataModel(dataResult);
            }
            catch (Exception e)
            {
                logger.Error(e, "Mapping of data result failed");
                throw new FormatException("Mapping of data result failed", e);
            }

            await BackgroundStaThread.BeginInvoke(() =>
            {
                report = new Report_DIN_A_3D();
                report.DataContext = reportDataModel;
                report.IsEnabled = false;
                InitializeReport(report);
            });
            return await _pdfCreator.CreatePdfAsync(report);
        }

        /// <summary>
        /// Pairs Report_DIN_C_3D with DIN_3D_CT_DataModel.
        /// </summary>
        public async Task<PdfSharpPdfDocumentWrapper> CreatePdf(ReportDataResultThreeDDin6868ConstancyTest dataResult,
            IMigrationLogger logger)
        {
            logger.Info("Creating report PDF for DIN 3D CT");
            FrameworkElement report = null;
            DIN_3D_CT_DataModel reportDataModel;
            try
            {
                reportDataModel = ReportDataModelExtensions.ToReportDataModel(dataResult);
            }
            catch (Exception e)
            {
                logger.Error(e, "Mapping of data result failed");
                throw new FormatException("Mapping of data result failed", e);
            }

            await BackgroundStaThread.BeginInvoke(() =>
            {
                report = new Report_DIN_C_3D();
                report.DataContext = reportDataModel;
                report.IsEnabled = false;
                InitializeReport(report);
            });
            return await _pdfCreator.CreatePdfAsync(report);
        }

        /// <summary>
        /// Pairs Report_DIN_A_2D with DIN_2D_A_DataModel.
        /// </summary>
        public async Task<PdfSharpPdfDocumentWrapper> CreatePdf(ReportDataResultTwoDAcceptanceTest dataResult,
            IMigrationLogger logger)
        {
            logger.Info("Creating report PDF for DIN 2D AT");
            FrameworkElement report = null;
            DIN_2D_A_DataModel reportDataModel;
            try
            {
                reportDataModel = ReportDataModelExtensions.ToReportDataModel(dataResult);
            }
            catch (Exception e)
            {
                logger.Error(e, "Mapping of data result failed");
                throw new FormatException("Mapping of data result failed", e);
            }

            await BackgroundStaThread.BeginInvoke(() =>
            {
                report = new Report_DIN_A_2D();
                report.DataContext = reportDataModel;
                report.IsEnabled = false;
                InitializeReport(report);
            });
            return await _pdfCreator.CreatePdfAsync(report);
        }

        /// <summary>
        /// Pairs Report_DIN_C_2D with DIN_2D_DataModel.
        /// </summary>
        public async Task<PdfSharpPdfDocumentWrapper> CreatePdf(ReportDataResultTwoDConstancyTest dataResult,
            IMigrationLogger logger)
        {
            logger.Info("Creating report PDF for DIN 2D CT");
            FrameworkElement report = null;
            DIN_2D_DataModel reportDataModel;
            try
            {
                reportDataModel = ReportDataModelExtensions.ToReportDataModel(dataResult);
            }
            catch (Exception e)
            {
                logger.Error(e, "Mapping of data result failed");
                throw new FormatException("Mapping of data result failed", e);
            }

            await BackgroundStaThread.BeginInvoke(() =>
            {
                report = new Report_DIN_C_2D();
                report.DataContext = reportDataModel;
                report.IsEnabled = false;
                InitializeReport(report);
            });
            return await _pdfCreator.CreatePdfAsync(report);
        }

        /// <summary>
        /// An element that is never shown in a window gets no layout pass, so it has no size to
        /// render. This runs Measure, then Arrange, then UpdateLayout in that order, because
        /// Arrange relies on the desired size computed by Measure. It must be called on the thread
        /// that owns the element.
        /// </summary>
        private static void InitializeReport(FrameworkElement report)
        {
            // A fixed size in WPF device-independent units (1/96 inch), so every report is laid
            // out the same way on any screen. For example, 793.92 / 96 gives 8.27 inches of width.
            var reportSize = new Size(793.92, 1122.24);
            report.Measure(reportSize);
            report.Arrange(new Rect(reportSize));
            report.UpdateLayout();
        }
    }
}
