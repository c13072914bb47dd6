/*
 * Input for creating a hardware set under an existing device, with an optional type.
 */
using System;

namespace Evvovik.DeviceManager.API.V1.Xray.Types.DeviceService
{
    public class NewHardwareSetInfo
    {
        public NewHardwareSetInfo()
        {
        }

        public NewHardwareSetInfo(string hardwareSetUId, string name, Guid device, HardwareSetType? hardwareSetType)
        {
            HardwareSetUId = hardwareSetUId;
            Name = name;
            Device = device;
            HardwareSetType = hardwareSetType;
        }

        public string HardwareSetUId { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// The Guid of the owning device, not a DeviceInfo.
        /// </summary>
        public Guid Device { get; set; }

        public HardwareSetType? HardwareSetType { get; set; }
    }
}
