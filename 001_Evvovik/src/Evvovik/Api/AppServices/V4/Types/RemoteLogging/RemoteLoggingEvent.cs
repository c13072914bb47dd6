/*
 * Holds one log message together with its severity and a timestamp.
 */
using System;

namespace Evvovik.Api.AppServices.V4.Types.RemoteLogging
{
    public class RemoteLoggingEvent
    {
        public string Message { get; set; }

        public RemoteLoggingSeverity Severity { get; set; }

        /// <summary>
        /// Defaults to the UTC time when the object is constructed, unless the setter overwrites
        /// it.
        /// </summary>
        public DateTime TimeStamp { get; set; } = DateTime.UtcNow;
    }
}
