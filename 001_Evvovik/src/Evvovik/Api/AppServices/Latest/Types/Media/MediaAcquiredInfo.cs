/*
 * Bundles the identifier of newly acquired media with its MediaInfo summary and the related
 * PatientInfo. All three properties are plain settable pass-throughs, and the object does no
 * checks of its own.
 */
namespace Evvovik.Api.AppServices.Latest.Types.Media
{
    using Evvovik.Api.AppServices.Latest.Types.Patient;
    using System;
    using System.Runtime.CompilerServices;

    public class MediaAcquiredInfo
    {
        /// <summary>
        /// Kept apart from MediaSummary.Id, and nothing here keeps the two equal or requires
        /// MediaSummary to be set.
        /// </summary>
        private System.Guid mediaGuid;
        private MediaInfo mediaSummary;
        private PatientInfo patientInfo;

        public System.Guid MediaGuid
        {
            get
            {
                return this.mediaGuid;
            }
            set
            {
                this.mediaGuid = value;
            }
        }

        public MediaInfo MediaSummary
        {
            get
            {
                return this.mediaSummary;
            }
            set
            {
                this.mediaSummary = value;
            }
        }

        public PatientInfo PatientInfo
        {
            get
            {
                return this.patientInfo;
            }
            set
            {
                this.patientInfo = value;
            }
        }
    }
}
