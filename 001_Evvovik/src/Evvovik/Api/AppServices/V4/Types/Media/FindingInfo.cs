using System;

namespace Evvovik.Api.AppServices.V4.Types.Media
{
    /// <summary>
    /// Substructure describing a finding on a media file
    /// </summary>
    public class FindingInfo
    {
        /// <summary>
        /// Any user friendly title
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// Any user friendly description in plain text.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// The set of anatomic regions like crown preparation or incisal edge
        /// </summary>
        public string[] AnatomicRegions { get; set; }

        /// <summary>
        /// Timestamp when the finding was first captured
        /// </summary>
        public DateTime CreationTimeStamp { get; set; }
    }
}
