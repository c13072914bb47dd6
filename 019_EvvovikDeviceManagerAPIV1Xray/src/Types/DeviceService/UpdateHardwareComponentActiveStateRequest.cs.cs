/*
 * Sets the active flag of one hardware component, given by its Guid.
 */
using System;

namespace Evvovik.DeviceManager.API.V1.Xray.Types.DeviceService
{
    public class UpdateHardwareComponentActiveStateRequest
    {
        public Guid HardwareComponentGuid { get; set; }

        public bool IsActive { get; set; }
    }
}
