/*
 * Holds a message body with its sender, a Tag severity and a correlation Guid, each behind a Get
 * and Set pair that stores and returns values unchanged.
 */
using System;
using App.Common;

namespace Messaging
{
    public class MessageEnvelope
    {
        private string body;
        /// <summary>
        /// Stays Guid.Empty until SetCorrelationId is called, since the class has no constructor
        /// that assigns it.
        /// </summary>
        private Guid correlationId;
        private Tag severity;
        private string sender;

        public string GetBody()
        {
            return body;
        }

        public void SetBody(string value)
        {
            body = value;
        }

        public Guid GetCorrelationId()
        {
            return correlationId;
        }

        public void SetCorrelationId(Guid value)
        {
            correlationId = value;
        }

        public Tag GetSeverity()
        {
            return severity;
        }

        public void SetSeverity(Tag value)
        {
            severity = value;
        }

        public string GetSender()
        {
            return sender;
        }

        public void SetSender(string value)
        {
            sender = value;
        }
    }
}
