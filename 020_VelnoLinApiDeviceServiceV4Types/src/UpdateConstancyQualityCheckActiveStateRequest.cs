/*
 * Leaf of the active-state request tree, holding one Guid and the wanted flag.
 */
using System;

namespace VelnoLin.Api.DeviceService.V4.Types
{
    public class UpdateConstancyQualityCheckActiveStateRequest
    {
        public Guid AcceptanceTestGuid { get; set; }
        public bool IsActive { get; set; }
    }
}
