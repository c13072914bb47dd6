/*
 * The top of the nested active-state request: device, then hardware sets, each with their own
 * nested requests.
 */
using System;
using System.Collections.Generic;

namespace Evvovik.DeviceManager.API.V1.Xray.Types.DeviceService
{
    public class UpdateDeviceActiveStateRequest
    {
        public Guid DeviceGuid { get; set; }

        public bool IsActive { get; set; }
        
        /// <summary>
        /// Has no initializer, so it stays null unless set.
        /// </summary>
        public IEnumerable<UpdateHardwareSetActiveStateRequest> UpdateHardwareSetActiveStateRequests { get; set; }
    }
}
