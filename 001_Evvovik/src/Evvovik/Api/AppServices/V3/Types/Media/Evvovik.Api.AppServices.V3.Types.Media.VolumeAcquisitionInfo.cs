/*
 * Gathers everything that describes one volume acquisition: the patient Guid, scan and volume
 * descriptor strings, an optional order id, two flags, anatomic regions, and header, acquisition,
 * spatial and material details. Objects come either from the empty constructor, to be filled
 * property by property, or from the full constructor, which routes each argument through its
 * property setter. The two paths differ in one respect: only the full constructor replaces a null
 * region array with an empty one. The properties read and write their fields directly with no
 * validation.
 */
namespace Evvovik.Api.AppServices.V3.Types.Media
{
    public class VolumeAcquisitionInfo
    {
        private System.Guid patient;
        private string scanDescriptor;
        private string volumeDescriptor;
        /// <summary>
        /// OrderId is a nullable Guid, so it can be absent, unlike Patient, which is a plain Guid
        /// and defaults to Guid.Empty.
        /// </summary>
        private System.Nullable<System.Guid> orderId;
        private bool wasTriggeredByUser;
        private bool isBillingRelevant;
        private string[] anatomicRegions;
        private VolumeHeader volumeHeader;
        private GeneralAcquisitionInfo generalAcquisitionInfo;
        private SpatialInformation spatialInformation;
        private SimpleMaterialInformation simpleMaterialInformation;

        /// <summary>
        /// Leaves every field at its default: Patient is Guid.Empty, both flags are false, and all
        /// references, AnatomicRegions included, are null.
        /// </summary>
        public VolumeAcquisitionInfo()
          : base()
        {
        }

        /// <summary>
        /// SimpleMaterialInformation is the only optional parameter and defaults to null. All other
        /// parameters must be passed, though reference arguments may still be null.
        /// </summary>
        public VolumeAcquisitionInfo(System.Guid patient, string scanDescriptor, string volumeDescriptor, System.Nullable<System.Guid> orderId, bool wasTriggeredByUser, bool isBillingRelevant, string[] anatomicRegions, VolumeHeader volumeHeader, GeneralAcquisitionInfo generalAcquisitionInfo, SpatialInformation spatialInformation, SimpleMaterialInformation simpleMaterialInformation = null)
          : base()
        {
            // Values are assigned through the properties rather than the fields, so whatever a
            // setter does also runs at construction.
            Patient = patient;
            ScanDescriptor = scanDescriptor;
            VolumeDescriptor = volumeDescriptor;
            OrderId = orderId;
            WasTriggeredByUser = wasTriggeredByUser;
            IsBillingRelevant = isBillingRelevant;
            // A null array becomes an empty one, so objects built through this constructor can
            // have AnatomicRegions enumerated without a null check. Setting the property to null
            // later undoes this.
            AnatomicRegions = anatomicRegions ?? new string[0];
            VolumeHeader = volumeHeader;
            GeneralAcquisitionInfo = generalAcquisitionInfo;
            SpatialInformation = spatialInformation;
            SimpleMaterialInformation = simpleMaterialInformation;
        }

        public System.Guid Patient
        {
            get
            {
                return patient;
            }
            set
            {
                patient = value;
            }
        }

        public string ScanDescriptor
        {
            get
            {
                return scanDescriptor;
            }
            set
            {
                scanDescriptor = value;
            }
        }

        public string VolumeDescriptor
        {
            get
            {
                return volumeDescriptor;
            }
            set
            {
                volumeDescriptor = value;
            }
        }

        public System.Nullable<System.Guid> OrderId
        {
            get
            {
                return orderId;
            }
            set
            {
                orderId = value;
            }
        }

        public bool WasTriggeredByUser
        {
            get
            {
                return wasTriggeredByUser;
            }
            set
            {
                wasTriggeredByUser = value;
            }
        }

        public bool IsBillingRelevant
        {
            get
            {
                return isBillingRelevant;
            }
            set
            {
                isBillingRelevant = value;
            }
        }

        public string[] AnatomicRegions
        {
            get
            {
                return anatomicRegions;
            }
            set
            {
                anatomicRegions = value;
            }
        }

        public VolumeHeader VolumeHeader
        {
            get
            {
                return volumeHeader;
            }
            set
            {
                volumeHeader = value;
            }
        }

        public GeneralAcquisitionInfo GeneralAcquisitionInfo
        {
            get
            {
                return generalAcquisitionInfo;
            }
            set
            {
                generalAcquisitionInfo = value;
            }
        }

        public SpatialInformation SpatialInformation
        {
            get
            {
                return spatialInformation;
            }
            set
            {
                spatialInformation = value;
            }
        }

        public SimpleMaterialInformation SimpleMaterialInformation
        {
            get
            {
                return simpleMaterialInformation;
            }
            set
            {
                simpleMaterialInformation = value;
            }
        }
    }
}
