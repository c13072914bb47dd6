using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using PdfSharp.Pdf;
using PdfSharp.Pdf.Advanced;

namespace Evvovik.DeviceManager.Internal.XrayServicesModule.ExportServices.Reports
{
    public static class PdfPageImageExtensions
    {
        /// <summary>
        /// Draws one page for display: a white sheet of the page's size with the page's raster images
        /// stretched over it. The reports are rasterised pages (see PdfCreator), so this shows them whole;
        /// vector text and graphics of other PDFs are not drawn.
        /// </summary>
        public static DrawingImage SaveAsDrawingImage(this PdfDocument document, int pageIndex)
        {
            var page = document.Pages[pageIndex];
            // PDF points are 1/72 inch, WPF units 1/96 inch.
            var pageRect = new Rect(0, 0, page.Width.Point * 96 / 72, page.Height.Point * 96 / 72);

            var drawing = new DrawingGroup();
            drawing.Children.Add(new GeometryDrawing(Brushes.White, null, new RectangleGeometry(pageRect)));

            var xObjects = page.Resources.Elements.GetDictionary("/XObject");
            if (xObjects != null)
            {
                foreach (var item in xObjects.Elements.Values)
                {
                    var image = (item as PdfReference)?.Value as PdfDictionary ?? item as PdfDictionary;
                    if (image != null && image.Elements.GetName("/Subtype") == "/Image")
                    {
                        var bitmap = DecodeImage(image);
                        if (bitmap != null)
                        {
                            drawing.Children.Add(new ImageDrawing(bitmap, pageRect));
                        }
                    }
                }
            }

            return new DrawingImage(drawing);
        }

        /// <summary>
        /// JPEG images are decoded as they are stored; Flate images as 8-bit RGB or gray samples. Other
        /// encodings give null.
        /// </summary>
        private static BitmapSource DecodeImage(PdfDictionary image)
        {
            if (image.Elements.GetName("/Filter") == "/DCTDecode")
            {
                using (var stream = new System.IO.MemoryStream(image.Stream.Value))
                {
                    var frame = BitmapFrame.Create(stream, BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
                    frame.Freeze();
                    return frame;
                }
            }

            if (!image.Stream.TryUnfilter() || image.Elements.GetInteger("/BitsPerComponent") != 8)
            {
                return null;
            }

            var width = image.Elements.GetInteger("/Width");
            var height = image.Elements.GetInteger("/Height");
            var colorSpace = image.Elements.GetName("/ColorSpace");
            var format = colorSpace == "/DeviceGray" ? PixelFormats.Gray8 : colorSpace == "/DeviceRGB" ? PixelFormats.Rgb24 : PixelFormats.Default;
            var stride = width * format.BitsPerPixel / 8;
            if (format == PixelFormats.Default || image.Stream.Value.Length < stride * height)
            {
                return null;
            }

            var bitmap = BitmapSource.Create(width, height, 96, 96, format, null, image.Stream.Value, stride);
            bitmap.Freeze();
            return bitmap;
        }
    }
}
