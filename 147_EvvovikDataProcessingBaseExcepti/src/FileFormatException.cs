/*
 * Plain exception type for file format errors, built with or without a message.
 */
using System;

namespace Evvovik.DataProcessing.Base.Exceptions
{
    [Serializable]
    public class FileFormatException : Exception
    {
        public FileFormatException(string message)
            : base(message) { }

        public FileFormatException() { }
    }
}
