/*
 * Handles a reference-type message from an optional sender and returns a message of that same
 * type.
 */
namespace Evvovik.Acquisition.Common.Defines.Communication
{
    public interface IMessageHandler
    {
        T Handle<T>(T message, string sender = null) where T : class;
    }
}
