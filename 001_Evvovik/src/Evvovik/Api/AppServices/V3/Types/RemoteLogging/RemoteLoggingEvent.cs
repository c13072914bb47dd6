/*
 * Models one log entry meant for remote sending: a message, a RemoteLoggingSeverity level and a
 * timestamp.
 */
#nullable enable

using System;

namespace Evvovik.Api.AppServices.V3.Types.RemoteLogging
{
    public class RemoteLoggingEvent
    {
        #region Fields

        private string? _message;
        private RemoteLoggingSeverity _severity;
        private DateTime _timeStamp;

        #endregion

        #region Properties

        public string? Message
        {
            get => _message;
            set => _message = value;
        }

        public RemoteLoggingSeverity Severity
        {
            get => _severity;
            set => _severity = value;
        }

        public DateTime TimeStamp
        {
            get => _timeStamp;
            set => _timeStamp = value;
        }

        #endregion

        #region Constructor

        public RemoteLoggingEvent()
        {
            // Stamping with UtcNow at construction gives every event a UTC creation time by
            // default. Assigning TimeStamp afterwards, for example from received data, replaces
            // that time.
            _timeStamp = DateTime.UtcNow;
        }

        #endregion
    }
}
