using System;

namespace Evvovik.DeviceManager.API.Internal.DeviceManagement
{
    /// <summary>
    /// Describes a registrations action that can be invoked on an <see cref="IDeviceRegistrarInternal"/>.
    /// </summary>
    public class InternalDeviceRegistrationAction
    {
        /// <summary>
        /// Gets or sets the fully qualified resource id for the icon that should be displayed
        /// </summary>
        public string IconResourceKey { get; set; }

        /// <summary>
        /// Gets or sets the display name of the device type that can be registered within this action.
        /// </summary>
        public string DeviceTypeDisplayName { get; set; }

        /// <summary>
        /// Gets or sets the action that should be performed, if a user wants to register a new device.
        /// The implementor of <see cref="IDeviceRegistrarInternal"/> is responsible for the actual registration of the device.
        /// </summary>
        public Action OnClick { get; set; }
    }
}
