using System;
using Evvovik.Api.AppServices.V3.Types.Patient;

namespace Evvovik.Api.AppServices.V3.Types.Media
{
    /// <summary>
    /// Container for all information needed to acquire a new scan
    /// </summary>
    public class RasterImageAcquiredInfo
    {
        /// <summary>
        /// Generally unique id of this acquisition
        /// </summary>
        public Guid ScanGuid { get; set; }

        /// <summary>
        /// Extra image information
        /// </summary>
        public MediaInfo RasterImageSummary { get; set; }
        
        /// <summary>
        /// Patient information
        /// </summary>
        public PatientInfo PatientInfo { get; set; }
    }
}
