using System;
using System.IO;

namespace Evvovik.DeviceManager.API.V1.Xray.QualityChecks
{
    /// <summary>
    /// Interface for an Evvovik PdfDocument.
    /// </summary>
    public interface IPdfDocument: IDisposable
    {
        /// <summary>
        /// Title and CreationDate are writable after the document is created.
        /// </summary>
        string Title { get; set; }

        DateTime CreationDate { get; set; }

        /// <summary>
        /// Prints the PDF using the default printer, or prompts the user with a print dialog to select a printer.
        /// The printer dialog is quite slow and not recommened for automatic processing. It is adviced
        /// to use this method only for user-triggered print requests.
        /// </summary>
        void Print();

        /// <summary>
        /// Returns the PDF as a MemoryStream.
        /// </summary>
        /// <returns></returns>
        MemoryStream ToStream();

        /// <summary>
        /// Writes the PDF into the specified stream.
        /// </summary>
        /// <param name="stream"></param>
        void ToStream(Stream stream);

        /// <summary>
        /// Returns the PDF as a byte array.
        /// </summary>
        /// <returns></returns>
        byte[] ToArray();

        /// <summary>
        /// Saves the PDF to the specified file.
        /// </summary>
        /// <param name="filePath"></param>
        void SaveToFile(string filePath);

        /// <summary>
        /// Saves the PDF to the specified stream.
        /// </summary>
        /// <param name="stream"></param>
        void SaveToStream(Stream stream);
    }
}
