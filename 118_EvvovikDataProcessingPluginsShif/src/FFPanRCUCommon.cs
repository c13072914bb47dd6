using System;
using System.Collections.Generic;
using System.Linq;
using Evvovik.Acquisition.Common.Defines;
using Evvovik.DataProcessing.Base.DataTypes;
using Evvovik.DataProcessing.Base.Definitions;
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

        public RecordingEnd RecordingEnd { get; set; }

        public bool IsRecoInitializationComplete { get; set; }

        /// <summary>
        /// Frame counter of the part image (one element, so that it can be incremented with Interlocked).
        /// </summary>
        public int[] ImageIndexPartImage { get; } = new int[1];

        public List<float[]>[] SensorPoints { get; set; }

        public List<ProjectionMatrix>[] ProjectionMatrices { get; set; }

        public P2K_EO_FCTID_TYPE JawRegion { get; private set; }

        public P2K_EO_FCTID_TYPE JawType { get; private set; }

        public P2K_EO_FCTID_TYPE TmjAngle { get; private set; }

        public float DiaphragmSigma { get; set; }

        public float FocusDetectorDistance { get; private set; }

        public float SensorBottomZPosition { get; private set; }

        public float TubeBottomZPosition { get; private set; }

        public SensorArea DiaphragmSensorAreaPX { get; private set; }

        public SensorArea RadiatedSensorAreaPX { get; private set; }

        public class SensorArea
        {
            public IRoi Roi { get; set; }

            public override string ToString()
            {
                return Roi == null ? "none" : $"X={Roi.X} Y={Roi.Y} W={Roi.Width} H={Roi.Height}";
            }
        }

        public bool VerifyRequiredRecordingData(Logger logger)
        {
            if (RecordingBeginV2?.Image == null)
            {
                logger.Error("RecordingBeginV2 with image data is missing");
                return false;
            }
            return true;
        }

        public void SetJawRegion(Logger logger)
        {
            JawRegion = RecordingBeginV2.Position?.JawRegion ?? (P2K_EO_FCTID_TYPE)uint.MaxValue;
            logger.Debug("JawRegion {0}", JawRegion);
        }

        public void SetJawType(Logger logger)
        {
            JawType = RecordingBeginV2.Position?.JawShape ?? (P2K_EO_FCTID_TYPE)uint.MaxValue;
            logger.Debug("JawType {0}", JawType);
        }

        public void SetTmjAngle(Logger logger)
        {
            TmjAngle = RecordingBeginV2.Image.TmAngle;
            logger.Debug("TmjAngle {0}", TmjAngle);
        }

        /// <summary>
        /// Distances of the track geometry (focus-detector distance, sensor and tube bottom positions).
        /// </summary>
        public void CalculateSensorSizePX()
        {
            CXGConstants constants = TrackData?.GetConstants();
            if (constants == null)
            {
                return;
            }
            FocusDetectorDistance = constants.GetSensorFocusDist();
            SensorBottomZPosition = constants.GetSensorBottomZPosition();
            TubeBottomZPosition = constants.GetTubeBottomZPosition();
        }

        /// <summary>
        /// The whole sensor; it is also the radiated area until CalculateRadiatedSensorAreaPX narrows it.
        /// </summary>
        public void CalculateDiaphragmSensorAreaPX(Logger logger)
        {
            DiaphragmSensorAreaPX = new SensorArea { Roi = new BasicRoi(0, 0, SensorWidthPx, SensorHeightPx) };
            RadiatedSensorAreaPX = DiaphragmSensorAreaPX;
            logger.Debug("Diaphragm sensor area {0}", DiaphragmSensorAreaPX);
        }

        /// <summary>
        /// The frame's radiated ROI less the collimator safety borders (mm), kept inside the sensor; without a ROI the
        /// whole sensor with the reason in errorMessage.
        /// </summary>
        public void CalculateRadiatedSensorAreaPX(Logger logger, ref string errorMessage, IRoi frameRoi, float leftMM, float rightMM, float topMM, float bottomMM)
        {
            if (frameRoi == null || frameRoi.Width <= 0 || frameRoi.Height <= 0)
            {
                errorMessage = "no radiated area (ROI) in the frame, the whole sensor is used";
                RadiatedSensorAreaPX = DiaphragmSensorAreaPX;
                return;
            }

            int left = (int)Math.Round(leftMM / SensorPixelSize);
            int right = (int)Math.Round(rightMM / SensorPixelSize);
            int top = (int)Math.Round(topMM / SensorPixelSize);
            int bottom = (int)Math.Round(bottomMM / SensorPixelSize);
            int x0 = Math.Max(0, frameRoi.X + left);
            int y0 = Math.Max(0, frameRoi.Y + top);
            int x1 = Math.Min(SensorWidthPx, frameRoi.X + frameRoi.Width - right);
            int y1 = Math.Min(SensorHeightPx, frameRoi.Y + frameRoi.Height - bottom);
            if (x1 <= x0 || y1 <= y0)
            {
                errorMessage = "the safety borders leave no radiated area, the whole sensor is used";
                RadiatedSensorAreaPX = DiaphragmSensorAreaPX;
                return;
            }
            RadiatedSensorAreaPX = new SensorArea { Roi = new BasicRoi(x0, y0, x1 - x0, y1 - y0) };
            logger.Debug("Radiated sensor area {0}", RadiatedSensorAreaPX);
        }

        /// <summary>
        /// A panoramic view shows the patient's right side on the left of the image.
        /// </summary>
        public void SetLRMarkerDescription(Logger logger, IOPGImage<float> image)
        {
            image.LRDescription = new LRDescriptionType { Position = LRDescriptionType.PositionType.LEFT, Letter = LRDescriptionType.LetterType.R };
        }

        /// <summary>
        /// The reconstruction is complete when the recording ended normally.
        /// </summary>
        public void SetRecordingInformation(Logger logger, Func<string, object, bool, int> setMetaData, Func<string, int, long, long> getMetaData, IOPGImage<float> image)
        {
            image.ReconstructionComplete = RecordingEnd != null && RecordingEnd.Dose != null
                                           && RecordingEnd.Dose.TerminationStateLong == (long)P2K_TAKE_TERMINATION_STATE.P2K_TERMINATION_OK;
            logger.Debug("ReconstructionComplete {0}", image.ReconstructionComplete);
        }
    }
}
