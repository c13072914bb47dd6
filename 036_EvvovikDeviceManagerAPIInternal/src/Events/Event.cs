using System;
using Prism.Events;

namespace Evvovik.DeviceManager.API.Internal.Events
{
    /// <summary>
    /// The ThreadOption which can be passed as parameter to a custom event subscription method.
    /// This option gives the possibility to handle event subscription after an external specified ThreadOption
    /// instead of the default option ThreadOption.PublisherThread.
    /// </summary>
    public enum DevManThreadOption
    {
        /// <summary>
        /// The PublisherThreadOption means that the subscriber method will be executed on the same
        /// thread as the publishing thread.
        /// </summary>
        PublisherThread,

        /// <summary>
        /// The UIThreadOption means that the subscriber method will be executed on the
        /// main UI thread.
        /// </summary>
        UIThread,

        /// <summary>
        /// The BackgroundThreadOption means that the subscriber method will be executed in
        /// a background thread.
        /// </summary>
        BackgroundThread
    }

    /// <summary>
    /// Provides a base event message
    /// </summary>
    public class Event : IEvent
    {
        /// <summary>
        /// Publishes a message on the event without any payload.
        /// Applications that subscribe to this event won't get any payload but only
        /// the information that the event was sent.
        /// E.g. for open/close events
        /// <example>
        /// new OpenSidexisExportMenu().Publish();
        /// </example>
        /// </summary>
        public virtual void Publish()
        {
            ((PubSubEvent)EventMapper.GetInstance().GetPrismEvent(this)).Publish();
        }

        /// <summary>
        /// Subscribes an action to an event.
        /// </summary>
        /// <param name="action">event that is subscribed.</param>
        public void Subscribe(Action action)
        {
            // Defaults to the publisher thread and a weak reference to the subscriber.
            Subscribe(action, DevManThreadOption.PublisherThread);
        }

        /// <summary>
        /// Subscribe an action to an event with a thread option for the publishing.
        /// </summary>
        /// <param name="action">event that is subscribed.</param>
        /// <param name="threadOption">option for synchronisation thread</param>
        public void Subscribe(Action action, DevManThreadOption threadOption)
        {
            // By default the subscriber is held weakly, so it can be collected and then stops
            // receiving the event.
            Subscribe(action, threadOption, false);
        }

        /// <summary>
        /// Subscribe an action to an event with a thread option for the publishing.
        /// </summary>
        /// <param name="action">event that is subscribed.</param>
        /// <param name="keepSubscriberReferenceAlive">
        /// Bool value if subscription is kept alive even if the listener who subscribed is dead.
        /// </param>
        public void Subscribe(Action action, bool keepSubscriberReferenceAlive)
        {
            // Keeping the reference alive holds the subscriber until it unsubscribes, which can
            // keep it in memory.
            Subscribe(action, DevManThreadOption.PublisherThread, keepSubscriberReferenceAlive);
        }

        /// <summary>
        /// Subscribe an action to an event with a thread option for the publishing.
        /// </summary>
        /// <param name="action">event that is subscribed.</param>
        /// <param name="threadOption">option for synchronisation thread.</param>
        /// <param name="keepSubscriberReferenceAlive">
        /// Bool value if subscription is kept alive even if the listener who subscribed is dead.
        /// </param>
        public virtual void Subscribe(Action action, DevManThreadOption threadOption, bool keepSubscriberReferenceAlive)
        {
            ((PubSubEvent)EventMapper.GetInstance().GetPrismEvent(this)).Subscribe(action, (ThreadOption)threadOption, keepSubscriberReferenceAlive);
        }

        /// <summary>
        /// Unsubscribe to the event.
        /// </summary>
        /// <param name="subscriber">subscriber that gets unsubscribed.</param>
        public void Unsubscribe(Action subscriber)
        {
            ((PubSubEvent)EventMapper.GetInstance().GetPrismEvent(this)).Unsubscribe(subscriber);
        }
    }

    /// <summary>
    /// Provides a base event message.
    /// </summary>
    /// <typeparam name="TPayload">Payload TPayload is used to sent a data object.</typeparam>
    public class Event<TPayload> : IEvent
    {
        /// <summary>
        /// Publishes a message on the event with an optional payload.
        /// </summary>
        /// <param name="payload">payload.</param>
        /// <example>
        /// new OpenPreferencesEvent().Publish(true);
        /// </example>
        public virtual void Publish(TPayload payload)
        {
            ((PubSubEvent<TPayload>)EventMapper.GetInstance().GetPrismEvent(this)).Publish(payload);
        }

        /// <summary>
        /// Subscribe an action to an event.
        /// </summary>
        /// <param name="action">event that is subscribed.</param>
        public void Subscribe(Action<TPayload> action)
        {
            // Defaults to the publisher thread and a weak reference to the subscriber.
            Subscribe(action, DevManThreadOption.PublisherThread);
        }

        /// <summary>
        /// Subscribe an action to an event with a thread option for the publishing.
        /// </summary>
        /// <param name="action">event that is subscribed.</param>
        /// <param name="threadOption">option for synchronisation thread</param>
        public void Subscribe(Action<TPayload> action, DevManThreadOption threadOption)
        {
            // By default the subscriber is held weakly, so it can be collected and then stops
            // receiving the event.
            Subscribe(action, threadOption, false);
        }

        /// <summary>
        /// Subscribe an action to an event with a thread option for the publishing.
        /// </summary>
        /// <param name="action">event that is subscribed.</param>
        /// <param name="keepSubscriberReferenceAlive">
        /// Bool value if subscription is kept alive even if the listener who subscribed is dead.
        /// </param>
        public void Subscribe(Action<TPayload> action, bool keepSubscriberReferenceAlive)
        {
            // Keeping the reference alive holds the subscriber until it unsubscribes, which can
            // keep it in memory.
            Subscribe(action, DevManThreadOption.PublisherThread, keepSubscriberReferenceAlive);
        }

        /// <summary>
        /// Subscribe an action to an event with a thread option for the publishing.
        /// </summary>
        /// <param name="action">event that is subscribed.</param>
        /// <param name="threadOption">option for synchronisation thread.</param>
        /// <param name="keepSubscriberReferenceAlive">
        /// Bool value if subscription is kept alive even if the listener who subscribed is dead.
        /// </param>
        public virtual void Subscribe(Action<TPayload> action, DevManThreadOption threadOption, bool keepSubscriberReferenceAlive)
        {
            ((PubSubEvent<TPayload>)EventMapper.GetInstance().GetPrismEvent(this)).Subscribe(action, (ThreadOption)threadOption, keepSubscriberReferenceAlive);
        }

        /// <summary>
        /// Unsubscribe to the event.
        /// </summary>
        /// <param name="subscriber">subscriber that gets unsubscribed.</param>
        public void Unsubscribe(Action<TPayload> subscriber)
        {
            ((PubSubEvent<TPayload>)EventMapper.GetInstance().GetPrismEvent(this)).Unsubscribe(subscriber);
        }
    }
}
