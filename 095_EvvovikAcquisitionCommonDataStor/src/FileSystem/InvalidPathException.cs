/*
 * Exception thrown for paths a file provider rejects. Its constructors mirror the standard
 * Exception set, and the protected one supports serialization round trips.
 */
using System;
using System.Runtime.Serialization;

namespace Evvovik.Acquisition.Common.DataStorage.FileSystem
{
    [Serializable]
    public class InvalidPathException : Exception
    {
        public InvalidPathException()
        {
        }

        public InvalidPathException(string message) : base(message)
        {
        }

        /// <summary>
        /// Appends a CRLF and the path, so "Bad" with path "a/b" gives "Bad\r\nPath: a/b".
        /// </summary>
        public InvalidPathException(string message, string path) : base(message + "\r\nPath: " + path)
        {
        }

        public InvalidPathException(string message, Exception innerException) : base(message, innerException)
        {
        }

        protected InvalidPathException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
