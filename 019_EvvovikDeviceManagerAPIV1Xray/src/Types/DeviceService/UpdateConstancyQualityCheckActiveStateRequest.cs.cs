/*
 * Carries one active flag together with the Guid held in AcceptanceTestGuid.
 */
using System;

namespace Evvovik.DeviceManager.API.V1.Xray.Types.DeviceService
{
    public class UpdateConstancyQualityCheckActiveStateRequest
    {
        public Guid AcceptanceTestGuid { get; set; }

        public bool IsActive { get; set; }
    }
}
