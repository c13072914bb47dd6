/*
 * Input for AddHardwareSet. The owning device is named by its Guid rather than by a DeviceInfo
 * object.
 */
using System;

namespace VelnoLin.Api.DeviceService.V4.Types
{
    public class NewHardwareSetInfo
    {
        public NewHardwareSetInfo()
        {
        }

        public NewHardwareSetInfo(string hardwareSetUId, string name, Guid device, int? hardwareSetType)
        {
            HardwareSetUId = hardwareSetUId;
            Name = name;
            Device = device;
            HardwareSetType = hardwareSetType;
        }

        public string HardwareSetUId { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Stays Guid.Empty after the empty constructor until assigned.
        /// </summary>
        public Guid Device { get; set; }
        public int? HardwareSetType { get; set; }
    }
}
