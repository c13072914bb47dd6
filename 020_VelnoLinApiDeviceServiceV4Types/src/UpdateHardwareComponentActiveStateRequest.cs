/*
 * Leaf request carrying one component Guid and its wanted active flag.
 */
using System;

namespace VelnoLin.Api.DeviceService.V4.Types
{
    public class UpdateHardwareComponentActiveStateRequest
    {
        public Guid HardwareComponentGuid { get; set; }
        public bool IsActive { get; set; }
    }
}
