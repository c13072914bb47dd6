/*
 * Describes a raster image attached by a station, with media name, creation time, header and
 * acquisition records. Assert throws a plain Exception naming the first of ImageHeader,
 * GeneralAcquisitionInfo and OrientationMarker that is null, checked in that order.
 */
using System;

namespace Evvovik.Api.AppServices.Latest.Types.Media
{
    public class RasterImageAttachInfo
    {
        /// <summary>
        /// Leaves every reference null and WasTriggeredByUser false, so Assert fails on this
        /// instance until the three checked records are set.
        /// </summary>
        public RasterImageAttachInfo() { }

        /// <summary>
        /// Only autoCorrAcquisitionInfo is optional; creationTime is stored as given, with no check
        /// of its kind or range.
        /// </summary>
        public RasterImageAttachInfo(
            bool wasTriggeredByUser,
            string requestingStationName,
            string mediaName,
            DateTime creationTime,
            ImageHeader imageHeader,
            GeneralAcquisitionInfo generalAcquisitionInfo,
            OrientationMarker orientationMarker,
            AutoCorrAcquisitionInfo autoCorrAcquisitionInfo = null)
        {
            WasTriggeredByUser = wasTriggeredByUser;
            RequestingStationName = requestingStationName;
            MediaName = mediaName;
            CreationTime = creationTime;
            ImageHeader = imageHeader;
            OrientationMarker = orientationMarker;
            GeneralAcquisitionInfo = generalAcquisitionInfo;
            AutoCorrAcquisitionInfo = autoCorrAcquisitionInfo;
        }
        public bool WasTriggeredByUser { get; set; }
        public string RequestingStationName { get; set; }
        public string MediaName { get; set; }
        public DateTime CreationTime { get; set; }
        public ImageHeader ImageHeader { get; set; }
        public GeneralAcquisitionInfo GeneralAcquisitionInfo { get; set; }
        public AutoCorrAcquisitionInfo AutoCorrAcquisitionInfo { get; set; }
        public OrientationMarker OrientationMarker { get; set; }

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
