namespace Evvovik.DeviceManager.API.V1.Common.DeviceManagement
{
    /// <summary>
    ///     Describes a device from the device manager's perspective.
    /// </summary>
    public interface IDevice
    {
        /// <summary>
        ///     Gets or sets the Unique Id of this device hosted by the service.
        /// </summary>
        string Uid { get; set; }

        /// <summary>
        ///     Gets or sets the display name
        /// </summary>
        string DisplayName { get; set; }

        /// <summary>
        ///     Gets or sets the location.
        /// </summary>
        string Location { get; set; }

        /// <summary>
        ///     Gets or sets the device type.
        /// </summary>
        string DeviceType { get; set; }

        /// <summary>
        /// Gets or sets the device icon description.
        /// </summary>
        byte[] Icon { get; set; }
    }

    /// <summary>
    ///     Describes an device from the device manager's perspective.
    ///     Every Device regardless of its model and manufacturer shall ultimately implement this interface.
    /// </summary>
    public interface IDeviceV2 : IDevice
    {
        /// <summary>
        /// Gets or sets the names of the machines, that exclusively bind this device
        /// </summary>
        string[] ExclusivelyBoundMachineNames { get; set; }
    }
}
