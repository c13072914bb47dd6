/*
 * Defines a serializable exception for data-processing failures, with the usual constructors for a
 * message, a wrapped inner cause, or neither.
 */
using System;
using System.Runtime.Serialization;

namespace Evvovik.DataProcessing.Base.Exceptions
{
    [Serializable]
    public class DataProcessingException : Exception
    {
        public DataProcessingException(string message)
            : base(message)
        {
        }

        public DataProcessingException()
        {
        }

        public DataProcessingException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Rebuilds the exception from serialized data, so that runtime serialization of the type
        /// keeps working.
        /// </summary>
        protected DataProcessingException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
