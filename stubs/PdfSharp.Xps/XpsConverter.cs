// Stand-in for PdfSharp.Xps (XPS to PDF converter, package not served here) and for PDFsharp 1.x's
// PdfSharp.Fonts.FontDescriptorStock: each fixed page of the XPS document is rendered at 150 dpi
// and placed as an image on a PDF page of the same size.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Xps.Packaging;
using PdfSharp.Drawing;
using PdfSharp.Pdf;

namespace PdfSharp.Fonts
{
    /// <summary>
    /// The fonts met while converting, by font URI.
    /// </summary>
    public class FontDescriptorStock
    {
        public static FontDescriptorStock Global { get; } = new FontDescriptorStock();

        private readonly HashSet<Uri> _fonts = new HashSet<Uri>();

        internal void Add(Uri fontUri)
        {
            lock (_fonts)
            {
                _fonts.Add(fontUri);
            }
        }

        public void Clear()
        {
            lock (_fonts)
            {
                _fonts.Clear();
            }
        }
    }
}

namespace PdfSharp.Xps
{
    public static class XpsConverter
    {
        private const double Dpi = 150;

        public static PdfDocument Convert(Stream xpsStream)
        {
            PdfDocument result = null;
            Exception error = null;

            // WPF pages can only be read and rendered on an STA thread.
            var thread = new Thread(() =>
            {
                try
                {
                    result = ConvertOnSta(xpsStream);
                }
                catch (Exception ex)
                {
                    error = ex;
                }
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            thread.Join();

            if (error != null)
                throw new InvalidOperationException("Converting the XPS document to PDF failed.", error);

            return result;
        }

        private static PdfDocument ConvertOnSta(Stream xpsStream)
        {
            xpsStream.Position = 0;
            var packageUri = new Uri("memorystream://" + Guid.NewGuid().ToString("N") + ".xps");
            var package = Package.Open(xpsStream, FileMode.Open, FileAccess.Read);
            PackageStore.AddPackage(packageUri, package);
            try
            {
                using (var xpsDocument = new XpsDocument(package, CompressionOption.NotCompressed, packageUri.AbsoluteUri))
                {
                    var paginator = xpsDocument.GetFixedDocumentSequence().DocumentPaginator;
                    var pdf = new PdfDocument();
                    for (var i = 0; i < paginator.PageCount; i++)
                        AddPage(pdf, paginator.GetPage(i));

                    return pdf;
                }
            }
            finally
            {
                PackageStore.RemovePackage(packageUri);
                package.Close();
            }
        }

        private static void AddPage(PdfDocument pdf, DocumentPage documentPage)
        {
            var size = documentPage.Size;
            if (documentPage.Visual is FixedPage fixedPage)
            {
                foreach (var glyphs in fixedPage.Children.OfType<Glyphs>().Where(g => g.FontUri != null))
                    Fonts.FontDescriptorStock.Global.Add(glyphs.FontUri);
            }

            var bitmap = new RenderTargetBitmap((int)Math.Ceiling(size.Width * Dpi / 96), (int)Math.Ceiling(size.Height * Dpi / 96), Dpi, Dpi, PixelFormats.Pbgra32);
            var background = new DrawingVisual();
            using (var context = background.RenderOpen())
                context.DrawRectangle(Brushes.White, null, new Rect(size));
            bitmap.Render(background);
            bitmap.Render(documentPage.Visual);

            var encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(bitmap));
            var png = new MemoryStream();
            encoder.Save(png);
            png.Position = 0;

            // WPF units are 1/96 inch, PDF points are 1/72 inch.
            var page = pdf.AddPage();
            page.Width = XUnit.FromPoint(size.Width * 72 / 96);
            page.Height = XUnit.FromPoint(size.Height * 72 / 96);
            using (var graphics = XGraphics.FromPdfPage(page))
            using (var image = XImage.FromStream(png))
            {
                graphics.DrawImage(image, 0, 0, page.Width.Point, page.Height.Point);
            }
        }
    }
}
