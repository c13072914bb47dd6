using System;

namespace Evvovik.Api.AppServices.V5.Types.RemoteLogging
{
    /// <summary>
    /// Provides remote logging informations
    /// </summary>
    public class RemoteLoggingEvent
    {
        /// <summary>
        /// Contains the normal message
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// Contains the error severity
        /// </summary>
        public RemoteLoggingSeverity Severity { get; set; }

        /// <summary>
        /// Contains the timestamp
        /// </summary>
        public DateTime TimeStamp { get; set; } = DateTime.Now;
    }
}
