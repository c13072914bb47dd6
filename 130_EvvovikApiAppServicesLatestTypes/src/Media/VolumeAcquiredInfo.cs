/*
 * Reports one acquired volume: its scan guid, a MediaInfo summary and the patient's details.
 */
using System;
using Evvovik.Api.AppServices.Latest.Types.Patient;

namespace Evvovik.Api.AppServices.Latest.Types.Media
{
    public class VolumeAcquiredInfo
    {
        public Guid ScanGuid { get; set; }
        public MediaInfo VolumeSummary { get; set; }
        public PatientInfo PatientInfo { get; set; }
    }
}
