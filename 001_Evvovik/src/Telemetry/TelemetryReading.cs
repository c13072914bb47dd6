/*
 * Records one labelled reading with an id and a timestamp through Get and Set pairs that neither
 * check nor convert their values.
 */
using System;

namespace Telemetry
{
    public sealed class TelemetryReading
    {
        private Guid id;
        private string label;
        /// <summary>
        /// Defaults to DateTime.MinValue, and the setter keeps whatever DateTimeKind it is given.
        /// </summary>
        private DateTime timestamp;

        public Guid GetId()
        {
            return id;
        }

        public void SetId(Guid value)
        {
            id = value;
        }

        public string GetLabel()
        {
            return label;
        }

        public void SetLabel(string value)
        {
            label = value;
        }

        public DateTime GetTimestamp()
        {
            return timestamp;
        }

        public void SetTimestamp(DateTime value)
        {
            timestamp = value;
        }
    }
}
