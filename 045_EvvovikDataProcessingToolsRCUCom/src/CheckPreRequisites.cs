/*
 * Turns a recording's collimator (diaphragm) settings into the pixel region of the sensor that
 * receives radiation, and provides lookup helpers for calibration data.
 * CalculateRadiatedSensorArea drives the chain. It builds SensorSizePX,
 * CollimatorOffsetToSensorMM, DiaphragmPositionMM, DiaphragmSensorAreaPX and RadiatedSensorAreaPX
 * in that order, and each step takes the earlier results as input. ActualSafetyMarginPX and
 * DiaphragmLimitedAreaInReconstructedImagePX take a radiated area and a diaphragm area afterwards
 * and turn the margins into a region of a reconstructed image. Other static methods check whether
 * a blemish map can be read for a recording, map geometry calibration ids to sub types and
 * metadata keys, and classify jaw region values by collimated side.
 */
using System;

using Evvovik.Acquisition.Common.Defines;
using Evvovik.DataProcessing.Base.DataTypes;
using Evvovik.DataProcessing.Base.Exceptions;
using Evvovik.DataProcessing.Base.Interfaces;

using Evvovik.DataProcessing.Tools.Logging;
using Evvovik.DataProcessing.Tools.TrackDataStorage;

namespace Evvovik.DataProcessing.Tools.RCUCommon
{
    /// <summary>
    /// The outer class has no fields, so its static methods share no state; the nested types only
    /// expose getter properties set in their constructors.
    /// </summary>
    public class CheckPreRequisites

    {
        #region Basic Areas

        /// <summary>Size of the sensor in pixels</summary>
        public class SensorSizePX
        {
            /// <summary>
            /// Both pixel counts and PixelSizeMM describe the binned sensor, not the native pixel
            /// grid.
            /// </summary>
            public int SensorWidthPX { get; }
            public int SensorHeightPX { get; }
            public float PixelSizeMM { get; }

            public SensorSizePX(P2K_EO_FCTID_TYPE pixelBinning, float basePixelSizeMM, float physicalSensorWidthMM, float physicalSensorHeightMM)
            {
                // Binning values other than 2x2, 3x3 and 4x4, including 1x1, leave the factor at
                // 1.
                int binning = 1;
                switch (pixelBinning)
                {
                    case P2K_EO_FCTID_TYPE.P2K_EO_FCTID_BINNING_2X2:
                        binning = 2;
                        break;
                    case P2K_EO_FCTID_TYPE.P2K_EO_FCTID_BINNING_3X3:
                        binning = 3;
                        break;

                    case P2K_EO_FCTID_TYPE.P2K_EO_FCTID_BINNING_4X4:
                        binning = 4;
                        break;
                }

                PixelSizeMM = basePixelSizeMM;
                // The native pixel count comes first; Math.Round rounds a midpoint to the even
                // neighbour by default. Example: 30 mm at 0.1 mm gives 300 px.
                SensorWidthPX = (int)Math.Round(physicalSensorWidthMM / PixelSizeMM);
                SensorHeightPX = (int)Math.Round(physicalSensorHeightMM / PixelSizeMM);

                // With 2x2 binning the example becomes a 0.2 mm pixel and 300 / 2 = 150 px;
                // integer division drops any remainder, so 301 native px also give 150.
                PixelSizeMM = PixelSizeMM * binning;
                SensorWidthPX /= binning;
                SensorHeightPX /= binning;
            }

            public override string ToString()
            {
                return $"w={SensorWidthPX};h={SensorHeightPX};pixelSize={PixelSizeMM}";
            }
        }

        public class DiaphragmPositionMM
        {
            private readonly float _top;
            public float Top => _top;

            private readonly float _bottom;
            public float Bottom => _bottom;

            private readonly float _left;
            public float Left => _left;

            private readonly float _right;
            public float Right => _right;

            /// <summary>
            /// The readonly edge fields are filled through out parameters, which the constructor
            /// may do. Bottom and Top come from the vertical calculation, Left and Right from the
            /// horizontal one, each shifted by the matching collimator offset.
            /// </summary>
            public DiaphragmPositionMM(RecordingBeginV2 recordingBeginV2, CXGConstants deviceConstants, CProgPars.TRACKTYPE trackType, CollimatorOffsetToSensorMM collimatorOffset)
            {
                // All four calibration offsets at zero only causes a warning; the calculation
                // still runs with zero offsets.
                if (recordingBeginV2.Diaphragm.CollShiftOffsHor == 0 && recordingBeginV2.Diaphragm.CollShiftOffsVer == 0 &&
                    recordingBeginV2.Diaphragm.CollOpenOffsHor == 0 && recordingBeginV2.Diaphragm.CollOpenOffsVer == 0)
                {
                    var logger = new Logger("CheckPreRequisites");
                    logger.Warn("All Collimator Offsets are 0, collimator seems to be uncalibrated");
                }

                // The same side flag feeds both axes, so it is decided once from the track type
                // and the device software version.
                bool useSensorCollimatorSide = UseSensorCollimatorSide(recordingBeginV2, trackType);
                CalcDiaphragmVerticalPosOnDetector(recordingBeginV2.Diaphragm, deviceConstants, useSensorCollimatorSide, collimatorOffset.YLower, out _bottom, out _top);
                CalcDiaphragmHorizontalPosOnDetector(recordingBeginV2.Diaphragm, deviceConstants, useSensorCollimatorSide, collimatorOffset.XLeft, out _left, out _right);

            }

            public override string ToString()
            {
                return $"t={Top};b={Bottom};l={Left};r={Right}";
            }

        }

        /// <summary> Offset of the collimator to the sensor
        /// </summary>
        public class CollimatorOffsetToSensorMM
        {
            public float XLeft { get; }
            public float YLower { get; }


            /// <summary>
            /// Gives the millimetre offset added to every projected diaphragm edge. An unsupported
            /// sensor type keeps both values at 0 and only logs an error, so the caller still gets
            /// a result.
            /// </summary>
            public CollimatorOffsetToSensorMM(P2K_SENSOR_TYPE sensorType, bool isConeBeamAcquisition, float sensorWidthMM)
            {
                XLeft = 0f;
                YLower = 0f;
                switch (sensorType)
                {

                    case P2K_SENSOR_TYPE.INW_2524_D_3: // Not tested. Assuming same as INW_1308_D_3
                    case P2K_SENSOR_TYPE.INW_0503D:    // Not tested. Assuming same as INW_1308_D_3. Factor was not experimentally determined.
                    case P2K_SENSOR_TYPE.INW_1308_D_3:

                        // For these sensors cone beam uses fixed offsets, while other recordings
                        // centre horizontally on half the sensor width.
                        if (isConeBeamAcquisition)
                        {
                            XLeft = 38;
                            YLower = 10;
                        }
                        else
                        {
                            YLower = 10;
                            // Example: a 146 mm wide sensor gives XLeft = 73.
                            XLeft = sensorWidthMM / 2;
                        }
                        break;
                    case P2K_SENSOR_TYPE.LESCAN:
                    case P2K_SENSOR_TYPE.SENSIAM:
                        // These two types use a 5 mm vertical offset and half the width
                        // horizontally, whatever the acquisition kind.
                        YLower = 5;
                        XLeft = sensorWidthMM / 2;
                        break;
                    default:
                        var logger = new Logger("CalculateDiaphragmPosition");
                        logger.Error("Unsupported sensor type for calculating diaphragm position.");
                        break;
                }
            }

            public override string ToString()
            {
                return $"XLeft={XLeft};YLower={YLower}";
            }

        }

        /// <summary>Area of the shutter in px</summary>
        public class DiaphragmSensorAreaPX
        {
            /// <summary>
            /// X and EndX come from the Right and Left edges and Y and EndY from Bottom and Top,
            /// since right and bottom are the smaller image coordinates.
            /// </summary>
            public int X { get; }
            public int EndX { get; }
            public int Y { get; }
            public int EndY { get; }

            public DiaphragmSensorAreaPX(DiaphragmPositionMM diaPosMM, float pixelSizeMM)
            {
                // Convert.ToInt32 rounds to the nearest integer and throws OverflowException if
                // the quotient does not fit, which includes a pixel size of 0.
                Y = Convert.ToInt32(diaPosMM.Bottom / pixelSizeMM);
                EndY = Convert.ToInt32(diaPosMM.Top / pixelSizeMM);
                X = Convert.ToInt32(diaPosMM.Right / pixelSizeMM);
                EndX = Convert.ToInt32(diaPosMM.Left / pixelSizeMM);
            }

            public override string ToString()
            {
                return $"Y={Y}, YEnd={EndY}, X={X}, XEnd={EndX}";
            }
        }

        /// <summary>Actually left and added Default Safety Margin</summary>
        /// Compare defect Excel
        public class ActualSafetyMarginPX
        {
            /// <summary>
            /// Margins are in pixels; each is the distance between a radiated ROI edge and the
            /// matching diaphragm edge.
            /// </summary>
            public int Left { get; }
            public int Right { get; }
            public int Top { get; }
            public int Bottom { get; }

            public ActualSafetyMarginPX(RadiatedSensorAreaPX radArea, DiaphragmSensorAreaPX diaArea)
            {
                // EndX of the diaphragm area holds the left edge, so Left is the ROI end minus it.
                // Example: ROI end 110 and diaphragm EndX 100 give 10.
                Left = radArea.Roi.EndX() - diaArea.EndX;
                // Right and Bottom subtract the ROI start from the diaphragm start; a ROI clamped
                // at 0 gives a margin smaller than the safety border asked for.
                Right = diaArea.X - radArea.Roi.X;
                Top = radArea.Roi.EndY() - diaArea.EndY;
                Bottom = diaArea.Y - radArea.Roi.Y;
            }

            public override string ToString()
            {
                return $"Left={Left}, Right={Right}, Top={Top}, Bottom={Bottom}";
            }
        }

        /// <summary>
        /// Overlap between diaphragm and sensor.
        /// Radiated field of view.
        ///
        /// </summary>
        public class RadiatedSensorAreaPX
        {

            public BasicRoi Roi { get; }

            /// <summary>
            /// Widens the diaphragm area by the safety borders, clips it to the sensor and, for
            /// cone beam, mirrors it horizontally.
            /// </summary>
            public RadiatedSensorAreaPX(bool isConeBeamAcquisition, DiaphragmSensorAreaPX diaPosPX, SensorSizePX sensorSizePX, float safetyBorderLeftMM, float safetyBorderRightMM, float safetyBorderTopMM, float safetyBorderBottomMM)
            {
                // top is up,  bottom is down; not confusing at all ...

                int safetyBorderTopPX = Convert.ToInt32(safetyBorderTopMM / sensorSizePX.PixelSizeMM);
                // Each border is converted with the binned pixel size from SensorSizePX, so the
                // same millimetre border gives fewer pixels at higher binning.
                int safetyBorderBottomPX = Convert.ToInt32(safetyBorderBottomMM / sensorSizePX.PixelSizeMM);
                int safetyBorderLeftPX = Convert.ToInt32(safetyBorderLeftMM / sensorSizePX.PixelSizeMM);
                int safetyBorderRightPX = Convert.ToInt32(safetyBorderRightMM / sensorSizePX.PixelSizeMM);

                // The start edges are clamped to 0 and the end edges to the sensor size, so the
                // area never extends past the sensor.
                var radTop = Math.Max(diaPosPX.Y - safetyBorderBottomPX, 0);   // bottom := smaller value on image
                var radBottom = Math.Min(diaPosPX.EndY + safetyBorderTopPX, sensorSizePX.SensorHeightPX);  // same, but top
                var radLeft = Math.Max(diaPosPX.X - safetyBorderRightPX, 0);  // right := smaller  value on image
                var radRight = Math.Min(diaPosPX.EndX + safetyBorderLeftPX, sensorSizePX.SensorWidthPX);  // same, but left

                // The mirror maps x to width - x. Example: width 150, left 20 and right 100 become
                // left 50 and right 130.
                if (isConeBeamAcquisition)
                {
                    // left and right are inverted
                    int rightFlippedOverCenter = radLeft;
                    // The old left is kept in rightFlippedOverCenter because radLeft is
                    // overwritten before radRight is computed.
                    radLeft = sensorSizePX.SensorWidthPX - radRight;  //actualSensorWidth...
                    radRight = sensorSizePX.SensorWidthPX - rightFlippedOverCenter;
                }
                Roi = BasicRoi.CreateFromStartAndEnd(radLeft, radRight, radTop, radBottom);
            }

            /// <summary>
            /// Wraps an existing region, for example one restored from elsewhere, without any
            /// diaphragm calculation.
            /// </summary>
            public RadiatedSensorAreaPX(IRoi fromRoi)
            {
                Roi = new BasicRoi(fromRoi);
            }

            public override string ToString()
            {
                return Roi.ToStringVerbose();
            }
        }

        #endregion
        #region Actually Used Areas

        /// <summary>
        /// Overlap between diaphragm and sensor; located in reconstructed image.
        /// Area of image in reconstructed that is relevant for further processing.
        /// </summary>
        public class DiaphragmLimitedAreaInReconstructedImagePX
        {
            public BasicRoi Roi { get; }

            /// <summary>
            /// The margins are measured from the image borders, with right and bottom measured from
            /// the last index. Example: width 100, Left 3 and Right 5 give columns 3 to 94.
            /// </summary>
            public DiaphragmLimitedAreaInReconstructedImagePX(ActualSafetyMarginPX actuallyAddedActualSafetyMargins, int recoImageWidth, int recoImageHeight)
            {
                int left = actuallyAddedActualSafetyMargins.Left;
                int right = recoImageWidth - 1 - actuallyAddedActualSafetyMargins.Right;
                int top = actuallyAddedActualSafetyMargins.Top;
                int bottom = recoImageHeight - 1 - actuallyAddedActualSafetyMargins.Bottom;

                Roi = BasicRoi.CreateFromStartAndEnd(left, right, top, bottom);
            }

            public DiaphragmLimitedAreaInReconstructedImagePX(IRoi fromRoi)
            {
                Roi = new BasicRoi(fromRoi);
            }

            public override string ToString()
            {
                return Roi.ToStringVerbose();
            }
        }
        #endregion

        /// <summary>
        /// Only the volume recording kind counts as cone beam. That choice selects the collimator
        /// offsets and the horizontal mirroring.
        /// </summary>
        public static bool IsConeBeamAcquisition(RecordingBeginV2 recordBeginV2)
        {
            // Only the volume recording kind returns true; every other kind, including pan,
            // returns false.
            return recordBeginV2.Image.RecordingKind == P2K_EO_FCTID_TYPE.P2K_EO_FCTID_RECORD_KIND_OP_VOLUME;
        }


        /// <summary>
        /// Calculates the area of the sensor which is not obstructed by the dentist equipment .
        /// </summary>
        public static BasicRoi CalculateRadiatedSensorArea(RecordingBeginV2 recordBeginV2, CTrackData trackData, float safetyBorderLeftMM,
            float safetyBorderRightMM, float safetyBorderTopMM, float safetyBorderBottomMM, float sensorWidthMM, float sensorHeightMM)
        {
            // Translatable variables

            CXGConstants deviceConstants = trackData.GetConstants();
            // The steps must run in this order: the binned pixel size is needed to convert the
            // diaphragm edges, and the collimator offset is needed before the edges are projected.
            bool isConeBeamAcquisition = IsConeBeamAcquisition(recordBeginV2);  // This is discussable, but maybe this class should not try to answer this either.
            var trackType = trackData.GetProgPars().GetTrackType();
            var sensorSizePX = new SensorSizePX(recordBeginV2.Image.PixelBinning, deviceConstants.GetPixelSize(), sensorWidthMM, sensorHeightMM);
            // The offset depends on sensorWidthMM as passed in, not on the pixel width derived
            // from it.
            var collimatorOffset = new CollimatorOffsetToSensorMM(recordBeginV2.Device.SensorType, isConeBeamAcquisition, sensorWidthMM);
            var diaPosMM = new DiaphragmPositionMM(recordBeginV2, deviceConstants, trackType, collimatorOffset);
            var diaPosPX = new DiaphragmSensorAreaPX(diaPosMM, sensorSizePX.PixelSizeMM);

            var rawRadArea = new RadiatedSensorAreaPX(isConeBeamAcquisition, diaPosPX, sensorSizePX, safetyBorderLeftMM, safetyBorderRightMM,
                safetyBorderTopMM, safetyBorderBottomMM);

            var logger = new Logger("CalcRadiatedArea");
            logger.Debug($"SensorSize {sensorSizePX}\tcollimatorOffset {collimatorOffset} \t diaPosMM {diaPosMM} \t diaPosPX {diaPosPX} \t radiatedArea {rawRadArea}");

            // A new BasicRoi is built from the result's region rather than returning it directly.
            return new BasicRoi(rawRadArea.Roi);
        }

        /// Compare defect Excel
        public static void CalcDiaphragmVerticalPosOnDetector(RecordingBeginV2.DiaphragmType diaphragmSettings, CXGConstants deviceConstants, bool useSensorCollimatorSide, float offsetYMM, out float bottomPosMM, out float upperPosMM)
        {
            // Projects the upper and lower collimator blades onto the detector plane and returns
            // their positions in mm, including the calibration offsets.
            var logger = new Logger("VerticalPos");

            // The device values are divided by 1000 to get the millimetre values that are logged
            // and projected.
            float collOffsVer = diaphragmSettings.CollShiftOffsVer / 1000.0f;
            float collOpenOffsVer = diaphragmSettings.CollOpenOffsVer / 1000.0f;
            float collPosUpper = diaphragmSettings.CollUpperPos / 1000.0f;
            float collPosLower = diaphragmSettings.CollLowerPos / 1000.0f;

            // Add offsets
            collPosLower -= collOffsVer;
            // The shift offset moves both blades by the same amount.
            collPosUpper -= collOffsVer;

            // The opening offset moves the lower blade up by half and the upper blade down by
            // half, so the gap between them shrinks by the full offset.
            collPosLower += 0.5f * collOpenOffsVer;
            collPosUpper -= 0.5f * collOpenOffsVer;
            logger.Debug($"Collimator Position (offsets included in calculation) Upper: {collPosUpper}mm, Lower: {collPosLower}mm");

            float sensorFocusDist = deviceConstants.GetSensorFocusDist();
            // The lower blade uses the sensor collimator side distance only when the flag is set
            // and the blade is at or below 0; the upper blade follows the flag alone.
            float focusDiaphragmDistLower = deviceConstants.GetFocusDiagphragmDistVer(useSensorCollimatorSide && collPosLower <= 0.0f);
            float focusDiaphragmDistUpper = deviceConstants.GetFocusDiagphragmDistVer(useSensorCollimatorSide);

            // Magnification is sensor-to-focus over focus-to-diaphragm distance; a zero distance
            // gives an infinite float rather than an exception.
            float factorLower = sensorFocusDist / focusDiaphragmDistLower;
            float factorUpper = sensorFocusDist / focusDiaphragmDistUpper;

            // Example: lower blade -5 mm, FSD 500, FDD 250 gives factor 2, so -10 mm, plus an
            // offset of 10 mm gives 0 mm.
            bottomPosMM = collPosLower * factorLower + offsetYMM;    // offset is NOT multiplied with FSD / FDD
            upperPosMM = collPosUpper * factorUpper + offsetYMM;

            logger.Debug($"Collimator Position (detector) Upper: {upperPosMM}mm, Lower: {bottomPosMM}mm");
        }


        /// <summary>
        /// The horizontal counterpart of the vertical projection; here the right blade is the one
        /// whose distance depends on its sign.
        /// </summary>
        public static void CalcDiaphragmHorizontalPosOnDetector(RecordingBeginV2.DiaphragmType diaphragmSettings, CXGConstants deviceConstants, bool useSensorCollimatorSide, float offsetXMM, out float leftPosMM, out float rightPosMM)
        {
            var logger = new Logger("HorizontalPos");

            float collOffsHor = diaphragmSettings.CollShiftOffsHor / 1000.0f;
            float collOpenOffsHor = diaphragmSettings.CollOpenOffsHor / 1000.0f;
            float collPosLeft = diaphragmSettings.CollLeftPos / 1000.0f;
            float collPosRight = diaphragmSettings.CollRightPos / 1000.0f;

            // Add offsets
            collPosLeft -= collOffsHor;
            collPosRight -= collOffsHor;

            // Unlike the vertical case, the opening offset moves the blades apart, so right minus
            // left grows by the full offset.
            collPosLeft -= 0.5f * collOpenOffsHor;
            collPosRight += 0.5f * collOpenOffsHor;
            logger.Debug($"Collimator Position (offsets included in calculation) Left: {collPosLeft}mm, Right: {collPosRight}mm");

            float sensorFocusDist = deviceConstants.GetSensorFocusDist();

            float focusDiaphragmDistLeft = deviceConstants.GetFocusDiagphragmDistHor(useSensorCollimatorSide);
            // The sensor collimator side distance is used for the right blade only when the flag
            // is set and the blade is at or below 0.
            float focusDiaphragmDistRight = deviceConstants.GetFocusDiagphragmDistHor(useSensorCollimatorSide && collPosRight <= 0.0f);

            float factorLeft = sensorFocusDist / focusDiaphragmDistLeft;
            float factorRight = sensorFocusDist / focusDiaphragmDistRight;

            leftPosMM = collPosLeft * factorLeft + offsetXMM;        // offset is NOT multiplied with FSD / FDD (currently only used in vertical - should be enough for now)
            rightPosMM = collPosRight * factorRight + offsetXMM;

            logger.Debug($"Collimator Position (detector) Left: {leftPosMM}mm, Right: {rightPosMM}mm");
        }


        //NOTE: This was derived from the Field-of-View planing, may not be there anymore
        /// <summary>
        /// Switch in the geicos, whether the sensors collimator side or the opponent is used.
        /// </summary>
        public static bool UseSensorCollimatorSide(RecordingBeginV2 recordingBeginV2, CProgPars.TRACKTYPE tracktype)
        {
            // Only the four cephalometric track types can return true; all others return false
            // whatever the software version.
            if (tracktype == CProgPars.TRACKTYPE.Cephalometric || tracktype == CProgPars.TRACKTYPE.RoboticCeph ||
                tracktype == CProgPars.TRACKTYPE.RoboticCephSlipRingScan || tracktype == CProgPars.TRACKTYPE.InOutCeph)
            {
                // The integer version is taken modulo 32 before it is compared. Example: 37 gives
                // 5, so a revision of 15 returns true and 14 returns false.
                int SWVersionNumber = (int)recordingBeginV2.Device.SWVersionDevice % 32;
                int SWRevisionNumber = (int)recordingBeginV2.Device.SWRevisionDevice;

                return (SWVersionNumber > 5 || (SWVersionNumber == 5 && SWRevisionNumber > 14));
            }
            return false;
        }



        /// <summary>
        /// Returns true only when a calibration file is found for the recording and its blemish map
        /// reads with a width other than -1.
        /// </summary>
        public static bool CheckBlemishMap(Func<string, int, object> getMetaData, RecordingBeginV2 recordingBegin)
        {
            // call a function that returns null if blemish map is not defined
            // this is estimating code, definining a code path that not be
            // otherwise testable
            if (recordingBegin == null)
            {
                // A null recording counts as no blemish map, not as an error.
                return false;
            }
            DeviceCalibrationFile blemishMapFile = null;
            if ((recordingBegin.Image.RecordingKind == P2K_EO_FCTID_TYPE.P2K_EO_FCTID_RECORD_KIND_OP_VOLUME))//ATTENTION : no distincton between plain and extended available yet!!!!
            {
                // The volume branch picks the sub type from the binning and asks for a CALIB_3D
                // file; binning not listed, such as 3x3, falls back to 2x2.
                CALIB_SUB_TYPE blemishMapFileType = CALIB_SUB_TYPE.BLEMISH_B2x2;
                switch (recordingBegin.Image.PixelBinning)
                {
                    case P2K_EO_FCTID_TYPE.P2K_EO_FCTID_BINNING_1X1:
                        blemishMapFileType = CALIB_SUB_TYPE.BLEMISH_B1x1;
                        break;
                    case P2K_EO_FCTID_TYPE.P2K_EO_FCTID_BINNING_2X2:
                        blemishMapFileType = CALIB_SUB_TYPE.BLEMISH_B2x2;
                        break;
                    case P2K_EO_FCTID_TYPE.P2K_EO_FCTID_BINNING_4X4:
                        blemishMapFileType = CALIB_SUB_TYPE.BLEMISH_B4x4;
                        break;
                    default:
                        blemishMapFileType = CALIB_SUB_TYPE.BLEMISH_B2x2;
                        break;
                }
                // The second argument -1 is passed unchanged on every lookup; a null result leaves
                // blemishMapFile null, while an object of another type makes the cast throw.
                blemishMapFile = (DeviceCalibrationFile)getMetaData.Invoke(DeviceCalibrationFile.GetMetadataKey(CALIB_MAIN_TYPE.CALIB_3D, blemishMapFileType), -1);
            }

            else if (recordingBegin.Image.RecordingKind == P2K_EO_FCTID_TYPE.P2K_EO_FCTID_RECORD_KIND_PAN)
            {

                // Pan recordings choose the calibration main type from the device technology;
                // technologies not listed leave the file null, so the method returns false.
                switch (recordingBegin.Image.Technology)
                {
                    case DEVICE_TECHNOLOGY_DESCRIPTION.APHELIOS:
                    case DEVICE_TECHNOLOGY_DESCRIPTION.APHELIOS_EDENTEC:
                    case DEVICE_TECHNOLOGY_DESCRIPTION.EXTERNAL_EDENTEC:
                        blemishMapFile = (DeviceCalibrationFile)getMetaData.Invoke(DeviceCalibrationFile.GetMetadataKey(CALIB_MAIN_TYPE.CALIB_2D_FP, CALIB_SUB_TYPE.BLEMISH_B1x1),
                            -1);
                        break;
                    case DEVICE_TECHNOLOGY_DESCRIPTION.APHELIOS_HPT:
                        blemishMapFile = (DeviceCalibrationFile)getMetaData.Invoke(DeviceCalibrationFile.GetMetadataKey(CALIB_MAIN_TYPE.LATERAL, CALIB_SUB_TYPE.BLEMISH_B1x1),
                            -1);
                        break;
                    // This technology reads the primary geometry sensor data entry rather than a
                    // blemish sub type.
                    case DEVICE_TECHNOLOGY_DESCRIPTION.P2K_PAN_TECHNOLOGY_SPCS_TYPE1:
                        blemishMapFile = (DeviceCalibrationFile)getMetaData.Invoke(DeviceCalibrationFile.GetMetadataKey(CALIB_MAIN_TYPE.GEOMETRY_PRIMARY, CALIB_SUB_TYPE.SENSOR_DATA),
                            -1);
                        break;
                }
            }

            // Recording kinds other than volume and pan never set the file and end here with
            // false; ReadBlemishMap is only called on a non-null file.
            return blemishMapFile != null && BlemishMap.ReadBlemishMap(blemishMapFile).Width != -1;
        }

        /// <summary>
        /// Maps a numeric geometry calibration id to its sub type. Id 0 maps to
        /// CATEGORY_NOT_DEFINED, and any id not listed maps to CATEGORY_NOT_DEFINED_INT.
        /// </summary>
        public static CALIB_SUB_TYPE GetGeoCalibSubType(int geoCalibID)
        {
            switch (geoCalibID)
            {
                case 0:
                    return CALIB_SUB_TYPE.CATEGORY_NOT_DEFINED;
                case 3:
                    return CALIB_SUB_TYPE.BB_P17;
                case 4:
                    return CALIB_SUB_TYPE.BB_P16C;
                case 5:
                    return CALIB_SUB_TYPE.BB_P15C;
                case 6:
                    return CALIB_SUB_TYPE.BB_P14HC;
                case 7:
                    return CALIB_SUB_TYPE.BB_P13C;
                case 11:
                    return CALIB_SUB_TYPE.GEOMETRY_P17;
                case 12:
                    return CALIB_SUB_TYPE.GEOMETRY_P16;
                case 13:
                    return CALIB_SUB_TYPE.GEOMETRY_P15;
                case 14:
                    return CALIB_SUB_TYPE.GEOMETRY_P15C;
                case 15:
                    return CALIB_SUB_TYPE.GEOMETRY_P14;
                case 21:
                    return CALIB_SUB_TYPE.SPECTRUM_P17;
                case 22:
                    return CALIB_SUB_TYPE.SPECTRUM_P16;
                case 23:
                    return CALIB_SUB_TYPE.SPECTRUM_P15_C;
                case 24:
                    return CALIB_SUB_TYPE.SPECTRUM_P14_HC;
                case 31:
                    return CALIB_SUB_TYPE.SENSOR_ORIENTATION;
                default:
                    return CALIB_SUB_TYPE.CATEGORY_NOT_DEFINED_INT;
            }
        }

        /// <summary>
        /// Gets the metadata key of a geo calibration file using the specified id.
        /// </summary>
        /// <param name="geoCalibID">the geo calibration identifier.</param>
        public static string GetGeoFileString(int geoCalibID)
        {
            // Zero and negative ids give an empty string without any lookup, so id 0 never reaches
            // the mapping here.
            if (geoCalibID <= 0)
            {
                return string.Empty;
            }

            // A positive id that is not listed, such as 1, still produces a key, built with
            // CATEGORY_NOT_DEFINED_INT.
            return DeviceCalibrationFile.GetMetadataKey(CALIB_MAIN_TYPE.CALIB_3D, GetGeoCalibSubType(geoCalibID));
        } //GetGeoFile


        /// <summary>
        /// The four side checks overlap. COLLIMATOR_FULL counts as bottom and left,
        /// COLLIMATOR_VERTICAL as bottom and right, COLLIMATOR_HORIZONTAL as top and right, and
        /// COLLIMATED_TOP_BOTTOM as top and left.
        /// </summary>
        public static bool IsCollimatedBottom(P2K_EO_FCTID_TYPE jawRegion)
        {
            return jawRegion == P2K_EO_FCTID_TYPE.COLLIMATED_BOTTOM || jawRegion == P2K_EO_FCTID_TYPE.COLLIMATOR_VERTICAL || jawRegion == P2K_EO_FCTID_TYPE.COLLIMATOR_FULL;
        }

        /// <summary>
        /// COLLIMATED_TOP_BOTTOM counts as top here but not as bottom in IsCollimatedBottom.
        /// </summary>
        public static bool IsCollimatedTop(P2K_EO_FCTID_TYPE jawRegion)
        {
            return jawRegion == P2K_EO_FCTID_TYPE.COLLIMATED_TOP || jawRegion == P2K_EO_FCTID_TYPE.COLLIMATED_TOP_BOTTOM || jawRegion == P2K_EO_FCTID_TYPE.COLLIMATOR_HORIZONTAL;
        }

        /// <summary>
        /// COLLIMATOR_FULL makes this return true, but it does not count for IsCollimatedTop or
        /// IsCollimatedRight.
        /// </summary>
        public static bool IsCollimatedLeft(P2K_EO_FCTID_TYPE jawRegion)
        {
            return jawRegion == P2K_EO_FCTID_TYPE.COLLIMATED_LEFT || jawRegion == P2K_EO_FCTID_TYPE.COLLIMATED_TOP_BOTTOM || jawRegion == P2K_EO_FCTID_TYPE.COLLIMATOR_FULL;
        }

        /// <summary>
        /// Besides COLLIMATED_RIGHT, both the horizontal and the vertical collimator values count
        /// as collimated on the right.
        /// </summary>
        public static bool IsCollimatedRight(P2K_EO_FCTID_TYPE jawRegion)
        {
            return jawRegion == P2K_EO_FCTID_TYPE.COLLIMATED_RIGHT || jawRegion == P2K_EO_FCTID_TYPE.COLLIMATOR_HORIZONTAL || jawRegion == P2K_EO_FCTID_TYPE.COLLIMATOR_VERTICAL;
        }
    }
}
