using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using Prism.Events;

namespace Evvovik.DeviceManager.API.Internal.Events
{
    /// <summary>
    /// Event pair is used to map internal event to prism event.
    /// </summary>
    internal struct EventPair
    {
        /// <summary>
        /// Internal Devman event. <see cref="Event"/> and <see cref="Event{TPayload}"/>.
        /// </summary>
        public IEvent DmEvent;

        /// <summary>
        /// Mapped prism event that are encapsulated and backed up by the internal devman events. <see cref="Prism.Events.PubSubEvent"/> and <see cref="Prism.Events.PubSubEvent{TPayload}"/>.
        /// </summary>
        public EventBase PrismEvent;
    }

    /// <summary>
    /// Event mapper that maps prism events to DevMan events. All events are Event singletons.
    /// </summary>
    public class EventMapper
    {
        /// <summary>
        /// Lazy singleton shared by all aggregators; its creation is not locked.
        /// </summary>
        private static EventMapper _instance;
        private readonly object _syncAccess;
        private readonly Dictionary<Type, EventPair> _eventMapping = new Dictionary<Type, EventPair>();

        private EventMapper()
        {
            _syncAccess = new object();
        }

        /// <summary>
        /// Gets the singleton instance.
        /// </summary>
        /// <returns>Event mapper instance.</returns>
        public static EventMapper GetInstance()
        {
            // Two threads calling this first at the same moment could each create a mapper and
            // lose mappings.
            return _instance ?? (_instance = new EventMapper());
        }

        /// <summary>
        /// Gets the backed up prism event to an Event.
        /// </summary>
        /// <param name="dmEvent">Event that has a backup event.</param>
        /// <returns>prism event.</returns>
        internal EventBase GetPrismEvent(IEvent dmEvent)
        {
            lock (_syncAccess)
            {
                // An event type never obtained through GetEvent is mapped here on first use.
                var dmType = dmEvent.GetType();
                if (!_eventMapping.ContainsKey(dmType))
                {
                    EventPair eventPair;
                    eventPair.DmEvent = dmEvent;
                    eventPair.PrismEvent = (EventBase)typeof(EventMapper)
                        .GetMethod(nameof(CreateMappedEvent), BindingFlags.NonPublic | BindingFlags.Static)
                        .MakeGenericMethod(dmType)
                        .Invoke(null, new object[] { SynchronizationContext.Current });
                    _eventMapping.Add(dmType, eventPair);
                }

                return _eventMapping[dmType].PrismEvent;
            }
        }

        /// <summary>
        /// Gets the Event with a backup of a Prism event for an internal usage.
        /// </summary>
        /// <typeparam name="TDmType">Event that has a Prism event backup.</typeparam>
        /// <param name="syncContext">Sync context for thread handling, normally UI-Thread</param>
        /// <returns>Event.</returns>
        public IEvent GetEvent<TDmType>(SynchronizationContext syncContext)
            where TDmType : IEvent
        {
            lock (_syncAccess)
            {
                // The first request for a type fixes its Prism event and sync context; later
                // aggregators get the same pair.
                if (!this._eventMapping.ContainsKey(typeof(TDmType)))
                {
                    EventPair eventPair;
                    // Requires a public parameterless constructor, which the new() constraint on
                    // the aggregator ensures.
                    eventPair.DmEvent = (IEvent)Activator.CreateInstance(typeof(TDmType));
                    eventPair.PrismEvent = CreateMappedEvent<TDmType>(syncContext);
                    this._eventMapping.Add(typeof(TDmType), eventPair);
                }

                // Returns the stored instance, so all callers share one event object per type.
                return this._eventMapping[typeof(TDmType)].DmEvent;
            }
        }

        internal static EventBase CreateMappedEvent<TDmType>(SynchronizationContext syncContext)
        {
            // Reads only the direct base type; an event two levels below Event<T> would map to the
            // non-generic PubSubEvent.
            var dmEventGenericArguments = (typeof(TDmType)).BaseType?.GetGenericArguments();
            Type prismTemplate = typeof(PubSubEvent);
            // Event<T> has one generic argument, so it gets PubSubEvent<T>; a plain Event has none
            // and gets PubSubEvent.
            if (dmEventGenericArguments != null && dmEventGenericArguments.Length != 0)
            {
                var genericPayloadType = dmEventGenericArguments[0];
                prismTemplate = typeof(PubSubEvent<>).MakeGenericType(genericPayloadType);
            }

            // The type must match the cast in Event and Event<TPayload>, or publishing throws.
            EventBase prismEvent = (EventBase)Activator.CreateInstance(prismTemplate);
            //// manual inject of events
            prismEvent.SynchronizationContext = syncContext;
            return prismEvent;
        }
    }

    /// <summary>
    /// <see cref="Prism.Regions.IRegionManager"/> wait for this event e.g. <see cref="Prism.Regions.IRegionManager"/> for modal dialog.
    /// </summary>
    public class ModalDialogRegisteredEvent : Event<bool> { }
    /// <summary>
    /// Event that publish open device list with no payload.
    /// </summary>
    public class OnOpenDeviceList : Event { }

    /// <summary>
    /// Event that publish open settings list with no payload.
    /// </summary>
    public class OpenSettingsViewEvent : Event { }

    /// <summary>
    /// Wait for overlay registered event <see cref="Prism.Regions.IRegionManager"/>.
    /// </summary>
    public class OverlayRegisteredEvent : Event<bool> { }

    /// <summary>
    /// Event that publish window mode toggle with no payload.
    /// </summary>
    public class WindowModeToggleEvent : Event { }
}
