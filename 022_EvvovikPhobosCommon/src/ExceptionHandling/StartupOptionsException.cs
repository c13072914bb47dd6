/*
 * Signals invalid startup options with the technical StartupOptionsException status code,
 * substituting a default message when the caller passes null.
 */
using System;

namespace Evvovik.Phobos.Common.ExceptionHandling
{
    public sealed class StartupOptionsException : StatusCodeException
    {
        public StartupOptionsException(string message, Exception innerException = null)
            : base(
                StatusCodes.StatusCode.Technical.StartupOptionsException,
                message ?? "Invalid startup options",
                innerException)
        {
        }
    }
}
