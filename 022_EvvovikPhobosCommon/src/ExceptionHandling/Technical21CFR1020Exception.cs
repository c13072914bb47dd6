/*
 * Reports technical 21CFR1020 quality check failures. The public constructor always uses the
 * QualityCheck21CFR1020Exception code; the protected one lets subclasses pass their own code, with
 * a fixed message and no inner exception.
 */
using System;

namespace Evvovik.Phobos.Common.ExceptionHandling
{
    public class Technical21CFR1020Exception : StatusCodeException
    {
        public Technical21CFR1020Exception(string message, Exception innerException = null)
            : base(
                StatusCodes.StatusCode.Technical.QualityCheck21CFR1020Exception,
                message ?? "Unknown technical 21CFR1020 quality check exception",
                innerException)
        {
        }

        protected Technical21CFR1020Exception(StatusCodes.StatusCode code)
            : base(code, "Unknown technical 21CFR1020 quality check exception")
        {
        }
    }
}
