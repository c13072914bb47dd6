/*
 * Immutable record of one connection transition, passed to ISidexisConnection.StateChanged
 * listeners with the previous and the new ConnectionState.
 */
namespace Evvovik.DeviceManager.API.V1.Xray.Connection
{
     public class StateChange
    {
        public StateChange(ConnectionState oldState, ConnectionState newState)
        {
            OldState = oldState;
            NewState = newState;
        }

        public ConnectionState OldState { get; }

        public ConnectionState NewState { get; }
    }
}
