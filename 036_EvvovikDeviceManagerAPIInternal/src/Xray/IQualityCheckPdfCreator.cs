using Evvovik.DeviceManager.API.V1.Xray.QualityChecks;

namespace Evvovik.DeviceManager.API.Internal.Xray
{
    /// <summary>
    /// Interface for a pdf creator for quality check pdf export.
    /// </summary>
    public interface IQualityCheckPdfCreator
    {
        /// <summary>
        /// Creates a pdf.
        /// </summary>
        /// <param name="data">The quality check data.</param>
        /// <param name="siteInformation">The site information.</param>
        IPdfDocument CreatePdf(QualityCheckData data, SiteInformation siteInformation);
    }
}
