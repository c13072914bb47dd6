/*
 * Describes one media item: its identity, hashes, creation time, descriptor, X-ray flag, anatomic
 * regions, findings and the links to its preview, content and acquisition data. Every property is
 * a direct get and set over its own field, with no validation and no constructor, so each value,
 * including the arrays and strings, starts at its type's default. Callers must supply or
 * null-check the reference members themselves.
 */
namespace Evvovik.Api.AppServices.Latest.Types.Media
{
    using System;
    using System.Runtime.CompilerServices;

    public class MediaInfo
    {
        /// <summary>
        /// Stays zero until set; nothing here makes it unique or ties it to Id.
        /// </summary>
        private int imageNumber;
        private System.Guid id;
        /// <summary>
        /// A numeric hash held apart from the string MediaHash, and nothing checks one against the
        /// other.
        /// </summary>
        private long containerHash;
        private string mediaHash;
        private string name;
        /// <summary>
        /// Defaults to DateTime.MinValue with an unspecified Kind if never set; the Kind a caller
        /// passes in is kept as is.
        /// </summary>
        private System.DateTime creationTimeStamp;
        private DescriptorInfo descriptor;
        /// <summary>
        /// A plain flag with nothing tying it to Descriptor or AnatomicRegions.
        /// </summary>
        private bool isXRay;
        /// <summary>
        /// Null by default, unlike the filter list in ImageProcessingHints, so readers must handle
        /// a missing array as well as an empty one.
        /// </summary>
        private string[] anatomicRegions;
        /// <summary>
        /// Also starts null, and the getter returns the stored array itself, so changes to its
        /// elements through a reference show up here.
        /// </summary>
        private FindingInfo[] findings;
        /// <summary>
        /// All three links are kept as raw strings and are not parsed or checked, so a malformed or
        /// empty value passes through unchanged.
        /// </summary>
        private string previewImageUrl;
        private string url;
        private string acquisitionInfoUrl;

        public int ImageNumber
        {
            get
            {
                return this.imageNumber;
            }
            set
            {
                this.imageNumber = value;
            }
        }

        public System.Guid Id
        {
            get
            {
                return this.id;
            }
            set
            {
                this.id = value;
            }
        }

        public string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                this.name = value;
            }
        }

        public long ContainerHash
        {
            get
            {
                return this.containerHash;
            }
            set
            {
                this.containerHash = value;
            }
        }

        public string MediaHash
        {
            get
            {
                return this.mediaHash;
            }
            set
            {
                this.mediaHash = value;
            }
        }

        public System.DateTime CreationTimeStamp
        {
            get
            {
                return this.creationTimeStamp;
            }
            set
            {
                this.creationTimeStamp = value;
            }
        }

        public DescriptorInfo Descriptor
        {
            get
            {
                return this.descriptor;
            }
            set
            {
                this.descriptor = value;
            }
        }

        public bool IsXRay
        {
            get
            {
                return this.isXRay;
            }
            set
            {
                this.isXRay = value;
            }
        }

        public string[] AnatomicRegions
        {
            get
            {
                return this.anatomicRegions;
            }
            set
            {
                this.anatomicRegions = value;
            }
        }

        public FindingInfo[] Findings
        {
            get
            {
                return this.findings;
            }
            set
            {
                this.findings = value;
            }
        }

        public string PreviewImageUrl
        {
            get
            {
                return this.previewImageUrl;
            }
            set
            {
                this.previewImageUrl = value;
            }
        }

        public string Url
        {
            get
            {
                return this.url;
            }
            set
            {
                this.url = value;
            }
        }

        public string AcquisitionInfoUrl
        {
            get
            {
                return this.acquisitionInfoUrl;
            }
            set
            {
                this.acquisitionInfoUrl = value;
            }
        }
    }
}
