using System.Collections.Generic;
using Evvovik.DeviceManager.API.Internal.DeviceManagement;
using Evvovik.DeviceManager.API.V1.Common.PluginServices;

namespace Evvovik.DeviceManager.API.Internal
{
    /// <summary>
    /// Registrar interface that gets responses from plugins.
    /// </summary>
    public interface IPluginRegistrar
    {
        /// <summary>
        /// Gets all main categories from registrants
        /// </summary>
        /// <returns>List of main categories</returns>
        IEnumerable<IMainCategory> GetMainCategories();

        /// <summary>
        /// Gets a list of non-expert device actions.
        /// </summary>
        /// <param name="deviceType">device type like xray or intraoral.</param>
        /// <returns>list of non-expert device actions.</returns>
        IEnumerable<IDeviceAction> GetNonExpertDeviceActions(string deviceType);

        /// <summary>
        /// Gets a list of device actions.
        /// </summary>
        /// <param name="deviceType">device type like xray or intraoral.</param>
        /// <returns>list of device actions.</returns>
        IEnumerable<IDeviceAction> GetExpertDeviceActions(string deviceType);

        /// <summary>
        /// Gets the device registration devman registrar actions from devman registrar.
        /// </summary>
        /// <returns>registrar actions if any.</returns>
        IEnumerable<InternalDeviceRegistrationAction> GetDeviceRegistrationActions();

        /// <summary>
        /// Gets sync delete actions from plugins.
        /// </summary>
        /// <returns>Collection of delete actions.</returns>
        IEnumerable<IDeviceDeregistrationAction> GetSyncDeleteDeviceActions();

        /// <summary>
        /// Gets async delete actions from plugins.
        /// </summary>
        /// <returns>Collection of async delete actions.</returns>
        IEnumerable<IAsyncDeleteDeviceAction> GetAsyncDeleteDeviceActions();
    }
}
