using System;

namespace Evvovik.DeviceManager.API.V1.Xray.Connection
{
    /// <summary>
    /// Interface for checking Connection State of a Connection
    /// </summary>
    public interface ISidexisConnection
    {
        /// <summary>The state of the connection has changed</summary>
        event Action<StateChange> StateChanged;

        /// <summary>
        /// Gets the current state of the Connection
        /// </summary>
        ConnectionState CurrentState { get; }
    }
}
