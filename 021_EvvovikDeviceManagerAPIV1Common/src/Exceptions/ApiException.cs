namespace Evvovik.DeviceManager.API.V1.Common.Exceptions
{
    using System;

    /// <summary>
    /// Represents an API exception object that can be returned to Dapper.
    /// This object provides an error code and optional warning/error content
    /// that can be displayed by Dapper
    /// </summary>
    public class ApiException : Exception
    {
        /// <summary>
        /// Default constructor.
        /// </summary>
        public ApiException()
        {
        }

        /// <summary>
        /// Constructor with an error code and message.
        /// </summary>
        /// <param name="errorCode">The error code of the exception.</param>
        /// <param name="message">The error message.</param>
        public ApiException(int errorCode, string message)
            : base(message)
        {
            this.ErrorCode = errorCode;
        }

        /// <summary>
        /// Constructor with an error code, message and optional error content object. The error content object will be serialized and sent to the caller.
        /// </summary>
        /// <param name="errorCode">The error code of the exception.</param>
        /// <param name="message">The error message.</param>
        /// <param name="errorContent">The additional error content object.</param>
        public ApiException(int errorCode, string message, object errorContent = null)
            : base(message)
        {
            // When only errorCode and message are passed, C# picks the two-parameter constructor,
            // leaving ErrorContent null.
            this.ErrorCode = errorCode;
            this.ErrorContent = errorContent;
        }

        /// <summary>
        /// Constructor with an inner exception, error code, message and optional error content object. The error content object will be serialized and sent to the caller.
        /// </summary>
        /// <param name="inner">The inner exception.</param>
        /// <param name="errorCode">The error code of the exception.</param>
        /// <param name="message">The error message.</param>
        /// <param name="errorContent">The additional error content object.</param>
        public ApiException(Exception inner, int errorCode, string message, object errorContent = null)
            : base(message, inner)
        {
            // ErrorContent has a private setter, so it is fixed once built; ErrorCode stays
            // settable.
            this.ErrorCode = errorCode;
            this.ErrorContent = errorContent;
        }

        /// <summary>
        /// Gets or sets the error code of the exception.
        /// </summary>
        public int ErrorCode { get; set; }

        /// <summary>
        /// Gets the error content object.
        /// </summary>
        public object ErrorContent { get; private set; }
    }
}
