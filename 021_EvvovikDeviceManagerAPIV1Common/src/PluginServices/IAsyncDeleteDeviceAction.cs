/*
 * Asynchronous deletion action for devices, limited to the listed device types and awaited through
 * the returned Task.
 */
namespace Evvovik.DeviceManager.API.V1.Common.PluginServices
{
    using System.Threading.Tasks;
    using Evvovik.DeviceManager.API.V1.Common.DeviceManagement;

    public interface IAsyncDeleteDeviceAction
    {
        string[] DeviceTypes { get; }

        Task DeleteDevice(IDevice device);
    }
}
