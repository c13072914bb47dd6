/*
 * Reports technical DIN 6868 quality check failures. The public constructor always uses the
 * QualityCheckDin6868Exception code; the protected one lets subclasses pass their own code, with a
 * fixed message and no inner exception.
 */
using System;

namespace Evvovik.Phobos.Common.ExceptionHandling
{
    public class TechnicalDin6868Exception : StatusCodeException
    {
        public TechnicalDin6868Exception(string message, Exception innerException = null)
            : base(
                StatusCodes.StatusCode.Technical.QualityCheckDin6868Exception,
                message ?? "Unknown technical DIN6868 quality check exception",
                innerException)
        {
        }

        protected TechnicalDin6868Exception(StatusCodes.StatusCode code)
            : base(code, "Unknown technical DIN6868 quality check exception")
        {
        }
    }
}
