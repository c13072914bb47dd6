namespace Evvovik.Api.AppServices.V4.Types.Media
{
    /// <summary>
    /// Information about PaN acquisition through external device (independent of EDR)
    /// </summary>
    public class VolumeAcquisitionInfo
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="VolumeAcquisitionInfo"/> class.
        /// </summary>
        public VolumeAcquisitionInfo()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="VolumeAcquisitionInfo"/> class.
        /// </summary>
        /// <param name="patient">The patient.</param>
        /// <param name="mediaStoragePathWhenNoPatientIsGiven">If no <see cref="Patient"/> is given, the media storage path for the pool storage</param>
        /// <param name="scanDescriptor">The descriptor for this scan</param>
        /// <param name="volumeDescriptor">The descriptor for the volume</param>
        /// <param name="orderId">The order identifier.</param>
        /// <param name="wasTriggeredByUser">If the acquisition was created by a user (wrote data to device and let device automatically create acquisition)</param>
        /// <param name="isBillingRelevant">If the acquisition shall appear in billing reports and shall be available for spending (CAD does not spend counters to cases when acquisition was not marked as billing relevant)</param>
        /// <param name="anatomicRegions">The anatomic regions of the volume.</param>
        /// <param name="volumeHeader">Header of VGI volume</param>
        /// <param name="generalAcquisitionInfo">General acquisition information</param>
        /// <param name="spatialInformation">Spatial information of this volume</param>
        /// <param name="simpleMaterialInformation">Comma separated assignment of voxel values to materil name</param>
        public VolumeAcquisitionInfo(
            System.Guid? patient,
            string mediaStoragePathWhenNoPatientIsGiven,
            string scanDescriptor,
            string volumeDescriptor,
            System.Guid? orderId,
            bool wasTriggeredByUser,
            bool isBillingRelevant,
            string[] anatomicRegions,
            VolumeHeader volumeHeader,
            GeneralAcquisitionInfo generalAcquisitionInfo,
            SpatialInformation spatialInformation,
            SimpleMaterialInformation simpleMaterialInformation = null)
        {
            // Patient and MediaStoragePathWhenNoPatientIsGiven are stored as given with no check
            // between them, so both may be set, or neither; the storage path applies only when
            // Patient is null.
            this.Patient = patient;
            this.MediaStoragePathWhenNoPatientIsGiven = mediaStoragePathWhenNoPatientIsGiven;
            // ScanDescriptor is not validated here, so a null value is stored despite the property
            // documentation saying it should never be null.
            this.ScanDescriptor = scanDescriptor;
            this.VolumeDescriptor = volumeDescriptor;
            // OrderId is nullable and stored unchecked, so an acquisition may carry a patient, an
            // order, both, or neither.
            this.OrderId = orderId;
            WasTriggeredByUser = wasTriggeredByUser;
            IsBillingRelevant = isBillingRelevant;
            // A null region list is replaced by an empty array, so readers of AnatomicRegions
            // after this constructor never see null and need no null check; a later setter call
            // can still assign null.
            this.AnatomicRegions = anatomicRegions ?? new string[0];
            // VolumeHeader, GeneralAcquisitionInfo and SpatialInformation are stored by reference
            // without null checks, so the instance shares these objects with the caller and later
            // changes to them are seen here.
            this.VolumeHeader = volumeHeader;
            this.GeneralAcquisitionInfo = generalAcquisitionInfo;
            this.SpatialInformation = spatialInformation;
            // The material information is optional and defaults to null, so callers that omit it
            // leave SimpleMaterialInformation null and consumers must treat null as no material
            // assignment.
            this.SimpleMaterialInformation = simpleMaterialInformation;
        }

        /// <summary>
        /// Gets or sets the patient
        /// </summary>
        public System.Guid? Patient { get; set; }

        /// <summary>
        /// If no <see cref="Patient"/> is given, the media storage path for the pool storage
        /// </summary>
        public string MediaStoragePathWhenNoPatientIsGiven { get; set; }

        /// <summary>
        /// Gets or sets the descriptor - created at acquisition time from date-time string. Should never be null.
        /// </summary>
        public string ScanDescriptor { get; set; }

        /// <summary>
        /// Gets or sets the descriptor - created at acquisition time from date-time string. Can be null or empty.
        /// </summary>
        public string VolumeDescriptor { get; set; }

        /// <summary>
        /// Gets or sets the order identifier.
        /// </summary>
        public System.Guid? OrderId { get; set; }

        /// <summary>
        /// Gets or sets a value indicating this created from user (when True, "WriteVirtualMedia -> dev reset" causes CAD to import acquisition). False when acquisition was created because of billing relevance.
        /// </summary>
        public bool WasTriggeredByUser { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is billing owned.
        /// </summary>
        public bool IsBillingRelevant { get; set; }

        /// <summary>
        /// Gets or sets the anatomic regions.
        /// </summary>
        public string[] AnatomicRegions { get; set; }

        /// <summary>
        /// Gets or sets the volume header.
        /// </summary>
        public VolumeHeader VolumeHeader { get; set; }

        /// <summary>
        /// General acquisition information
        /// </summary>
        public GeneralAcquisitionInfo GeneralAcquisitionInfo { get; set; }

        /// <summary>
        /// Gets or sets spatial information of this volume
        /// </summary>
        public SpatialInformation SpatialInformation { get; set; }

        /// <summary>
        /// Gets or sets assignment of data value to material name 
        /// </summary>
        public SimpleMaterialInformation SimpleMaterialInformation { get; set; }
    }
}
