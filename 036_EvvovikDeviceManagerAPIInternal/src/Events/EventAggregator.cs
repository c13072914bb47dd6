using System.Threading;

namespace Evvovik.DeviceManager.API.Internal.Events
{
    /// <summary>
    /// Provides the event aggregator for the event publishing and subscription
    /// </summary>
    public class EventAggregator : IEventAggregator
    {
        /// <summary>
        /// The UI-thread and background options rely on this context.
        /// </summary>
        private readonly SynchronizationContext _syncContext;

        /// <summary>
        /// Initializes a new instance of the <see cref="EventAggregator"/> class.
        /// </summary>
        public EventAggregator()
        {
            // Captures the context of the constructing thread; it is null when built outside a UI
            // thread, so create the aggregator on the UI thread.
            this._syncContext = SynchronizationContext.Current;
        }

        /// <summary>
        /// Encapsulates an Event with the Prism event.
        /// </summary>
        /// <typeparam name="TEventType">Event that is encapsulated.</typeparam>
        /// <returns>event class.</returns>
        public TEventType GetEvent<TEventType>() where TEventType : IEvent, new() => (TEventType)EventMapper.GetInstance().GetEvent<TEventType>(this._syncContext);
    }
}
