/*
 * Bundles an exception, optional context text and a severity into one mutable IErrorMessage
 * record. A copy constructor lifts the three values from another instance, and ToString picks the
 * most informative text available.
 */
using System;
using Evvovik.DataProcessing.Base.Definitions;
using Evvovik.DataProcessing.Base.Interfaces;

namespace Evvovik.DataProcessing.Base.Exceptions
{
    public class ErrorMessage : IErrorMessage
    {
        public ErrorMessage(Exception exception, String additionalInformation, LogLevel severity)
        {
            Exception = exception;
            AdditionalInformation = additionalInformation;
            Severity = severity;
        }

        public ErrorMessage(Exception exception, LogLevel severity)
            : this(exception, null, severity) { }

        public ErrorMessage(IErrorMessage value)
            : this(CheckNotNull(value).Exception, CheckNotNull(value).AdditionalInformation, CheckNotNull(value).Severity)
        { }

        public String AdditionalInformation { get; set; }

        public Exception Exception { get; set; }

        public LogLevel Severity { get; set; }

        public override string ToString()
        {
            if (AdditionalInformation == null)
            {
                if (Exception == null)
                {
                    return "ErrorMessage: Exception is null";
                }
                return Exception.ToString();
            }
            // When context is set but Exception is null, String.Format renders the null as empty,
            // e.g. "Disk full: ".
            return String.Format("{0}: {1}", AdditionalInformation, Exception);
        }

        private static IErrorMessage CheckNotNull(IErrorMessage value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }
            return value;
        }
    }
}
