using System;
using System.Linq;
using Evvovik.Acquisition.Common.Defines;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DataProcessing.Tools.Logging;
using Evvovik.DataProcessing.Tools.TrackDataStorage;

namespace Evvovik.DataProcessing.Tools.RCUCommon
{
    /// <summary>
    /// Recording and sensor state shared by the panoramic reconstruction units: the recording begin, the track data
    /// and the program, track type and sensor geometry taken from them.
    /// </summary>
    public class FFPanRCUCommon
    {
        public RecordingBeginV2 RecordingBeginV2 { get; set; }

        public CTrackData TrackData { get; set; }

        public bool CreateGapImage { get; set; }

        public bool IsRecoInitialized { get; set; }

        public P2K_EO_FCTID_TYPE ProgramType { get; private set; }

        public long SequenceID => RecordingBeginV2?.Image?.SequenceID ?? 0;

        public CProgPars.TRACKTYPE TrackTypeEnum { get; private set; }

        public int SensorWidthPx { get; set; }

        public int SensorHeightPx { get; set; }

        /// <summary>
        /// Sensor pixel size in mm.
        /// </summary>
        public float SensorPixelSize { get; set; }

        /// <summary>
        /// Track type and sensor geometry from the track data; false with the reason when there is none.
        /// </summary>
        public bool SetTrackDataSettings(Logger logger, ref string errorMessage)
        {
            if (TrackData == null || TrackData.GetProgPars() == null)
            {
                errorMessage = "no track data";
                return false;
            }

            TrackTypeEnum = TrackData.GetProgPars().GetTrackType();
            CXGConstants constants = TrackData.GetConstants();
            float binning = Math.Max(1.0f, TrackData.GetProgPars().GetPixelBinning());
            SensorPixelSize = constants.GetPixelSize() * binning;
            SensorWidthPx = (int)Math.Round(constants.GetSensorWidth() / SensorPixelSize);
            SensorHeightPx = (int)Math.Round(constants.GetSensorHeight() / SensorPixelSize);
            logger.Debug("TrackType {0}, sensor {1}x{2} px, pixel size {3} mm", TrackTypeEnum, SensorWidthPx, SensorHeightPx, SensorPixelSize);
            return true;
        }

        /// <summary>
        /// The program number of the recording; a follower takes the preselected program.
        /// </summary>
        public void SetProgramType(Logger logger)
        {
            ProgramType = RecordingBeginV2.Image.ProgramNr;
            if (ProgramType == P2K_EO_FCTID_TYPE.P2K_EO_FCTID_FOLLOWER)
            {
                ProgramType = RecordingBeginV2.Image.PreselProgramNr;
            }
            logger.Debug("ProgramType {0}", ProgramType);
        }

        public void SetImageDimensionParametersBasedOnFrameData(int width, int height, float pixelSize, Logger logger)
        {
            SensorWidthPx = width;
            SensorHeightPx = height;
            SensorPixelSize = pixelSize;
            logger.Debug("Sensor from frame: {0}x{1} px, pixel size {2} mm", width, height, pixelSize);
        }

        /// <summary>
        /// Mean of the dark current rows (RecordingBeginV2 DarkCurrentRows) at the top of the frame; 0 without any.
        /// </summary>
        public float GetDcOffset<T>(IImage<T> image, Logger logger)
        {
            int rows = (int)Math.Min(RecordingBeginV2?.Image?.DarkCurrentRows ?? 0, image.Height);
            if (rows <= 0)
            {
                return 0;
            }

            double sum = 0;
            for (int y = 0; y < rows; y++)
            {
                for (int x = 0; x < image.Width; x++)
                {
                    sum += Convert.ToDouble(image.At(x, y));
                }
            }
            float offset = (float)(sum / ((double)rows * image.Width));
            logger.Debug("DC offset {0} from {1} rows", offset, rows);
            return offset;
        }
    }
}
