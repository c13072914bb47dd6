/*
 * Base for exceptions carrying a StatusCode; the protected internal constructor limits creation to
 * subclasses and this assembly, and a null message gets a default.
 */
using System;
using Evvovik.Phobos.Common.StatusCodes;

namespace Evvovik.Phobos.Common.ExceptionHandling
{
    public class StatusCodeException : Exception
    {
        protected internal StatusCodeException(StatusCode code, string message = null, Exception innerException = null)
            : base(message ?? "Unknown status code exception", innerException)
        {
            this.Code = code;
        }

        public StatusCode Code { get; }
    }
}
