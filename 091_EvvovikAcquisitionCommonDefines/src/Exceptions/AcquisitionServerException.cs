/*
 * Exception that carries an integer ErrorCode and optional ErrorDetails alongside the message.
 * Constructors either take these values directly, unpack an AcquisitionServerError, or set the
 * code to EC_GENERAL_ERROR when only a message is given. ErrorDetails stays null in every
 * constructor without a details argument. GetObjectData and the protected constructor carry both
 * properties through runtime serialization under matching keys.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace Evvovik.Acquisition.Common.Defines.Exceptions
{
    [Serializable]
    public class AcquisitionServerException : Exception
    {
        /// <summary>
        /// Reads members of error, so a null argument raises NullReferenceException before the base
        /// constructor runs.
        /// </summary>
        public AcquisitionServerException(AcquisitionServerError error) :
            this(error.ErrorCode, error.ErrorMessage, error.ErrorDetails)
        { }

        public AcquisitionServerException(string message)
            : base(message)
        {
            this.ErrorCode = AcqSrvErrorCodes.EC_GENERAL_ERROR;
        }

        public AcquisitionServerException(int errorCode, string message,
                                          string details, Exception innerException)
            : base(message, innerException)
        {
            this.ErrorCode = errorCode;
            this.ErrorDetails = details;
        }

        public AcquisitionServerException(int errorCode, string message,
                                          string errorDetails) :
                                              base(message)
        {
            this.ErrorCode = errorCode;
            this.ErrorDetails = errorDetails;
        }

        public AcquisitionServerException(int errorCode, string message,
                                          Exception innerException)
            : base(message, innerException)
        {
            this.ErrorCode = errorCode;
        }

        public AcquisitionServerException(int errorCode, string message)
            : base(message)
        {
            this.ErrorCode = errorCode;
        }

        /// <summary>
        /// Get-only, so the value set by the constructor cannot change later.
        /// </summary>
        public int ErrorCode { get; }
        public string ErrorDetails { get; }

        #region Serializable

        protected AcquisitionServerException(SerializationInfo info,
                                             StreamingContext ctxt) :
                                                 base(info, ctxt)
        {
            // These keys must match those in GetObjectData. Renaming one on either side makes
            // deserialization throw SerializationException.
            this.ErrorCode = info.GetInt32("ErrorCode");
            this.ErrorDetails = info.GetString("ErrorDetails");
        }

        [SecurityPermissionAttribute(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public override void GetObjectData(SerializationInfo info,
                                           StreamingContext context)
        {
            info.AddValue("ErrorCode", ErrorCode);
            info.AddValue("ErrorDetails", ErrorDetails);

            // The base call is still needed after the two custom values, so that message, inner
            // exception and stack trace survive serialization.
            base.GetObjectData(info, context);
        }
        #endregion
    }
}
