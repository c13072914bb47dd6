/*
 * Reports an acquired volume: the scan's identifier, a media summary of the volume and patient
 * details.
 */
using Evvovik.Api.AppServices.V4.Types.Patient;
using System;

namespace Evvovik.Api.AppServices.V4.Types.Media
{
    public class VolumeAcquiredInfo
    {
        public Guid ScanGuid { get; set; }

        public MediaInfo VolumeSummary { get; set; }

        public PatientInfo PatientInfo { get; set; }
    }
}
