/*
 * Holds temporary data in a pooled memory stream instead of on disk. Every instance takes its
 * stream from one shared RecyclableMemoryStreamManager. The data can be copied out as a byte array
 * or written to a file until Delete or Dispose releases the stream.
 */
using System;
using System.IO;
using Microsoft.IO;

namespace Evvovik.DataProcessing.Tools.CommonUtils
{
    /// <summary>
    ///     Memory based replacement for DPTempFile
    /// </summary>
    public sealed class DPTempFile : IDisposable
    {
        /// <summary>
        /// Shared by all instances, so pooled buffers can be reused across them.
        /// </summary>
        private static readonly RecyclableMemoryStreamManager manager = new RecyclableMemoryStreamManager();

        private MemoryStream _stream;

        public MemoryStream Stream
        {
            get { return _stream; }
            private set { _stream = value; }
        }

        public DPTempFile(bool storeHash)
        {
            Stream = manager.GetStream();
        }

        public void Close()
        {
        }

        public byte[] ReadAllBytesAndRemove()
        {
            // ToArray copies the whole content regardless of the current position and leaves the
            // stream open.
            return Stream.ToArray();
        }

        public void CopyTo(string imgFileName)
        {
            using(var output = File.Create(imgFileName))
            {
                // Rewinds first so the file gets the full content and not only what follows the
                // last write; File.Create replaces an existing file.
                Stream.Seek(0, SeekOrigin.Begin);
                Stream.CopyTo(output);
            }
        }

        public void Delete()
        {
            if (_stream != null)
                _stream.Close();
            MiscStaticTools.SafeDispose(ref _stream);
        }

        public void Dispose()
        {
            Delete();
        }
    }
}
