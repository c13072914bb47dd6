/*
 * Renders a WPF element into a PDF by scaling it to A4, writing it as XPS into memory and
 * converting that XPS with PdfSharp. Work on the element goes through BackgroundStaThread, while
 * the conversion runs on the thread pool. The element's layout transform is saved before scaling
 * and restored afterwards. The result is wrapped so callers can save it to a stream and dispose
 * it.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using System.Windows.Xps.Packaging;
using PdfSharp.Fonts;
using PdfSharp.Pdf;
using PdfSharp.Xps;
using Evvovik.DeviceManager.API.V1.Common.Logging;
using Evvovik.DeviceManager.Modules.EO.MigrationModule.Threading;
using StreamOriginal = System.IO.Stream;
using MemoryStreamOriginal = System.IO.MemoryStream;
using Path = System.IO.Path;
using PackageOriginal = System.IO.Packaging.Package;
using FileMode = System.IO.FileMode;

namespace Evvovik.DeviceManager.Modules.EO.MigrationModule.Migrators.Report
{
    internal class PdfSharpPdfCreator : IPdfCreator
    {
        private readonly ILogger<PdfSharpPdfCreator> _logger;

        public PdfSharpPdfCreator(ILogger<PdfSharpPdfCreator> logger)
        {
            _logger = logger;
        }

        public async Task<PdfSharpPdfDocumentWrapper> CreatePdfAsync(FrameworkElement reportElement)
        {
            _logger.Info("Starting to create PDF from provided FrameworkElement");

            // Both are assigned inside the first invocation and read only after it has been
            // awaited.
            Transform originalScale = null;
            StreamOriginal xpsStream = null;
            
            await BackgroundStaThread.BeginInvoke(new Action(() =>
            {
                originalScale = reportElement.LayoutTransform;
                ScaleVisual(reportElement);
                xpsStream = CreateXpsStream(reportElement);
            }));
            
            using (xpsStream)
            {
                PdfDocument pdfFile = await Task.Run(() =>
                {
                    return XpsConverter.Convert(xpsStream);
                });
                // Clears PdfSharp's global font descriptor cache after each conversion.
                FontDescriptorStock.Global.Clear();

                await BackgroundStaThread.BeginInvoke(new Action(() =>
                {
                    reportElement.LayoutTransform = originalScale;
                }));
                
                _logger.Info("Successfully created PDF stream");
                return new PdfSharpPdfDocumentWrapper(pdfFile);
            }
        }

        private StreamOriginal CreateXpsStream(FrameworkElement reportElement)
        {
            _logger.Debug("Starting actual PDF creation");
            var stream = new MemoryStreamOriginal();
            using (var package = PackageOriginal.Open(stream, FileMode.Create))
            {
                using (var doc = new XpsDocument(package))
                {
                    XpsDocument.CreateXpsDocumentWriter(doc).Write(reportElement);
                    _logger.Info("Length of xps stream: {length}", stream.Length);
                    // The using blocks dispose the XPS document and package after the return value
                    // is taken, which writes the package content into the stream; the stream
                    // itself stays open and is disposed by the caller.
                    return stream;
                }
            }
        }

        private static void ScaleVisual(FrameworkElement reportElement)
        {
            // A4 Format
            Size a4 = new Size(8.3 * 96, 11.7 * 96);
            // A4 is 8.3 by 11.7 inches at 96 units per inch, so 796.8 by 1123.2. The smaller ratio
            // keeps the aspect ratio: a 1000 by 1000 element gives min(0.7968, 1.1232) = 0.7968.
            var scale = Math.Min(a4.Width / reportElement.Width, a4.Height / reportElement.Height);

            reportElement.LayoutTransform = new ScaleTransform(scale, scale);
            // Measuring and arranging at the page size applies the new transform to the layout
            // before the element is written.
            reportElement.Measure(a4);
            reportElement.Arrange(new Rect(new Point(0, 0), a4));
        }
    }

    public class PdfSharpPdfDocumentWrapper : IDisposable
    {
        private readonly PdfDocument _pdfFile;

        public PdfSharpPdfDocumentWrapper(PdfDocument pdfFile)
        {
            _pdfFile = pdfFile;
        }

        public void Dispose()
        {
            _pdfFile.Close();
            _pdfFile.Dispose();
        }

        public void ToStream(StreamOriginal stream)
        {
            // Saving leaves the target stream open, and the stream is then rewound to the start so
            // it can be read right away; this requires a seekable stream.
            _pdfFile.Save(stream, false);
            stream.Seek(0, System.IO.SeekOrigin.Begin);
        }
    }
}
