/*
 * Message subtype that also records a sender name, which can be reassigned after construction,
 * unlike ClientId.
 */
namespace Evvovik.Acquisition.Common.Defines.Communication
{
    public class MessageExt : Message
    {  
        public MessageExt(Command command, object data, string clientId, string sender) : base(command, data, clientId)
        {
            Sender = sender;
        }

        public string Sender { get; set; }
    }
}
