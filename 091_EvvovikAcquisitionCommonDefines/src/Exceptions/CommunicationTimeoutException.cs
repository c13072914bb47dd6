/*
 * Plain Exception subtype with empty, message and message-plus-inner constructors, told apart from
 * others only by its type when caught.
 */
using System;

namespace Evvovik.Acquisition.Common.Defines.Exceptions
{
    [Serializable]
    public class CommunicationTimeoutException : Exception
    {
        public CommunicationTimeoutException() : base() { }

        public CommunicationTimeoutException(string message) : base(message) { }

        public CommunicationTimeoutException(string message, Exception innerException) : base(message, innerException) { }
    }
}
