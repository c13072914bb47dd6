using Newtonsoft.Json;
using System;

namespace Evvovik.Api.AppServices.V5.Types.Media
{
    /// <summary>
    /// 2D image information retrieved during image attachment.
    /// </summary>
    public class RasterImageAttachInfo
    {
        bool wasTriggeredByUser;

        string requestingStationName;

        string mediaName;

        DateTime creationTime;

        ImageHeader imageHeader;

        GeneralAcquisitionInfo generalAcquisitionInfo;

        AutoCorrAcquisitionInfo autoCorrAcquisitionInfo;

        OrientationMarker orientationMarker;

        /// <summary>
        /// Constructor
        /// </summary>
        public RasterImageAttachInfo()
        {

        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="wasTriggeredByUser"></param>
        /// <param name="requestingStationName"></param>
        /// <param name="mediaName"></param>
        /// <param name="creationTime"></param>
        /// <param name="imageHeader"></param>
        /// <param name="generalAcquisitionInfo"></param>
        /// <param name="autoCorrAcquisitionInfo"></param>
        /// <param name="orientationMarker"></param>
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
           
            // Every argument is stored unchecked. Assert must be called separately to enforce the
            // required members.
            this.WasTriggeredByUser = wasTriggeredByUser;
            this.RequestingStationName = requestingStationName;
            this.MediaName = mediaName;
            this.CreationTime = creationTime;
            this.ImageHeader = imageHeader;
            this.GeneralAcquisitionInfo = generalAcquisitionInfo;
            this.OrientationMarker = orientationMarker;
            // Auto-correction info is the only optional argument and stays null when omitted.
            this.AutoCorrAcquisitionInfo = autoCorrAcquisitionInfo;
        }

        /// <summary>
        /// Flag indicating whether the image was triggered by the user.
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
        /// The station name.
        /// </summary>
        public string RequestingStationName
        {
            get { return this.requestingStationName; }
            set
            {
                this.requestingStationName = value;
            }
        }

        /// <summary>
        /// The media Id.
        /// </summary>
        public string MediaName
        {
            get { return this.mediaName; }
            set
            {
                this.mediaName = value;
            }
        }

        /// <summary>
        /// The creation time.
        /// </summary>
        public DateTime CreationTime
        {
            get { return this.creationTime; }
            set
            {
                this.creationTime = value;
            }
        }

        /// <summary>
        /// The image header.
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
        /// The general acquisition info.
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
        /// The auto corr acquisition info.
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
        /// Orientational data.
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
        /// Validates the instance - throws an <see cref="Exception"/> if this instance is not consistent.
        /// </summary>
        public void Assert()
        {
            // CreationTime is a value type, so boxing it yields a non-null object. The default
            // DateTime value therefore passes this check.
            AssertNotNull(this.CreationTime, nameof(this.CreationTime));
            // Only null is rejected here. An empty media name passes.
            AssertNotNull(this.MediaName, nameof(this.MediaName));
            AssertNotNull(this.ImageHeader, nameof(this.ImageHeader));
        }

        /// <summary>
        /// Same rule as the acquisition type: the message is the member name followed by the
        /// localized text for resource 26552.
        /// </summary>
        static void AssertNotNull(object value, string name)
        {
            if (value == null)
                throw new Exception(name + Localization.GetString(26552));
        }
    }

    /// <summary>
    /// A polymorphic transfer object used for scan updates.
    /// </summary>
    public class RasterImageUpdateInfo
    {
        /// <summary>
        /// A null rotation means no rotation value was supplied. A value is taken as degrees, and
        /// nothing here limits its range or normalizes it.
        /// </summary>
        double? rotation;

        AnatomicRegionsUpdateInfo anatomicRegionsUpdateInfo;

        /// <summary>
        /// Constructor
        /// </summary>
        public RasterImageUpdateInfo()
        {

        }

        /// <summary>
        /// The rotation in degrees to apply.
        /// </summary>
        public double? Rotation
        {
            get { return this.rotation; }
            set { this.rotation = value; }
        }

        /// <summary>
        /// Anatomic Regions Update-Info.
        /// </summary>
        public AnatomicRegionsUpdateInfo AnatomicRegions
        {
            // The property is named AnatomicRegions but holds an update object, not a string array
            // like the acquisition type. Code mapping between the two must not assume the same
            // shape.
            get { return this.anatomicRegionsUpdateInfo; }
            set
            {
                this.anatomicRegionsUpdateInfo = value;
            }
        }
    }
}
