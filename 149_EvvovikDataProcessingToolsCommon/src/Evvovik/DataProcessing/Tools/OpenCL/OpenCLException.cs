/*
 * Exception for failed OpenCL calls that keeps the native status code and adds its integer value
 * to the message, in the form "message (StatusCode: N)".
 */
using System;

namespace Evvovik.DataProcessing.Tools.OpenCL
{
    public sealed class OpenCLException : Exception
    {
        #region Constructors and destructor

        public OpenCLException(string message, StatusCode statusCode) : base(String.Format("{0} (StatusCode: {1})", message, (int) statusCode))
        {
            StatusCode = statusCode;
        }

        public OpenCLException(string message, StatusCode statusCode, Exception innerException) : base(String.Format("{0} (StatusCode: {1})", message, (int) statusCode), innerException)
        {
            StatusCode = statusCode;
        }

        #endregion

        #region Properties

        public StatusCode StatusCode { get; }

        #endregion
    }
}
