/*
 * AcquisitionServerException subtype whose constructors each forward to the base constructor with
 * the same parameters. ErrorCode defaults and ErrorDetails handling therefore match the base
 * exactly. Catching it by type separates it from other server errors.
 */
using System;
using System.Runtime.Serialization;

namespace Evvovik.Acquisition.Common.Defines.Exceptions
{
    public class RemoteServiceConfirmationException : AcquisitionServerException
    {
        /// <summary>
        /// A null error throws NullReferenceException inside the base constructor.
        /// </summary>
        public RemoteServiceConfirmationException(AcquisitionServerError error) :
            base(error)
        { }

        /// <summary>
        /// The base constructor sets ErrorCode to EC_GENERAL_ERROR.
        /// </summary>
        public RemoteServiceConfirmationException(string message)
            : base(message)
        { }

        public RemoteServiceConfirmationException(int errorCode, string message,
                                          string details, Exception innerException)
            : base(errorCode, message, details, innerException)
        { }

        public RemoteServiceConfirmationException(int errorCode, string message,
                                          string errorDetails) :
                                              base(errorCode, message, errorDetails)
        { }

        public RemoteServiceConfirmationException(int errorCode, string message,
                                          Exception innerException) :
                                              base(errorCode, message, innerException)
        { }

        public RemoteServiceConfirmationException(int errorCode, string message) :
                                          base(errorCode, message)
        { }

        #region Serializable

        /// <summary>
        /// Adds nothing here. The base constructor restores ErrorCode and ErrorDetails from the
        /// serialized data.
        /// </summary>
        protected RemoteServiceConfirmationException(SerializationInfo info,
                                             StreamingContext ctxt) :
                                                 base(info, ctxt)
        {
        }

        #endregion
    }
}
