/*
 * Names one media item by Guid, with its name and creation timestamp.
 */
using System;

namespace VelnoLin.Api.DeviceService.V4.Types
{
    public sealed class MediaInfo
    {
        public Guid MediaGuid { get; set; }
        public string Name { get; set; }
        public DateTime CreationTimeStamp { get; set; }
    }
}
