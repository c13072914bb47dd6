namespace Evvovik.DeviceManager.API.Internal.Events
{
    /// <summary>
    /// Marks the Device Manager's own events, which the EventAggregator maps to Prism events.
    /// </summary>
    public interface IEvent
    {
    }
}
