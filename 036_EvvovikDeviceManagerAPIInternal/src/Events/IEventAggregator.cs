namespace Evvovik.DeviceManager.API.Internal.Events
{
    /// <summary>
    /// Defines the event aggregator for the event publishing and subscription
    /// </summary>
    public interface IEventAggregator
    {
        /// <summary>
        /// Gets the single instance of an event.
        /// </summary>
        /// <typeparam name="TEventType">Type of the event.</typeparam>
        /// <returns>event class.</returns>
        TEventType GetEvent<TEventType>() where TEventType : IEvent, new();
    }
}
