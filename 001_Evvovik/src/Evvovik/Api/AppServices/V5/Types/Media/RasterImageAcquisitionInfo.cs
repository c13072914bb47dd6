using Newtonsoft.Json;
using System;

namespace Evvovik.Api.AppServices.V5.Types.Media
{
    /// <summary>
    /// 2D image information retrieved/updated during image acquisition.
    /// </summary>
    public class RasterImageAcquisitionInfo
    {
        /// <summary>
        /// The serialized shape comes from the public properties. These backing fields carry no
        /// serialization attributes of their own.
        /// </summary>
        Guid? patient;

        string mediaStoragePathWhenNoPatientIsGiven;

        string scanDescriptor;

        string imageDescriptor;

        Guid? orderId;

        bool wasTriggeredByUser;

        bool isBillingRelevant;

        string[] anatomicRegions;

        ImageHeader imageHeader;

        GeneralAcquisitionInfo generalAcquisitionInfo;

        AutoCorrAcquisitionInfo autoCorrAcquisitionInfo;

        ExposureQuality exposureQuality;

        OrientationMarker orientationMarker;

        ImageProcessingHints imageProcessingHints;

        /// <summary>
        /// Constructor
        /// </summary>
        public RasterImageAcquisitionInfo()
        {

        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="patient"></param>
        /// <param name="mediaStoragePathWhenNoPatientIsGiven"></param>
        /// <param name="scanDescriptor"></param>
        /// <param name="imageDescriptor"></param>
        /// <param name="orderId"></param>
        /// <param name="wasTriggeredByUser"></param>
        /// <param name="isBillingRelevant"></param>
        /// <param name="anatomicRegions"></param>
        /// <param name="imageHeader"></param>
        /// <param name="generalAcquisitionInfo"></param>
        /// <param name="autoCorrAcquisitionInfo"></param>
        /// <param name="exposureQuality"></param>
        /// <param name="orientationMarker"></param>
        /// <param name="imageProcessingHints"></param>
        public RasterImageAcquisitionInfo(
            Guid? patient,
            string mediaStoragePathWhenNoPatientIsGiven,
            string scanDescriptor,
            string imageDescriptor,
            Guid? orderId,
            bool wasTriggeredByUser,
            bool isBillingRelevant,
            string[] anatomicRegions,
            ImageHeader imageHeader,
            GeneralAcquisitionInfo generalAcquisitionInfo,
            OrientationMarker orientationMarker,
            ImageProcessingHints imageProcessingHints = null,
            AutoCorrAcquisitionInfo autoCorrAcquisitionInfo = null,
            ExposureQuality exposureQuality = null)
        {
            // Patient and MediaStoragePathWhenNoPatientIsGiven are stored as given. Nothing here
            // requires either one, or enforces that the fallback path is set when Patient is null.
            this.Patient = patient;
            this.MediaStoragePathWhenNoPatientIsGiven = mediaStoragePathWhenNoPatientIsGiven;
            this.ScanDescriptor = scanDescriptor;
            this.ImageDescriptor = imageDescriptor;
            this.OrderId = orderId;
            this.WasTriggeredByUser = wasTriggeredByUser;
            this.IsBillingRelevant = isBillingRelevant;
            // Only this constructor replaces a null region list with an empty array. The
            // parameterless constructor and the AnatomicRegions setter still allow null, so
            // readers of AnatomicRegions must handle both null and empty.
            this.AnatomicRegions = anatomicRegions ?? new string[0];
            this.ImageHeader = imageHeader;
            this.OrientationMarker = orientationMarker;
            // The last three arguments are optional and default to null. Callers that pass them
            // positionally must keep the order of hints, then auto-correction info, then exposure
            // quality. This order differs from the field order.
            this.ImageProcessingHints = imageProcessingHints;
            this.GeneralAcquisitionInfo = generalAcquisitionInfo;
            this.AutoCorrAcquisitionInfo = autoCorrAcquisitionInfo;
            this.ExposureQuality = exposureQuality;
        }

        /// <summary>
        /// The patient the image was associated with.
        /// </summary>
        public Guid? Patient
        {
            get { return this.patient; }
            set { this.patient = value; }
        }

        /// <summary>
        /// A fallback storage path to handle acquired/captured images when there is no patient associated with.
        /// </summary>
        public string MediaStoragePathWhenNoPatientIsGiven
        {
            get { return this.mediaStoragePathWhenNoPatientIsGiven; }
            set
            {
                this.mediaStoragePathWhenNoPatientIsGiven = value;
            }
        }

        /// <summary>
        /// The descriptor for the acquired scan - e.g. "OPG S1", "Zahn", "LA 8", etc.
        /// </summary>
        public string ScanDescriptor
        {
            get { return this.scanDescriptor; }
            set
            {
                this.scanDescriptor = value;
            }
        }

        /// <summary>
        /// The descriptor for the acquired image - e.g. "OPG S1", "Zahn", "LA 8", etc.
        /// </summary>
        public string ImageDescriptor
        {
            get { return this.imageDescriptor; }
            set
            {
                this.imageDescriptor = value;
            }
        }

        /// <summary>
        /// The Id of the diagnostic report order.
        /// </summary>
        public Guid? OrderId
        {
            get { return this.orderId; }
            set { this.orderId = value; }
        }

        /// <summary>
        /// Flag indicating whether the image will be validated manually. Typically `true` for captured images, `false` for background captures.
        /// </summary>
        public bool WasTriggeredByUser
        {
            get { return this.wasTriggeredByUser; }
            set
            {
                this.wasTriggeredByUser = value;
            }
        }

        /// <summary>
        /// Flag indicating whether the image will be used for billung purposes.
        /// </summary>
        public bool IsBillingRelevant
        {
            get { return this.isBillingRelevant; }
            set
            {
                this.isBillingRelevant = value;
            }
        }

        /// <summary>
        /// Typically the region of interest as specified by <see cref="Types.RasterImageMap"/>.<see cref="Types.RasterImageMap.ProcedureRegions"/>.<see cref="Types.RasterImageMap.Area"/>.
        /// </summary>
        public string[] AnatomicRegions
        {
            // The array is returned by reference, so changes made through it by a caller alter
            // this instance.
            get { return this.anatomicRegions; }
            set
            {
                this.anatomicRegions = value;
            }
        }

        /// <summary>
        /// Contains the bits per pixel and number of channels respectively samples per pixel.
        /// </summary>
        public ImageHeader ImageHeader
        {
            get { return this.imageHeader; }
            set
            {
                this.imageHeader = value;
            }
        }

        /// <summary>
        /// Specifies general hardware dependent acquisition parameters.
        /// </summary>
        public GeneralAcquisitionInfo GeneralAcquisitionInfo
        {
            get { return this.generalAcquisitionInfo; }
            set
            {
                this.generalAcquisitionInfo = value;
            }
        }

        /// <summary>
        /// Specifies hardware and constructions dependent parameters used during the acquisition.
        /// </summary>
        public AutoCorrAcquisitionInfo AutoCorrAcquisitionInfo
        {
            get { return this.autoCorrAcquisitionInfo; }
            set
            {
                this.autoCorrAcquisitionInfo = value;
            }
        }

        /// <summary>
        /// Contains exposure quality parameters.
        /// </summary>
        public ExposureQuality ExposureQuality
        {
            get { return this.exposureQuality; }
            set
            {
                this.exposureQuality = value;
            }
        }

        /// <summary>
        /// Orientational data applied on the unrotated/unmirrored pixel data.
        /// </summary>
        public OrientationMarker OrientationMarker
        {
            get { return this.orientationMarker; }
            set
            {
                this.orientationMarker = value;
            }
        }

        /// <summary>
        /// Hints for the image processing applied to the acquired image.
        /// </summary>
        public ImageProcessingHints ImageProcessingHints
        {
            get { return this.imageProcessingHints; }
            set
            {
                this.imageProcessingHints = value;
            }
        }

        /// <summary>
        /// Validates the instance - throws an <see cref="Exception"/> if this instance is not consistent.
        /// </summary>
        public void Assert()
        {
            // Only the two descriptors and the header are required. Patient, order, regions,
            // hardware and orientation data may all be null and still pass.
            AssertNotNull(this.ScanDescriptor, nameof(this.ScanDescriptor));
            AssertNotNull(this.ImageDescriptor, nameof(this.ImageDescriptor));
            AssertNotNull(this.ImageHeader, nameof(this.ImageHeader));
        }

        /// <summary>
        /// Only null is rejected, so an empty descriptor string passes. The exception message is
        /// the member name followed by a localized text.
        /// </summary>
        static void AssertNotNull(object value, string name)
        {
            if (value == null)
                throw new Exception(name + Localization.GetString(26552));
        }
    }
}
