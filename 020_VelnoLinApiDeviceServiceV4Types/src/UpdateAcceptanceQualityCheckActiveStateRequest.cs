/*
 * Sets the active state for an acceptance check entry and nests constancy check requests under it,
 * forming the third level of the device request tree.
 */
using System;
using System.Collections.Generic;

namespace VelnoLin.Api.DeviceService.V4.Types
{
    public class UpdateAcceptanceQualityCheckActiveStateRequest
    {
        public Guid HardwareSetGuid { get; set; }
        public bool IsActive { get; set; }

        public IEnumerable<UpdateConstancyQualityCheckActiveStateRequest> UpdateConstanceQualityCheckActiveStateRequests { get; set; }
    }
}
