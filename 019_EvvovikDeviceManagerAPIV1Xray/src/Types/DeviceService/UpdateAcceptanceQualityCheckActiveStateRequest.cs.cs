/*
 * Sets the active state of one acceptance check and carries nested requests for its constancy
 * checks.
 */
using System;
using System.Collections.Generic;

namespace Evvovik.DeviceManager.API.V1.Xray.Types.DeviceService
{
    public class UpdateAcceptanceQualityCheckActiveStateRequest
    {
        public UpdateAcceptanceQualityCheckActiveStateRequest()
        {
            // Starts as an empty list so the property is not null when no constancy requests are
            // added; the setter can still replace it.
            UpdateConstanceQualityCheckActiveStateRequests =
                new List<UpdateConstancyQualityCheckActiveStateRequest>();
        }

        public Guid HardwareSetGuid { get; set; }

        public bool IsActive { get; set; }

        public IEnumerable<UpdateConstancyQualityCheckActiveStateRequest>
            UpdateConstanceQualityCheckActiveStateRequests { get; set; }
    }
}
