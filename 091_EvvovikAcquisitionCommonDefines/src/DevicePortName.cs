namespace Evvovik.Acquisition.Common.Defines
{
    /// <summary>
    /// These are identifiers used to pick a port, not port numbers. NetApi uses 1 to 3, DeviceApi
    /// 10 to 12.
    /// </summary>
    public enum DevicePortName
    {
        /// <summary>
        /// Main NetApi interface
        /// </summary>
        TCP_NETAPI_MAIN_PORT = 1,
        /// <summary>
        /// Status Channel NetApi
        /// </summary>
        TCP_NETAPI_STATUS_PORT = 2,
        /// <summary>
        /// Provides access to the UDP Port for either, sending to AcqSrv or receiving form AcqSrv;
        /// </summary>
        TCP_NETAPI_UDP_PORT = 3,
        /// <summary>
        /// Provides access to the Main Device API 
        /// </summary>
        TCP_DEVICEAPI_MAIN_PORT = 10,
        /// <summary>
        /// Provides access to the Status Chanel of the Device API
        /// </summary>
        TCP_DEVICEAPI_STATUS_PORT = 11,
        /// <summary>
        /// Provides access to the the Device API web interface
        /// </summary>
        TCP_DEVICEAPI_HTTP_PORT = 12
    }
}
