/*
 * Holds the data needed to attach a raster image: a user-trigger flag, station and media names, a
 * creation time and four nested info objects, each a plain get/set over a private field. It can be
 * filled in one call through the full constructor or built empty and filled through setters.
 * Assert then checks that MediaName, ImageHeader and GeneralAcquisitionInfo are non-null; the
 * other members are not checked.
 */
using System;

namespace Evvovik.Api.AppServices.V4.Types.Media
{
    public class RasterImageAttachInfo
    {
        private bool fhk;
        private string fhl;
        private string fhm;
        private DateTime fhn;
        private ImageHeader fho;
        private GeneralAcquisitionInfo fhp;
        private AutoCorrAcquisitionInfo fhq;
        private OrientationMarker fhr;

        /// <summary>
        /// Leaves every reference null and CreationTime at default(DateTime), so Assert throws
        /// until the three required members are set.
        /// </summary>
        public RasterImageAttachInfo()
        {
        }

        /// <summary>
        /// Only autoCorrAcquisitionInfo is optional and defaults to null; orientationMarker must be
        /// passed, but Assert does not check it.
        /// </summary>
        public RasterImageAttachInfo(bool wasTriggeredByUser, string requestingStationName, string mediaName,
            DateTime creationTime, ImageHeader imageHeader, GeneralAcquisitionInfo generalAcquisitionInfo,
            OrientationMarker orientationMarker, AutoCorrAcquisitionInfo autoCorrAcquisitionInfo = null)
        {
            WasTriggeredByUser = wasTriggeredByUser;
            RequestingStationName = requestingStationName;
            MediaName = mediaName;
            CreationTime = creationTime;
            ImageHeader = imageHeader;
            GeneralAcquisitionInfo = generalAcquisitionInfo;
            AutoCorrAcquisitionInfo = autoCorrAcquisitionInfo;
            OrientationMarker = orientationMarker;
        }

        public bool WasTriggeredByUser
        {
            get { return fhk; }
            set { fhk = value; }
        }

        public string RequestingStationName
        {
            get { return fhl; }
            set { fhl = value; }
        }

        public string MediaName
        {
            get { return fhm; }
            set { fhm = value; }
        }

        public DateTime CreationTime
        {
            get { return fhn; }
            set { fhn = value; }
        }

        public ImageHeader ImageHeader
        {
            get { return fho; }
            set { fho = value; }
        }

        public GeneralAcquisitionInfo GeneralAcquisitionInfo
        {
            get { return fhp; }
            set { fhp = value; }
        }

        public AutoCorrAcquisitionInfo AutoCorrAcquisitionInfo
        {
            get { return fhq; }
            set { fhq = value; }
        }

        public OrientationMarker OrientationMarker
        {
            get { return fhr; }
            set { fhr = value; }
        }

        /// <summary>
        /// Checks run in a fixed order, so if both MediaName and ImageHeader are null, the
        /// exception names MediaName. An empty MediaName passes because only null is rejected.
        /// </summary>
        public void Assert()
        {
            AssertNotNull(MediaName, "MediaName");
            AssertNotNull(ImageHeader, "ImageHeader");
            AssertNotNull(GeneralAcquisitionInfo, "GeneralAcquisitionInfo");
        }

        private static void AssertNotNull(object value, string name)
        {
            // Throws a plain System.Exception whose message reads, for example, "ImageHeader must
            // be set".
            if (value == null)
                throw new Exception(name + " must be set");
        }
    }
}
