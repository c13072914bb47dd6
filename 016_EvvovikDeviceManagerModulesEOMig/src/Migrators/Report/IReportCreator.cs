/*
 * Produces a PDF, wrapped in PdfSharpPdfDocumentWrapper, from a report data result, with one
 * CreatePdf overload for each result type: acceptance and constancy tests in the TwoD, ThreeD and
 * ThreeD Din6868 forms. The overload is chosen at compile time from the argument's static type,
 * and each call also takes a logger.
 */
using System.Threading.Tasks;
using Evvovik.Acquisition.Common.Defines;
using Evvovik.DeviceManager.Modules.EO.MigrationModule.Logging;

namespace Evvovik.DeviceManager.Modules.EO.MigrationModule.Migrators.Report
{
    public interface IReportCreator
    {
        Task<PdfSharpPdfDocumentWrapper> CreatePdf(ReportDataResultThreeDAcceptanceTest dataResult, IMigrationLogger logger);
        Task<PdfSharpPdfDocumentWrapper> CreatePdf(ReportDataResultThreeDConstancyTest dataResult, IMigrationLogger logger);
        Task<PdfSharpPdfDocumentWrapper> CreatePdf(ReportDataResultThreeDDin6868AcceptanceTest dataResult, IMigrationLogger logger);
        Task<PdfSharpPdfDocumentWrapper> CreatePdf(ReportDataResultThreeDDin6868ConstancyTest dataResult, IMigrationLogger logger);
        Task<PdfSharpPdfDocumentWrapper> CreatePdf(ReportDataResultTwoDAcceptanceTest dataResult, IMigrationLogger logger);
        Task<PdfSharpPdfDocumentWrapper> CreatePdf(ReportDataResultTwoDConstancyTest dataResult, IMigrationLogger logger);
    }
}
