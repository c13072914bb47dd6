namespace Evvovik.DeviceManager.API.V1.Common.PluginServices
{
    using System.Collections.Generic;

    /// <summary>
    /// Device action which is also supporting PRIRAVEX-Credentials
    /// </summary>
    public interface ISupportsPriravexDeviceAction
    {
        /// <summary>
        /// Devices which has to be available in the context menu
        /// </summary>
        IEnumerable<string> DeviceTypes { get; }
    }
}
