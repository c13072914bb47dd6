using System;

namespace Evvovik.Phobos.Common.ExceptionHandling
{
    /// <summary>
    /// The public constructor always reports the Evvovik quality check code; subclasses may choose
    /// another.
    /// </summary>
    public class TechnicalEvvovikException : StatusCodeException
    {
        public TechnicalEvvovikException(string message, Exception innerException = null)
            : base(
                StatusCodes.StatusCode.Technical.QualityCheckEvvovikException,
                message ?? "Unknown technical Evvovik quality check exception",
                innerException)
        {
        }

        /// <summary>
        /// Protected so subclasses can report a different code with the same fixed message.
        /// </summary>
        protected TechnicalEvvovikException(StatusCodes.StatusCode code)
            : base(code, "Unknown technical Evvovik quality check exception")
        {
        }
    }
}
