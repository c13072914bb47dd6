/*
 * Carries one log message with its severity and timestamp.
 */
using System;

namespace Evvovik.Api.AppServices.Latest.Types.RemoteLogging
{
    public class RemoteLoggingEvent
    {
        public string Message { get; set; }
        public RemoteLoggingSeverity Severity { get; set; }
        /// <summary>
        /// Set to local time, not UTC, when the event is constructed, unless assigned later.
        /// </summary>
        public DateTime TimeStamp { get; set; } = DateTime.Now;
    }
}
