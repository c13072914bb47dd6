/*
 * Signals a failure to detect regions of interest, with the technical RoiDetectionException status
 * code and a default message when none is given.
 */
using System;

namespace Evvovik.Phobos.Common.ExceptionHandling
{
    public sealed class RoiDetectionException : StatusCodeException
    {
        public RoiDetectionException(string message, Exception innerException = null)
            : base(
                StatusCodes.StatusCode.Technical.RoiDetectionException,
                message ?? "Unknown exception detection regions of interest",
                innerException)
        {
        }
    }
}
