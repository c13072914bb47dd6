/*
 * Contract for a mutable error record: an exception, optional extra text and a LogLevel severity.
 */
using System;
using Evvovik.DataProcessing.Base.Definitions;

namespace Evvovik.DataProcessing.Base.Interfaces
{
    public interface IErrorMessage
    {
        String AdditionalInformation { get; set; }
        Exception Exception { get; set; }
        LogLevel Severity { get; set; }
    }
}
