using System;
using System.IO;
using System.IO.Packaging;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Xps.Packaging;
using Evvovik.DeviceManager.API.V1.Xray.QualityChecks;
using Evvovik.DeviceManager.Internal.XrayServicesModule.ExportServices.Reports;
using PdfSharp.Fonts;
using PdfSharp.Xps;

namespace Evvovik.DeviceManager.Internal.XrayServicesModule.ReportService
{
    /// <summary>
    /// Lays the report element out on an A4 page, writes it as XPS and converts that to PDF.
    /// </summary>
    public class PdfCreator : IPdfCreator
    {
        private static readonly Size A4 = new Size(8.27 * 96, 11.69 * 96);

        public IPdfDocument CreatePdf(FrameworkElement reportElement)
        {
            using (var xpsStream = CreateXpsStream(reportElement))
            {
                return Convert(xpsStream);
            }
        }

        /// <summary>
        /// The element is written on the calling thread, which owns it; only the conversion runs on a worker.
        /// </summary>
        public async Task<IPdfDocument> CreatePdfAsync(FrameworkElement reportElement)
        {
            using (var xpsStream = CreateXpsStream(reportElement))
            {
                return await Task.Run(() => Convert(xpsStream));
            }
        }

        private static IPdfDocument Convert(Stream xpsStream)
        {
            var pdf = XpsConverter.Convert(xpsStream);
            FontDescriptorStock.Global.Clear();
            return new PdfDocumentWrapper(pdf);
        }

        private static Stream CreateXpsStream(FrameworkElement reportElement)
        {
            reportElement.Measure(A4);
            reportElement.Arrange(new Rect(A4));
            reportElement.UpdateLayout();

            var stream = new MemoryStream();
            using (var package = Package.Open(stream, FileMode.Create))
            using (var document = new XpsDocument(package))
            {
                XpsDocument.CreateXpsDocumentWriter(document).Write(reportElement);
            }

            return stream;
        }
    }
}
