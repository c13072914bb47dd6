using System.Threading.Tasks;
using System.Windows;

namespace Evvovik.DeviceManager.API.V1.Xray.QualityChecks
{
    /// <summary>
    /// Provides a pdf creation service.
    /// </summary>
    public interface IPdfCreator
    {
        /// <summary>
        /// Creates an PDF using a given FrameworkElement as its content. Blocks the UI thread.
        /// </summary>
        /// <param name="reportElement">The root element used for the report generation.</param>
        /// <returns>An IPdfDocument</returns>
        IPdfDocument CreatePdf(FrameworkElement reportElement);

        /// <summary>
        /// Creates an PDF using a given FrameworkElement as its content. Will not block the UI thread.
        /// </summary>
        /// <param name="reportElement">The root element used for the report generation.</param>
        /// <returns>An IPdfDocument</returns>
        Task<IPdfDocument> CreatePdfAsync(FrameworkElement reportElement);
    }
}
