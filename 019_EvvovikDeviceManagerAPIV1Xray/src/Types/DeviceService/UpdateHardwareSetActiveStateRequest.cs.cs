/*
 * Sets a hardware set's active state and carries nested requests for its components and acceptance
 * checks.
 */
using System;
using System.Collections.Generic;

namespace Evvovik.DeviceManager.API.V1.Xray.Types.DeviceService
{
    public class UpdateHardwareSetActiveStateRequest
    {
        /// <summary>
        /// Leaves both request lists null. Only the full constructor creates the empty acceptance
        /// list.
        /// </summary>
        public UpdateHardwareSetActiveStateRequest()
        {
        }

        public UpdateHardwareSetActiveStateRequest(Guid hardwareSetGuid, bool isActive,
            IList<UpdateHardwareComponentActiveStateRequest> updateHardwareComponentActiveStateRequests)
        {
            HardwareSetGuid = hardwareSetGuid;
            IsActive = isActive;
            // Stores the given list reference as it is, without a null check or a copy.
            UpdateHardwareComponentActiveStateRequests = updateHardwareComponentActiveStateRequests;
            UpdateAcceptanceQualityCheckActiveStateRequests =
                new List<UpdateAcceptanceQualityCheckActiveStateRequest>();
        }

        public Guid HardwareSetGuid { get; set; }

        public bool IsActive { get; set; }

        public IList<UpdateHardwareComponentActiveStateRequest> UpdateHardwareComponentActiveStateRequests { get; set; }
        
        public IEnumerable<UpdateAcceptanceQualityCheckActiveStateRequest>
            UpdateAcceptanceQualityCheckActiveStateRequests { get; set; }
    }
}
