using System;

namespace Evvovik.Api.AppServices.V4.Types.Media
{
    /// <summary>
    /// Contains all input/configuration options for an image acquisition.
    /// </summary>
    public class RasterImageAcquisitionInfo
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public RasterImageAcquisitionInfo()
        {
            // Doesn't do anything, only here to be serialisable.
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public RasterImageAcquisitionInfo(Guid? patient, string mediaStoragePathWhenNoPatientIsGiven, string scanDescriptor,
                                          string imageDescriptor, Guid? orderId, bool wasTriggeredByUser, bool isBillingRelevant, string[] anatomicRegions,
                                          ImageHeader imageHeader, GeneralAcquisitionInfo generalAcquisitionInfo, OrientationMarker orientationMarker,
                                          ImageProcessingHints imageProcessingHints = null, AutoCorrAcquisitionInfo autoCorrAcquisitionInfo = null,
                                          ExposureQuality exposureQuality = null)
        {
            // Assignments are kept in the same order as the parameters and do no checking; call
            // Assert afterwards to check the required parts.
            Patient = patient;
            MediaStoragePathWhenNoPatientIsGiven = mediaStoragePathWhenNoPatientIsGiven;
            ScanDescriptor = scanDescriptor;
            ImageDescriptor = imageDescriptor;
            OrderId = orderId;
            WasTriggeredByUser = wasTriggeredByUser;
            IsBillingRelevant = isBillingRelevant;
            // A null region list becomes an empty array so readers can loop over it without a null
            // check. This applies only here, because the property setter and the parameterless
            // constructor still allow null.
            AnatomicRegions = anatomicRegions ?? new string[0];
            ImageHeader = imageHeader;
            OrientationMarker = orientationMarker;
            ImageProcessingHints = imageProcessingHints;
            GeneralAcquisitionInfo = generalAcquisitionInfo;
            AutoCorrAcquisitionInfo = autoCorrAcquisitionInfo;
            ExposureQuality = exposureQuality;
        }

        #region Properties

        /// <summary>
        /// Id of a patient for which was aquired.
        /// </summary>
        public Guid? Patient { get; set; }


        /// <summary>
        /// Path for media storage, if no patient is given
        /// </summary>
        public string MediaStoragePathWhenNoPatientIsGiven { get; set; }

        /// <summary>
        /// Optional description of the scan.
        /// </summary>
        public string ScanDescriptor { get; set; }

        /// <summary>
        /// Optional description of the image.
        /// </summary>
        public string ImageDescriptor { get; set; }

        /// <summary>
        /// Id of the iOrder of which the acquisition took place.
        /// </summary>
        public Guid? OrderId { get; set; }

        /// <summary>
        /// Indicator wether the acquisition was triggered by a user.
        /// </summary>
        public bool WasTriggeredByUser { get; set; }

        /// <summary>
        /// Indicator wether the acquisition is to be considered as to be billed.
        /// </summary>
        public bool IsBillingRelevant { get; set; }

        /// <summary>
        /// The anatomic regions that are expected.
        /// </summary>
        public string[] AnatomicRegions { get; set; }

        /// <summary>
        /// Image header information as provided by th hardware.
        /// </summary>
        public ImageHeader ImageHeader { get; set; }

        /// <summary>
        /// General configuration for the acquisition.
        /// </summary>
        public GeneralAcquisitionInfo GeneralAcquisitionInfo { get; set; }

        /// <summary>
        /// Configuration options for auto correction functionality.
        /// </summary>
        public AutoCorrAcquisitionInfo AutoCorrAcquisitionInfo { get; set; }

        /// <summary>
        /// Description of the image quality.
        /// </summary>
        public ExposureQuality ExposureQuality { get; set; }

        /// <summary>
        /// Information regarding the orientation.
        /// </summary>
        public OrientationMarker OrientationMarker { get; set; }

        /// <summary>
        /// Hints for further image processing.
        /// </summary>
        public ImageProcessingHints ImageProcessingHints { get; set; }
        #endregion

        /// <summary>
        /// Assert the instance for validity and completeness. Throws an exception if there is an error.
        /// </summary>
        /// <exception cref="Exception">Throws an exception, if not all required information is present.</exception>
        public void Assert()
        {
            // Only these three parts are required. Patient, OrderId, the descriptors, the storage
            // path and the optional hint objects may all be null and still pass.
            AssertNotNull(ImageHeader, nameof(ImageHeader));
            AssertNotNull(GeneralAcquisitionInfo, nameof(GeneralAcquisitionInfo));
            AssertNotNull(OrientationMarker, nameof(OrientationMarker));
        }

        /// <summary>
        /// Reports the first missing part by name, for example "ImageHeader must not be NULL.", so
        /// the checks above run in a fixed order and only the first failure is reported.
        /// </summary>
        private static void AssertNotNull(object value, string name)
        {
            // A plain Exception is thrown rather than ArgumentNullException, so callers that catch
            // a narrower type will not catch it.
            if (value == null) throw new Exception($"{name} must not be NULL.");
        }

    }
}
