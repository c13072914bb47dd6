/*
 * Carries the data for acquiring a raster image: a patient or a fallback storage path,
 * descriptors, the order, flags, anatomic regions and several nested info objects. An instance is
 * built either through the full constructor or through the parameterless one plus setters, and
 * neither path checks its input. Validation is a separate step: Assert requires ImageHeader,
 * GeneralAcquisitionInfo and OrientationMarker to be present, while the other nested objects may
 * stay null.
 */
using System;

namespace Evvovik.Api.AppServices.V3.Types.Media
{
    public class RasterImageAcquisitionInfo
    {
        /// <summary>
        /// Nullable, so a missing patient is held as null; the constructor and the setter store the
        /// value unchanged.
        /// </summary>
        private Guid? patient;
        private string mediaStoragePathWhenNoPatientIsGiven;
        private string scanDescriptor;
        private string imageDescriptor;
        private Guid orderId;
        private bool wasTriggeredByUser;
        private bool isBillingRelevant;
        private string[] anatomicRegions;
        private ImageHeader imageHeader;
        private GeneralAcquisitionInfo generalAcquisitionInfo;
        private AutoCorrAcquisitionInfo autoCorrAcquisitionInfo;
        private ExposureQuality exposureQuality;
        private OrientationMarker orientationMarker;
        private ImageProcessingHints imageProcessingHints;


        /// <summary>
        /// Leaves every field at its default, so AnatomicRegions and all nested objects start as
        /// null, and Assert throws on such an instance until the three required objects are
        /// assigned.
        /// </summary>
        public RasterImageAcquisitionInfo()
        {
        }

        /// <summary>
        /// The last three parameters are optional and default to null, and Assert does not check
        /// them, so an instance built without them still passes validation; the constructor itself
        /// runs no validation.
        /// </summary>
        public RasterImageAcquisitionInfo(Guid? patient, string mediaStoragePathWhenNoPatientIsGiven, string scanDescriptor, string imageDescriptor,
            Guid orderId, bool wasTriggeredByUser, bool isBillingRelevant, string[] anatomicRegions, ImageHeader imageHeader,
            GeneralAcquisitionInfo generalAcquisitionInfo, OrientationMarker orientationMarker,
            ImageProcessingHints imageProcessingHints = null, AutoCorrAcquisitionInfo autoCorrAcquisitionInfo = null,
            ExposureQuality exposureQuality = null)
        {
            Patient = patient;
            MediaStoragePathWhenNoPatientIsGiven = mediaStoragePathWhenNoPatientIsGiven;
            ScanDescriptor = scanDescriptor;
            ImageDescriptor = imageDescriptor;
            OrderId = orderId;
            WasTriggeredByUser = wasTriggeredByUser;
            IsBillingRelevant = isBillingRelevant;
            // A null region list becomes an empty array, so readers can iterate AnatomicRegions
            // without a null check; this happens only here, not in the setter or the parameterless
            // constructor.
            AnatomicRegions = anatomicRegions ?? new string[0];
            ImageHeader = imageHeader;
            OrientationMarker = orientationMarker;
            ImageProcessingHints = imageProcessingHints;
            GeneralAcquisitionInfo = generalAcquisitionInfo;
            AutoCorrAcquisitionInfo = autoCorrAcquisitionInfo;
            ExposureQuality = exposureQuality;
        }

        public Guid? Patient
        {
            get { return patient; }
            set { patient = value; }
        }

        public string MediaStoragePathWhenNoPatientIsGiven
        {
            get { return mediaStoragePathWhenNoPatientIsGiven; }
            set
            {
                mediaStoragePathWhenNoPatientIsGiven = value;
            }
        }

        public string ScanDescriptor
        {
            get { return scanDescriptor; }
            set
            {
                scanDescriptor = value;
            }
        }

        public string ImageDescriptor
        {
            get { return imageDescriptor; }
            set
            {
                imageDescriptor = value;
            }
        }

        public Guid OrderId
        {
            get { return orderId; }
            set
            {
                orderId = value;
            }
        }

        public bool WasTriggeredByUser
        {
            get { return wasTriggeredByUser; }
            set
            {
                wasTriggeredByUser = value;
            }
        }

        public bool IsBillingRelevant
        {
            get { return isBillingRelevant; }
            set
            {
                isBillingRelevant = value;
            }
        }

        public string[] AnatomicRegions
        {
            get { return anatomicRegions; }
            set
            {
                anatomicRegions = value;
            }
        }

        public ImageHeader ImageHeader
        {
            get { return imageHeader; }
            set
            {
                imageHeader = value;
            }
        }

        public GeneralAcquisitionInfo GeneralAcquisitionInfo
        {
            get { return generalAcquisitionInfo; }
            set
            {
                generalAcquisitionInfo = value;
            }
        }

        public AutoCorrAcquisitionInfo AutoCorrAcquisitionInfo
        {
            get { return autoCorrAcquisitionInfo; }
            set
            {
                autoCorrAcquisitionInfo = value;
            }
        }

        public ExposureQuality ExposureQuality
        {
            get { return exposureQuality; }
            set
            {
                exposureQuality = value;
            }
        }

        public OrientationMarker OrientationMarker
        {
            get { return orientationMarker; }
            set
            {
                orientationMarker = value;
            }
        }

        public ImageProcessingHints ImageProcessingHints
        {
            get { return imageProcessingHints; }
            set
            {
                imageProcessingHints = value;
            }
        }

        /// <summary>
        /// Checks ImageHeader, GeneralAcquisitionInfo and OrientationMarker in that order and stops
        /// at the first null one, so the exception names only that member even if later ones are
        /// also null; for example, with only OrientationMarker missing the message is
        /// "OrientationMarker is null!".
        /// </summary>
        public void Assert()
        {
            AssertNotNull(this.ImageHeader, nameof(this.ImageHeader));
            AssertNotNull(this.GeneralAcquisitionInfo, nameof(this.GeneralAcquisitionInfo));
            AssertNotNull(this.OrientationMarker, nameof(this.OrientationMarker));
        }


        /// <summary>
        /// Throws the base Exception type with the given name followed by " is null!", so callers
        /// cannot catch this failure by a more specific exception type.
        /// </summary>
        private static void AssertNotNull(object value, string name)
        {
            if (value == null)
            {
                throw new Exception(name + " is null!");
            }
        }

    }
}
