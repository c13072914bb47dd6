/*
 * Records one finding on a media item: title, description, affected anatomic regions and when it
 * was created.
 */
using System;

namespace Evvovik.Api.AppServices.Latest.Types.Media
{
    public class FindingInfo
    {
        public string Title { get; set; }
        public string Description { get; set; }
        public string[] AnatomicRegions { get; set; }
        public DateTime CreationTimeStamp { get; set; }
    }
}
