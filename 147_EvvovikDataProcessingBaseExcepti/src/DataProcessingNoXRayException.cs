using System;
using System.Runtime.Serialization;

namespace Evvovik.DataProcessing.Base.Exceptions
{
    /// <summary>
    /// This exception indicates that the data model that has been provided doesn't contain any XRay data. It happens frequently that
    /// the self developed store doesn't create an empty xray phase to store data inside. Therefore this exception might be thrown in that case.
    /// </summary>
    [Serializable]
    public class DataProcessingNoXRayException : DataProcessingException
    {
        /// <summary>Initializes a new instance of the <see cref="DataProcessingNoXRayException" /> class.</summary>
        /// <param name="message">The message that describes the error.</param>
        public DataProcessingNoXRayException(string message) : base(message)
        {
        }

        /// <summary>Initializes a new instance of the <see cref="DataProcessingNoXRayException"/> class.</summary>
        public DataProcessingNoXRayException()
        {
        }

        /// <summary>Initializes a new instance of the <see cref="DataProcessingNoXRayException"/> class.</summary>
        /// <param name="message">The message that describes the error.</param><param name="innerException">The exception that is the cause of the current exception,
        /// or a null reference if no inner exception is specified.</param>
        public DataProcessingNoXRayException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>Initializes a new instance of the <see cref="T:System.Exception" /> class with serialized data.</summary>
        /// <param name="info">The <see cref="T:System.Runtime.Serialization.SerializationInfo" /> that holds the serialized object data about the exception being thrown.</param>
        /// <param name="context">The <see cref="T:System.Runtime.Serialization.StreamingContext" /> that contains contextual information about the source or destination.</param>
        protected DataProcessingNoXRayException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
