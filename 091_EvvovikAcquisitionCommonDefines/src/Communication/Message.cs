/*
 * A serializable message that carries a command, an untyped payload and the sending client's id.
 * GetTypedData reads the payload back as a requested type, and ToString renders all three parts as
 * text.
 */
using System;
using System.Text;

namespace Evvovik.Acquisition.Common.Defines.Communication
{
    [Serializable]
    public class Message : IMessage
    {
        public Command Command { get; set; }

        public object Data { get; set; }

        public string ClientId { get; private set; }

        public Message(Command command, object data, string clientId)
        {
            Command = command;
            Data = data;
            ClientId = clientId;
        }

        public T GetTypedData<T>()
        {
            // Returns default(T), which is null for reference types and zero for value types, when
            // Data is null or of another type, rather than throwing.
            return Data is T ? (T) Data : default(T);
        }

        public override string ToString()
        {
            StringBuilder s = new StringBuilder();
            s.AppendLine("Command: " + Command.ToString());
            s.AppendLine(" | ClientId: \"" + ClientId + "\"");
            if (Data != null)
            {
                s.Append(" | Data: " + Data.ToString());
            }
            return s.ToString();
        }
    }
}
