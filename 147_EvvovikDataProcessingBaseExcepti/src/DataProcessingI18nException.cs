/*
 * Carries two texts for one processing failure: the technical message passed to the base exception
 * and a separate DisplayMessage meant for display. DisplayMessage is written and read back
 * alongside the base state during serialization.
 */
using System;
using System.Runtime.Serialization;

namespace Evvovik.DataProcessing.Base.Exceptions {
    [Serializable]
    public class DataProcessingI18nException : DataProcessingException {
        public DataProcessingI18nException(string message, string displayMessage)
            : base(message) {
            DisplayMessage = displayMessage;
        }

        public DataProcessingI18nException(string message, string displayMessage, Exception innerException)
            : base(message, innerException) {
            DisplayMessage = displayMessage;
        }

        protected DataProcessingI18nException(SerializationInfo info, StreamingContext context)
            : base(info, context) {
            // The key must match the one written in GetObjectData, or GetString throws because no
            // entry exists.
            DisplayMessage = info.GetString("DisplayMessage");
        }

        public string DisplayMessage { get; protected set; }

        public override void GetObjectData(SerializationInfo info, StreamingContext context) {
            base.GetObjectData(info, context);
            info.AddValue("DisplayMessage", DisplayMessage);
        }
    }
}
