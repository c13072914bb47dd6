/*
 * Middle level of the active-state request tree, holding a hardware set flag with component
 * requests and acceptance check requests beneath it.
 */
using System;
using System.Collections.Generic;

namespace VelnoLin.Api.DeviceService.V4.Types
{
    public class UpdateHardwareSetActiveStateRequest
    {
        public UpdateHardwareSetActiveStateRequest(Guid hardwareSetGuid, bool isActive, IEnumerable<UpdateHardwareComponentActiveStateRequest> updateHardwareComponentActiveStateRequests)
        {
            HardwareSetGuid = hardwareSetGuid;
            IsActive = isActive;
            UpdateHardwareComponentActiveStateRequests = updateHardwareComponentActiveStateRequests;
        }

        public Guid HardwareSetGuid { get; set; }
        public bool IsActive { get; set; }
        public IEnumerable<UpdateHardwareComponentActiveStateRequest> UpdateHardwareComponentActiveStateRequests { get; set; }
        /// <summary>
        /// The constructor does not set this, so it is null until assigned, and code that reads it
        /// needs a null check.
        /// </summary>
        public IEnumerable<UpdateAcceptanceQualityCheckActiveStateRequest> UpdateAcceptanceQualityCheckActiveStateRequests { get; set; }
    }
}
