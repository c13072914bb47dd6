/*
 * Reports technical Uk quality check failures. The public constructor always uses the
 * QualityCheckUkException code; the protected one lets subclasses supply their own code, with a
 * fixed message and no inner exception.
 */
using System;

namespace Evvovik.Phobos.Common.ExceptionHandling
{
    public class TechnicalUkException : StatusCodeException
    {
        public TechnicalUkException(string message, Exception innerException = null)
            : base(
                StatusCodes.StatusCode.Technical.QualityCheckUkException,
                message ?? "Unknown technical Uk quality check exception",
                innerException)
        {
        }

        protected TechnicalUkException(StatusCodes.StatusCode code)
            : base(code, "Unknown technical Uk quality check exception")
        {
        }
    }
}
