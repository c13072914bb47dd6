/*
 * Carries the data for attaching a raster image: a user-trigger flag, the requesting station and
 * media name, a creation time, and nested header, acquisition and orientation objects. It is built
 * through the full constructor or the parameterless one plus setters, with no checks on the way
 * in. Assert is the separate step that requires ImageHeader, GeneralAcquisitionInfo and
 * OrientationMarker to be non-null.
 */
using System;
 
 namespace Evvovik.Api.AppServices.V3.Types.Media
 {
    public class RasterImageAttachInfo
    {
        private bool wasTriggeredByUser;
        private string requestingStationName;
        private string mediaName;
        private DateTime creationTime;
        private ImageHeader imageHeader;
        private GeneralAcquisitionInfo generalAcquisitionInfo;
        private AutoCorrAcquisitionInfo autoCorrAcquisitionInfo;
        private OrientationMarker orientationMarker;

        /// <summary>
        /// Leaves the strings and nested objects null and CreationTime at default(DateTime), so the
        /// setters must fill the required objects before Assert can pass.
        /// </summary>
        public RasterImageAttachInfo()
        {
        }

        /// <summary>
        /// Only autoCorrAcquisitionInfo is optional; it may stay null because Assert does not check
        /// it, and none of the arguments is validated here.
        /// </summary>
        public RasterImageAttachInfo(bool wasTriggeredByUser, string requestingStationName, string mediaName, DateTime creationTime, ImageHeader imageHeader,
            GeneralAcquisitionInfo generalAcquisitionInfo, OrientationMarker orientationMarker, AutoCorrAcquisitionInfo autoCorrAcquisitionInfo = null)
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

        public bool WasTriggeredByUser
        {
            get { return wasTriggeredByUser; }
            set
            {
                wasTriggeredByUser = value;
            }
         
        }

        public string RequestingStationName
        {
            get { return requestingStationName; }
            set
            {
                requestingStationName = value;
            }
        }

        public string MediaName
        {
            get { return mediaName; }
            set
            {
                mediaName = value;
            }
        }

        public DateTime CreationTime
        {
            get { return creationTime; }
            set
            {
                creationTime = value;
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

        public OrientationMarker OrientationMarker
        {
            get { return orientationMarker; }
            set
            {
                orientationMarker = value;
            }
        }

        /// <summary>
        /// Checks the three members in the same order as the acquisition type: the first null one
        /// throws and the rest are not examined.
        /// </summary>
        public void Assert()
        {
            AssertNotNull(this.ImageHeader, nameof(this.ImageHeader));
            AssertNotNull(this.GeneralAcquisitionInfo, nameof(this.GeneralAcquisitionInfo));
            AssertNotNull(this.OrientationMarker, nameof(this.OrientationMarker));
        }


        /// <summary>
        /// Throws a plain Exception whose message is the member name followed by " is null!".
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
