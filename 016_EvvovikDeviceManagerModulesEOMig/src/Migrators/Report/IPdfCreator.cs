/*
 * Creates a PDF from a WPF FrameworkElement, asynchronously returning a
 * PdfSharpPdfDocumentWrapper.
 */
using System.Threading.Tasks;
using System.Windows;

namespace Evvovik.DeviceManager.Modules.EO.MigrationModule.Migrators.Report
{
    internal interface IPdfCreator
    {
        Task<PdfSharpPdfDocumentWrapper> CreatePdfAsync(FrameworkElement reportElement);
    }
}
