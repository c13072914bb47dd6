/*
 * Reports one acquired raster image: its scan guid, a MediaInfo summary and the patient's details.
 */
using System;
using Evvovik.Api.AppServices.Latest.Types.Patient;

namespace Evvovik.Api.AppServices.Latest.Types.Media
{
    public class RasterImageAcquiredInfo
    {
        public Guid ScanGuid { get; set; }
        public MediaInfo RasterImageSummary { get; set; }
        public PatientInfo PatientInfo { get; set; }
    }
}
