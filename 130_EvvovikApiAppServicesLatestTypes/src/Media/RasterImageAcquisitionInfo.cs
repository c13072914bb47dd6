/*
 * Describes a newly acquired raster image for submission: patient or storage path, descriptors,
 * order, flags, regions, header and acquisition records. Only the full constructor replaces a null
 * region list with an empty array. Assert rejects the instance when any of the three records it
 * checks is null.
 */
using System;

namespace Evvovik.Api.AppServices.Latest.Types.Media
{
    public class RasterImageAcquisitionInfo
    {
        /// <summary>
        /// Leaves every reference null and every flag false, except NotifyOnImport, which is true.
        /// </summary>
        public RasterImageAcquisitionInfo() { }

        /// <summary>
        /// The last four parameters default to null; the header, general info and orientation
        /// marker have no default, yet may still be passed null, which only Assert catches.
        /// </summary>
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
            ExposureQuality exposureQuality = null,
            string md5IntegrityHash = null)
        {
            Patient = patient;
            MediaStoragePathWhenNoPatientIsGiven = mediaStoragePathWhenNoPatientIsGiven;
            ScanDescriptor = scanDescriptor;
            ImageDescriptor = imageDescriptor;
            OrderId = orderId;
            WasTriggeredByUser = wasTriggeredByUser;
            IsBillingRelevant = isBillingRelevant;
            // A null argument becomes an empty array, so AnatomicRegions read after this
            // constructor needs no null check.
            AnatomicRegions = anatomicRegions ?? new string[] {};
            ImageHeader = imageHeader;
            OrientationMarker = orientationMarker;
            ImageProcessingHints = imageProcessingHints;
            GeneralAcquisitionInfo = generalAcquisitionInfo;
            AutoCorrAcquisitionInfo = autoCorrAcquisitionInfo;
            ExposureQuality = exposureQuality;
            Md5IntegrityHash = md5IntegrityHash;
        }
        public Guid? Patient { get; set; }
        public string MediaStoragePathWhenNoPatientIsGiven { get; set; }
        public string ScanDescriptor { get; set; }
        public string ImageDescriptor { get; set; }
        public Guid? OrderId { get; set; }
        public bool WasTriggeredByUser { get; set; }
        /// <summary>
        /// Neither constructor sets it, so it stays false unless assigned.
        /// </summary>
        public bool IsImport { get; set; }
        public bool IsBillingRelevant { get; set; }
        public string[] AnatomicRegions { get; set; }
        public ImageHeader ImageHeader { get; set; }
        public GeneralAcquisitionInfo GeneralAcquisitionInfo { get; set; }
        public AutoCorrAcquisitionInfo AutoCorrAcquisitionInfo { get; set; }
        public ExposureQuality ExposureQuality { get; set; }
        public OrientationMarker OrientationMarker { get; set; }
        public ImageProcessingHints ImageProcessingHints { get; set; }
        public string Md5IntegrityHash { get; set; }
        /// <summary>
        /// True after either constructor, since the initializer runs before each body.
        /// </summary>
        public bool NotifyOnImport { get; set; } = true;

        /// <summary>
        /// Checks ImageHeader, GeneralAcquisitionInfo and OrientationMarker in that order and
        /// throws on the first null; with only the second missing, the message is
        /// "GeneralAcquisitionInfo must not be null.".
        /// </summary>
        public void Assert()
        {
            AssertNotNull(ImageHeader, nameof(ImageHeader));
            AssertNotNull(GeneralAcquisitionInfo, nameof(GeneralAcquisitionInfo));
            AssertNotNull(OrientationMarker, nameof(OrientationMarker));
        }

        private static void AssertNotNull(object value, string name)
        {
            if (value == null)
            {
                throw new Exception(name + " must not be null.");
            }
        }
    }
}
