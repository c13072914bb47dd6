using System;
using System.Diagnostics;
using System.IO;
using Evvovik.DeviceManager.API.V1.Xray.QualityChecks;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;

namespace Evvovik.DeviceManager.Internal.XrayServicesModule.ExportServices.Reports
{
    /// <summary>
    /// An IPdfDocument over a PDFsharp document.
    /// </summary>
    public class PdfDocumentWrapper : IPdfDocument
    {
        private readonly PdfDocument _document;

        public PdfDocumentWrapper(PdfDocument document)
        {
            _document = document;
        }

        /// <summary>
        /// Reads the PDF from the start of the stream; the stream is no longer needed afterwards.
        /// </summary>
        public PdfDocumentWrapper(Stream stream)
        {
            stream.Seek(0, SeekOrigin.Begin);
            _document = PdfReader.Open(stream, PdfDocumentOpenMode.Modify);
        }

        public string Title
        {
            get => _document.Info.Title;
            set => _document.Info.Title = value;
        }

        public DateTime CreationDate
        {
            get => _document.Info.CreationDate;
            set => _document.Info.CreationDate = value;
        }

        public PdfDocument GetWrappedObject()
        {
            return _document;
        }

        /// <summary>
        /// Hands a copy of the PDF in the temp folder to the program registered to print PDFs, which prints
        /// it on the default printer.
        /// </summary>
        public void Print()
        {
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".pdf");
            SaveToFile(path);
            Process.Start(new ProcessStartInfo(path) { Verb = "print", UseShellExecute = true, CreateNoWindow = true });
        }

        public MemoryStream ToStream()
        {
            var stream = new MemoryStream();
            ToStream(stream);
            return stream;
        }

        /// <summary>
        /// The stream is rewound so the caller can read the PDF from the start.
        /// </summary>
        public void ToStream(Stream stream)
        {
            _document.Save(stream, false);
            stream.Seek(0, SeekOrigin.Begin);
        }

        public byte[] ToArray()
        {
            using (var stream = ToStream())
            {
                return stream.ToArray();
            }
        }

        public void SaveToFile(string filePath)
        {
            _document.Save(filePath);
        }

        public void SaveToStream(Stream stream)
        {
            _document.Save(stream, false);
        }

        public void Dispose()
        {
            _document.Close();
            _document.Dispose();
        }
    }
}
