using System;
using Evvovik.Api.AppServices.V3.Types.Patient;

namespace Evvovik.Api.AppServices.V3.Types.Media
{
    /// <summary>
    /// Container for a raster image file that has been acquired. The Container contains the raster image and some context-information about the acquisition process.
    /// </summary>
    public class MediaInfo
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public MediaInfo() { }
        
        
        /// <summary>
        /// Unique ID of the image file
        /// </summary>
        public Guid Id { get; set; }

        /// <summary>
        /// File size of the containing package. This file can be downloaded via the <see cref="Url"/>-property
        /// </summary>
        public long ContainerHash { get; set; }

        /// <summary>
        /// Local filename of the acquisition, e.g. "XDR-1"
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// (UTC-) Timestamp of the acquisition
        /// </summary>
        public DateTime CreationTimeStamp { get; set; }

        /// <summary>
        /// Extra context information of the acquisition, e.g. "Sensor- RVG5200-14BD06G"
        /// </summary>
        public DescriptorInfo Descriptor { get; set; }

        /// <summary>
        /// True if acquisition is considered to be an x-ray image
        /// </summary>
        public bool IsXRay { get; set; }

        /// <summary>
        /// List of regions in the human body this image refers to
        /// </summary>
        public string[] AnatomicRegions { get; set; }

        /// <summary>
        /// List of findings the operator/system took while acquiring this picture
        /// </summary>
        public FindingInfo[] Findings { get; set; }

        /// <summary>
        /// URL to the downloadable image preview. This is usually a warm-up (low contrast) jpg file
        /// </summary>
        public string PreviewImageUrl { get; set; }

        /// <summary>
        /// URL to the downloadable image file.
        /// </summary>
        public string Url { get; set; }

        /// <summary>
        /// URL to a <see cref="ImageProcessingHints"/>-Document this picture might contain
        /// </summary>
        public string AcquisitionInfoUrl { get; set; }
    }
}
