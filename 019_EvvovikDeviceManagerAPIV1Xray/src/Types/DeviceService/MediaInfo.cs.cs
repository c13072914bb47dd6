/*
 * Refers to one media item by its Guid, name and creation timestamp.
 */
using System;

namespace Evvovik.DeviceManager.API.V1.Xray.Types.DeviceService
{
    public sealed class MediaInfo
    {
        public Guid MediaGuid { get; set; }
        public string Name { get; set; }
        public DateTime CreationTimeStamp { get; set; }
    }
}
