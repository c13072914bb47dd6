/*
 * Summarizes one stored media item: identity, two hashes (a long ContainerHash and a string
 * MediaHash), descriptor, X-ray flag, regions, findings, and URLs for the preview, the content and
 * its acquisition info.
 */
using System;

namespace Evvovik.Api.AppServices.Latest.Types.Media
{
    public class MediaInfo
    {
        public int ImageNumber { get; set; }
        public Guid Id { get; set; }
        public long ContainerHash { get; set; }
        public string MediaHash { get; set; }
        public string Name { get; set; }
        public DateTime CreationTimeStamp { get; set; }
        public DescriptorInfo Descriptor { get; set; }
        public bool IsXRay { get; set; }
        public string[] AnatomicRegions { get; set; }
        public FindingInfo[] Findings { get; set; }
        public string PreviewImageUrl { get; set; }
        public string Url { get; set; }
        public string AcquisitionInfoUrl { get; set; }
    }
}
