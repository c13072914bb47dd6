/*
 * Reports one acquired media item: its guid, a MediaInfo summary and the patient's details.
 */
using System;
using Evvovik.Api.AppServices.Latest.Types.Patient;

namespace Evvovik.Api.AppServices.Latest.Types.Media
{
    public class MediaAcquiredInfo
    {
        public Guid MediaGuid { get; set; }
        public MediaInfo MediaSummary { get; set; }
        public PatientInfo PatientInfo { get; set; }
    }
}
