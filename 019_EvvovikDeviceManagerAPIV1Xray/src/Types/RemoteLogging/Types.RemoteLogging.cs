/*
 * One log entry; TimeStamp is filled with the local time at construction unless it is set
 * afterwards.
 */
using System;

namespace Evvovik.DeviceManager.API.V1.Xray.Types.RemoteLogging
{
    public class RemoteLoggingEvent
    {
        public DateTime TimeStamp { get; set; } = DateTime.Now;
        public string Message { get; set; }
        public RemoteLoggingSeverity Severity { get; set; }
    }
}
