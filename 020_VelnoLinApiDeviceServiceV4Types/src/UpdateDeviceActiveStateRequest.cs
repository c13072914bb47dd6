/*
 * Root of a nested request: a device flag plus one request per hardware set, each of which nests
 * component and acceptance check requests in turn.
 */
using System;
using System.Collections.Generic;

namespace VelnoLin.Api.DeviceService.V4.Types
{
    public class UpdateDeviceActiveStateRequest
    {
        public Guid DeviceGuid { get; set; }
        public bool IsActive { get; set; }

        public IEnumerable<UpdateHardwareSetActiveStateRequest> UpdateHardwareSetActiveStateRequests { get; set; }
    }
}
