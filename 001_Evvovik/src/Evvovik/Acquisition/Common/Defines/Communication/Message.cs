/*
 * Carries a command, an untyped payload and a client id as one serialisable object, and the
 * payload is read back through GetTypedData. MessageExt adds a settable sender name on top of the
 * same three values.
 */
using System;
using System.Linq;
using System.Text;

namespace Evvovik.Acquisition.Common.Defines.Communication
{
    [Serializable]
    public class Message : IMessage
    {
        ///<summary>
        /// Aktion die ausgeführt werden soll
        ///</summary>
        public Command Command { get; set; }

        public Object Data { get; set; }


        public String ClientId { get; private set; }

        public Message(Command command, Object data, String clientId)
        {
            this.Command = command;
            this.Data = data;
            this.ClientId = clientId;
        }

        /// <summary>
        /// Returns default(T) when Data is null or of another type, so a missing payload and a
        /// mismatched one look the same: Data = 5 with T = string gives null, and with T = int
        /// gives 5.
        /// </summary>
        public T GetTypedData<T>()
        {
            if (!(this.Data is T))
                return default(T);
            return (T)this.Data;
        }

        /// <summary>
        /// Command and ClientId each end with a line break, so the text spans two lines before the
        /// Data part, which is left out when Data is null.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("Command: " + this.Command.ToString());
            sb.AppendLine(" | ClientId: \"" + this.ClientId + "\"");

            if (this.Data != null)
                sb.Append(" | Data: " + this.Data.ToString());

            return sb.ToString();
        }
    }

    public class MessageExt : Message
    {
        public MessageExt(Command command, Object data, String clientId, String sender) : base(command, data, clientId)
        {
            this.Sender = sender;
        }

        public String Sender { get; set; }
    }


}
