namespace Evvovik.DeviceManager.API.V1.Xray.Connection
{
    /// <summary>
    /// Holds Connection States
    /// </summary>
    public enum ConnectionState
    {
        /// <summary>Connecting to the Connection</summary>
        Connecting,
        /// <summary>Connected to the Connection</summary>
        Connected,
        /// <summary>Reconnect to the Connection</summary>
        Reconnecting,
        /// <summary>Not Connected to the Connection</summary>
        Disconnected
    }
}
