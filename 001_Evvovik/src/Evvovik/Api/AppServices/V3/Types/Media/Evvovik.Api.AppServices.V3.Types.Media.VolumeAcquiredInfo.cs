/*
 * Bundles what is reported once a volume has been acquired: the scan's Guid, a media summary of
 * the volume and the patient record, each kept in a field behind a property with no checks.
 */
namespace Evvovik.Api.AppServices.V3.Types.Media
{
    public class VolumeAcquiredInfo
    {
        private System.Guid scanGuid;
        private MediaInfo volumeSummary;
        private Evvovik.Api.AppServices.V3.Types.Patient.PatientInfo patientInfo;

        public System.Guid ScanGuid
        {
            get
            {
                return scanGuid;
            }
            set
            {
                scanGuid = value;
            }
        }

        public MediaInfo VolumeSummary
        {
            get
            {
                return volumeSummary;
            }
            set
            {
                volumeSummary = value;
            }
        }

        public Evvovik.Api.AppServices.V3.Types.Patient.PatientInfo PatientInfo
        {
            get
            {
                return patientInfo;
            }
            set
            {
                patientInfo = value;
            }
        }

        /// <summary>
        /// This constructor leaves ScanGuid as Guid.Empty and both references null until they are
        /// set.
        /// </summary>
        public VolumeAcquiredInfo()
          : base()
        {
        }
    }
}
