/*
 * Signals a failure while creating a volume slice, tagged with the technical
 * VolumeSlicingException status code and a default message for null.
 */
using System;

namespace Evvovik.Phobos.Common.ExceptionHandling
{
    public sealed class VolumeSlicingException : StatusCodeException
    {
        public VolumeSlicingException(string message, Exception innerException = null)
            : base(
                StatusCodes.StatusCode.Technical.VolumeSlicingException,
                message ?? "Unknown exception creating a volume slice",
                innerException)
        {
        }
    }
}
