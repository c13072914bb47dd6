/*
 * Plain Exception subtype with empty, message and message-plus-inner constructors. Callers catch
 * it by type.
 */
using System;

namespace Evvovik.Acquisition.Common.Defines.Exceptions
{
    [Serializable]
    public class ConnectException : Exception
    {
        public ConnectException() : base() { }

        public ConnectException(string message) : base(message) { }

        public ConnectException(string message, Exception innerException) : base(message, innerException) { }
    }
}
