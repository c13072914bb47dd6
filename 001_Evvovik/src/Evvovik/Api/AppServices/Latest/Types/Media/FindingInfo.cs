using System;

namespace Evvovik.Api.AppServices.Latest.Types.Media
{

    /// <summary>
    /// Class FindingInfo.
    /// </summary>
    public class FindingInfo
    {
        /// <summary>
        /// Title of the finding
        /// </summary>
        public string Title{ get; set; }
        /// <summary>
        /// Description of the finding
        /// </summary>
        public string Description { get; set; }
        /// <summary>
        /// Anatomic regions in which the finding is located
        /// </summary>
        public string [] AnatomicRegions { get; set; }
        /// <summary>
        /// Creation time stamp
        /// </summary>
        public DateTime CreationTimeStamp { get; set; }
    }
}
