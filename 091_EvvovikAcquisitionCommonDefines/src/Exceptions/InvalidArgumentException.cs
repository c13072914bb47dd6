/*
 * ArgumentException subtype that adds a rewrapping constructor.
 */
using System;

namespace Evvovik.Acquisition.Common.Defines.Exceptions
{
    [Serializable]
    public class InvalidArgumentException : ArgumentException
    {
        public InvalidArgumentException() : base() { }

        public InvalidArgumentException(string message) : base(message) { }

        /// <summary>
        /// When an ArgumentException is passed, this overload is chosen over the Exception one. It
        /// keeps ex's ParamName and ex's inner exception, but not ex itself.
        /// </summary>
        public InvalidArgumentException(string message, ArgumentException ex) : base(message, ex.ParamName, ex.InnerException) { }

        public InvalidArgumentException(string message, Exception innerException) : base(message, innerException) { }
    }
}
