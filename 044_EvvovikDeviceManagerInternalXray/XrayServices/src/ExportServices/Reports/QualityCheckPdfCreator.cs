using System.Collections.Generic;
using System.IO;
using System.Linq;
using Evvovik.DeviceManager.API.Internal.Xray;
using Evvovik.DeviceManager.API.V1.Xray.QualityChecks;
using PdfSharp;
using PdfSharp.Drawing;
using PdfSharp.Fonts;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;

namespace Evvovik.DeviceManager.Internal.XrayServicesModule.ExportServices.Reports
{
    /// <summary>
    /// Builds the PDF of one quality check: the pages of its report, then one A4 page per exposure (the
    /// check's own, the reference it is compared with, the additional ones), each headed by the site, device,
    /// check, date and exposure name.
    /// </summary>
    public class QualityCheckPdfCreator : IQualityCheckPdfCreator
    {
        private const double Margin = 40;
        private const double LineHeight = 14;

        static QualityCheckPdfCreator()
        {
            // Set once, before any document is built, so that fonts such as "Arial" are found
            // among the installed Windows fonts.
            GlobalFontSettings.UseWindowsFontsUnderWindows = true;
        }

        public IPdfDocument CreatePdf(QualityCheckData data, SiteInformation siteInformation)
        {
            var document = new PdfDocument();
            // The title falls back to the check name when there is no report or the report has no
            // title.
            document.Info.Title = data.Report?.Title ?? data.QualityCheckName;
            document.Info.CreationDate = data.ExecutionDate;

            if (data.Report != null)
            {
                using (var reportStream = data.Report.ToStream())
                using (var report = PdfReader.Open(reportStream, PdfDocumentOpenMode.Import))
                {
                    foreach (var page in report.Pages)
                    {
                        document.AddPage(page);
                    }
                }
            }

            // The fixed order is own exposure, reference, then additional ones. Null entries and
            // entries without bytes are skipped, so a missing reference just adds no page.
            var media = new List<QualityCheckMedia> { data.QualityCheckMedia, data.ComparisonMedia };
            media.AddRange(data.AdditionalMedia ?? new List<QualityCheckMedia>());
            foreach (var item in media.Where(m => m?.Bytes != null))
            {
                AddMediaPage(document, data, siteInformation, item);
            }

            return new PdfDocumentWrapper(document);
        }

        private static void AddMediaPage(PdfDocument document, QualityCheckData data, SiteInformation siteInformation, QualityCheckMedia media)
        {
            var page = document.AddPage();
            page.Size = PageSize.A4;

            using (var graphics = XGraphics.FromPdfPage(page))
            using (var image = XImage.FromStream(new MemoryStream(media.Bytes)))
            {
                var font = new XFont("Arial", 10);
                var lines = new List<string>();
                if (siteInformation != null)
                {
                    lines.Add(siteInformation.Name);
                    // Both CRLF and LF are split; the empty lines this can produce are dropped
                    // when drawing.
                    lines.AddRange((siteInformation.Address ?? string.Empty).Split(new[] { "\r\n", "\n" }, System.StringSplitOptions.None));
                }

                lines.Add(data.DeviceName);
                lines.Add(data.QualityCheckName);
                // The "g" format follows the current culture.
                lines.Add(data.ExecutionDate.ToString("g"));
                lines.Add(media.Name);

                var y = Margin;
                foreach (var line in lines.Where(l => !string.IsNullOrEmpty(l)))
                {
                    graphics.DrawString(line, font, XBrushes.Black, new XRect(Margin, y, page.Width.Point - 2 * Margin, LineHeight), XStringFormats.TopLeft);
                    y += LineHeight;
                }

                // The exposure fills the rest of the page with its aspect ratio kept.
                y += LineHeight;
                var width = page.Width.Point - 2 * Margin;
                var height = page.Height.Point - y - Margin;
                // On A4 (595x842 points) the width is 515. Six header lines give y = 40 + 84 + 14
                // = 138 and a height of 664. A 1000x500 image gets scale min(0.515, 1.328) =
                // 0.515.
                var scale = System.Math.Min(width / image.PointWidth, height / image.PointHeight);
                graphics.DrawImage(image, Margin, y, image.PointWidth * scale, image.PointHeight * scale);
            }
        }
    }
}
