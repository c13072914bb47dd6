namespace Evvovik.DeviceManager.API.V1.Common.Interactivity
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Provides an exception for attempts to overlay a window multiple times.
    /// </summary>
    [Serializable]
    public class DuplicateOverlayException : Exception
    {
        /// <summary>
        /// The default constructor.
        /// </summary>
        public DuplicateOverlayException()
        {
        }

        /// <summary>
        /// A constructor taking a message.
        /// </summary>
        /// <param name="message">The message of the exception.</param>
        public DuplicateOverlayException(string message) : base(message)
        {
        }

        /// <summary>
        /// A constructor that takes a message and an inner exception.
        /// </summary>
        /// <param name="message">The message of the exception.</param>
        /// <param name="innerException">The inner exception.</param>
        public DuplicateOverlayException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <inheritdoc />
        protected DuplicateOverlayException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
