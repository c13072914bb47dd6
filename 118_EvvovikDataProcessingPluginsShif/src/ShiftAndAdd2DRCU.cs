/*
 * Builds panoramic images by shift-and-add: each incoming projection frame is added into a large
 * float buffer at a row offset (the shift), and the rule for that shift depends on the scan type.
 * The buffer is then cropped, post-processed and forwarded. Initialization runs on a pan
 * projection frame: it reads track data, picks the scan type and shift rules (from the sequence ID
 * or from the configured parameters) and allocates the buffers. ProcessImage derives the sub-pixel
 * shift for each frame and widens the written extent (_minX, _maxX). ProcessImageLoop then adds
 * the frame's rows with nearest-neighbour or linear weighting, and can also build a gap mask and
 * normalization weights. FinishPanImage turns the buffer into output images, either per chunk of
 * FramesToAdd frames in manual mode or once in FinishAction, and the shared buffers, counters and
 * extent are reset between images.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evvovik.Acquisition.Common.Defines;
using Evvovik.DataProcessing.Base.ComponentTypes;
using Evvovik.DataProcessing.Base.DataTypes;
using Evvovik.DataProcessing.Base.Definitions;
using Evvovik.DataProcessing.Base.Exceptions;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DataProcessing.Plugins.AjatCorrections.Interop.Parameter;
using Evvovik.DataProcessing.Tools.DPMetaDataStorage;
using Evvovik.DataProcessing.Tools.Logging;
using Evvovik.DataProcessing.Tools.RCUCommon;
using Evvovik.DataProcessing.Tools.TrackDataStorage;
using Evvovik.DataProcessing.Tools.CalibrationFileHandler;
using System.Xml.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Evvovik.DataProcessing.Plugins.ShiftAndAdd2DRCU
{
    /// <summary>
    /// The component does not overwrite its input: ushort frames are converted into a new float
    /// array before they are added, and the accumulation happens in buffers the component owns.
    /// </summary>
    [DPComponent(ComponentType = typeof(ShiftAndAdd2DRCU), ReqVersion = 1, OverwritesInput = false)]
    public class ShiftAndAdd2DRCU : BasicDPComponentTQ, IRCU
    {
        #region Private Members

        /// <summary>
        /// Passed to the base class as the worker count. The counters are still updated with
        /// Interlocked.
        /// </summary>
        private const int NUMBEROFWORKERS = 1;

        /// <summary>
        /// Counts every image handed to ProcessImage, including dark and skipped frames, because
        /// ProcessDataObjectAction increments it after each call whatever the result. It drives the
        /// manual chunk boundaries and is the AVERAGE divisor in FinishAction.
        /// </summary>
        private int _inputImageCount;

        /// <summary>
        /// Accumulation buffer. A buffer row is a pan position (input row plus shift), and the
        /// values in a row are the sensor columns of the ROI. CreateEmptyImages allocates it; it is
        /// released in FinishAction.
        /// </summary>
        private BasicImage<float> _panImage;

        /// <summary>
        /// Holds one summed interpolation weight per pan row. It is only allocated when
        /// PostProcessingType is NORMALIZE, and CreateFinalPanImage inverts it in place.
        /// </summary>
        private float[] _normalizationWeights;

        /// <summary>
        /// Gap mask with the same layout as _panImage. Each gap column of a written row accumulates
        /// that row's interpolation weight. It exists only when CreateGapImage is set.
        /// </summary>
        private BasicImage<float> _gapMaskImage;

        /// <summary>
        /// Shared sensor geometry, track data, sequence ID and program type, filled during
        /// InitActionGenericAsync and read by every later step.
        /// </summary>
        private FFPanRCUCommon _ffPanRCUCommon = new FFPanRCUCommon();

        /// <summary>
        /// Column offsets within a pan row that count as gap lines. Being a SortedSet, it holds
        /// each offset once, in ascending order.
        /// </summary>
        private SortedSet<int> _gapLinePositions;

        /// <summary>
        /// Chosen once during initialization. It selects which shift formula
        /// ProcessImageIPanProjectionImage applies and how the extent is tracked.
        /// </summary>
        private ScanType _scanType;

        /// <summary>
        /// Number of rows in the pan buffer. It defaults to 5000, is replaced by some sequence IDs,
        /// and is recomputed per frame in the coarse sensor scan.
        /// </summary>
        private int _expectedPanImageWidth;

        /// <summary>
        /// Number of dark frames that ProcessImagePreCheck has skipped.
        /// </summary>
        private int _numberOfDarkImages;

        /// <summary>
        /// Number of columns cut from the right end of each frame's ROI in ProcessImageLoop. Only
        /// the homogeneity scans with a gap image set it, to 50.
        /// </summary>
        private int _additionalXTopRoi;

        /// <summary>
        /// Starts at int.MaxValue (and _maxX at int.MinValue), so the first frame's Math.Min and
        /// Math.Max set both bounds directly.
        /// </summary>
        private int _minX = int.MaxValue;

        private int _maxX = int.MinValue;

        /// <summary>
        /// Deserialized from the XML configuration. The sequence-ID path overwrites its ShiftType,
        /// InterpolationMode, PostProcessingType and other fields in place.
        /// </summary>
        private ShiftAndAdd2DRCUParameter _parameter;

        /// <summary>
        /// Bit depth of the first pan frame, copied to every output image.
        /// </summary>
        private int _rawImageBitDepth;

        /// <summary>
        /// Only used to log the shift difference between consecutive frames.
        /// </summary>
        private float _lastShiftExactInPx;

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Resets all per-run state before the parameters are read, so a re-initialized instance
        /// starts with no buffers, zero counts and an empty extent. The buffers themselves are
        /// created later, in InitActionGenericAsync, once sensor geometry is known.
        /// </summary>
        public override void Initialize(string name, XElement xmlConfig, DPMetaDataStorage globalMetaData)
        {
            base.Initialize(name, xmlConfig, globalMetaData, NUMBEROFWORKERS, 0x186A0);

            // Default buffer length used for manual settings and patient scans. Service scans
            // replace it in InitializeParametersDependingOnSequenceIdByPredefinedDefaults.
            _expectedPanImageWidth = 5000;

            _numberOfDarkImages = 0;

            _ffPanRCUCommon.CreateGapImage = false;

            _ffPanRCUCommon.IsRecoInitialized = false;

            _panImage = null;

            _inputImageCount = 0;

            _normalizationWeights = null;

            _minX = int.MaxValue;

            _maxX = int.MinValue;

            _additionalXTopRoi = 0;

            _lastShiftExactInPx = 0f;

            // Read after the field resets, so _parameter always reflects this configuration and
            // not a previous run's sequence-ID overrides.
            _parameter = DeserializeParams<ShiftAndAdd2DRCUParameter>(xmlConfig, true);

            OnInitialized();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Only ushort and float images reach ProcessDataObjectAction; every other object is
        /// omitted from this component.
        /// </summary>
        protected override FilterDataObjectResultType FilterDataObject(object dataObject)
        {
            if (dataObject is IImage<ushort> || dataObject is IImage<float>)
            {
                return FilterDataObjectResultType.PROCESSOBJECT;
            }

            return FilterDataObjectResultType.OMIT_OBJECT;
        }

        /// <summary>
        /// Only pan projection images trigger the real initialization. Any other object returns
        /// true without building buffers or setting IsRecoInitialized.
        /// </summary>
        protected override async Task<bool> InitActionAsync(object dataObject)
        {
            if (dataObject is IPanProjectionImage<ushort>)
            {
                return await InitActionGenericAsync(dataObject as IPanProjectionImage<ushort>);
            }

            if (dataObject is IPanProjectionImage<float>)
            {
                return await InitActionGenericAsync(dataObject as IPanProjectionImage<float>);
            }

            return true;
        }

        /// <summary>
        /// The order matters. Track data must be set before SetProgramType and the dimension setup.
        /// Sequence-ID defaults can change the sensor sizes, the buffer length and the
        /// post-processing type, so they must run before CreateEmptyImages. Gap positions are read
        /// last. Any exception is reported as a fatal initialization error and makes the method
        /// return false.
        /// </summary>
        protected async Task<bool> InitActionGenericAsync<T>(IPanProjectionImage<T> frame)
        {
            try
            {
                Logger.Debug("Initializing FFPan Native Reco");

                Logger.Debug("_parameter.UseSequenceID: {0}", _parameter.UseSequenceID);

                _ffPanRCUCommon.RecordingBeginV2 = await this.GetRecordingBeginV2Async(GetCancellationToken());

                _ffPanRCUCommon.TrackData = await this.GetTrackDataAsync(GetCancellationToken(), frame.PartialExposureNumber);

                string errorMessage = null;
                // A failure is reported through OnError but does not leave the method, so
                // initialization continues with whatever track settings are present.
                if (!_ffPanRCUCommon.SetTrackDataSettings(Logger, ref errorMessage))
                {
                    OnError(
                        new ArgumentException(
                            "SetTrackDataSettings failed:" + errorMessage),
                        LogLevel.FATAL,
                        GetTranslator().TRACKDATA_NOTRACKDATA);
                }

                // Zero-sized frames throw, and the catch below turns that into the fatal
                // initialization error and a false result.
                if (frame.Height == 0 || frame.Width == 0)
                {
                    Logger.Error("width={0} / height={1} ", frame.Height, frame.Width);
                    throw new DataProcessingException("Invalid frame  dimensions - " + errorMessage);
                }

                _ffPanRCUCommon.SetProgramType(Logger);
                // Frame-based sensor dimensions are only applied for pan programs. Other program
                // types keep the sizes set from track data.
                if (_ffPanRCUCommon.ProgramType == P2K_EO_FCTID_TYPE.FCT_PAN)
                {
                    _ffPanRCUCommon.SetImageDimensionParametersBasedOnFrameData(
                        frame.Width,
                        frame.Height,
                        Math.Min(frame.PixelSize.Width, frame.PixelSize.Height),
                        Logger);
                }

                if (_parameter.UseSequenceID)
                {
                    Logger.Info("Scantype = Use sequenceID");
                    Logger.Debug("All other module parameter will be ignored and new inititalized depending on the sequenceID");
                    InitializeParametersDependingOnSequenceIdByPredefinedDefaults();
                }
                else
                {
                    Logger.Info("Scantype = manual settings");
                    _scanType = ScanType.MANUAL_SETTINGS;
                }

                // Allocates the pan buffer, plus the gap mask and the normalization array if they
                // apply, using the sizes that were just settled.
                CreateEmptyImages();

                if (_ffPanRCUCommon.CreateGapImage)
                {
                    SetGapLinePositions();
                }

                _rawImageBitDepth = frame.BitDepth;
                // Set only after every step above has succeeded.
                _ffPanRCUCommon.IsRecoInitialized = true;
            }
            catch (Exception ex)
            {
                OnError(ex, LogLevel.FATAL, GetTranslator().GENERAL_INITIALIZATION);
                return false;
            }

            return true;
        }

        /// <summary>
        /// The count is incremented after ProcessImage returns and regardless of its result. The
        /// chunk check in ProcessImagePreCheck therefore sees the number of earlier frames: for the
        /// eleventh frame it sees 10.
        /// </summary>
        protected override void ProcessDataObjectAction(object dataObject)
        {
            if (dataObject is IImage<ushort>)
            {
                ProcessImage(dataObject as IImage<ushort>);

                Interlocked.Increment(ref _inputImageCount);
            }
            else if (dataObject is IImage<float>)
            {
                ProcessImage(dataObject as IImage<float>);

                Interlocked.Increment(ref _inputImageCount);
            }
        }

        /// <summary>
        /// With manual chunking, full chunks were already emitted in ProcessImagePreCheck, so only
        /// a partial remainder is emitted here. For example, 25 frames with FramesToAdd 10 leave
        /// rest 5. If the count divides evenly, the last full chunk is emitted here, because a full
        /// chunk is otherwise only flushed when the next frame arrives.
        /// </summary>
        protected override void FinishAction()
        {
            // After the final flush this path releases the buffers and clears the gap positions,
            // so the next run has to go through initialization again to get new buffers.
            Logger.Info("Finish processing");
            if (_panImage != null)
            {
                if (_scanType == ScanType.MANUAL_SETTINGS && _parameter.FramesToAdd != 0)
                {
                    int rest = _inputImageCount % _parameter.FramesToAdd;
                    if (rest == 0 && _inputImageCount != 0)
                    {
                        rest = _parameter.FramesToAdd;
                    }
                    if (rest != 0)
                    {
                        FinishPanImage(_panImage, _gapMaskImage, rest, _minX, _maxX);
                    }
                }
                else
                {
                    // Outside manual chunking, all frames ever counted form one image and are the
                    // AVERAGE divisor.
                    FinishPanImage(_panImage, _gapMaskImage, _inputImageCount, _minX, _maxX);
                }

                _panImage.Release();
                _panImage = null;
                if (_gapMaskImage != null)
                {
                    _gapMaskImage.Release();
                    _gapMaskImage = null;
                }

                _normalizationWeights = null;

                _inputImageCount = 0;
                _minX = 0;
                _maxX = 0;
            }

            Logger.Debug("Send data complete");
            // This second cleanup releases whatever remains even when no pan image existed, so the
            // instance ends with no buffers either way.
            if (_panImage != null)
            {
                _panImage.Release();
                _panImage = null;
            }

            if (_gapMaskImage != null)
            {
                _gapMaskImage.Release();
                _gapMaskImage = null;
            }

            if (_gapLinePositions != null)
            {
                _gapLinePositions.Clear();
                _gapLinePositions = null;
            }

            _normalizationWeights = null;
        }

        /// <summary>
        /// Crops the buffer to rows minX to maxX and applies post-processing, optionally transposes
        /// and rotates both results, then forwards them. The gap image is forwarded only outside
        /// manual chunking, so chunked runs emit pan images alone.
        /// </summary>
        private void FinishPanImage(
            BasicImage<float> panImage,
            BasicImage<float> gapImage,
            int count,
            int minX,
            int maxX)
        {
            Logger.Debug("Calculate pan image");
            OPGImage<float> finalPanImage;
            // count is only used as the AVERAGE divisor.
            CreateFinalPanImage(panImage, out finalPanImage, count, minX, maxX);

            OPGImage<ushort> finalGapImage;
            // Always yields an image object. When no gap image is created it stays unfilled and is
            // not forwarded.
            CreateFinalGapImage(gapImage, out finalGapImage, minX, maxX);

            Logger.Debug("_parameter.RotateResultingImages : {0}", _parameter.RotateResultingImages);
            if (_parameter.RotateResultingImages)
            {
                // The transpose comes first, so pan rows become image columns before the
                // 180-degree turn.
                finalPanImage.Transpose();
                finalPanImage.Rotate180();
                Logger.Debug("Rotating panframe");
            }

            if (_ffPanRCUCommon.CreateGapImage && _parameter.RotateResultingImages)
            {
                finalGapImage.Transpose();
                finalGapImage.Rotate180();
            }

            Logger.Debug("Pass over pan image to next components");

            if (finalPanImage != null)
            {
                ForwardDataObject(finalPanImage);
                if (_ffPanRCUCommon.CreateGapImage)
                {
                    if (_scanType != ScanType.MANUAL_SETTINGS || _parameter.FramesToAdd == 0)
                    {
                        ForwardDataObject(finalGapImage);
                    }
                }
            }

            Logger.Info("Pan image calculated and passed over to next components");
        }

        private void CreateEmptyImages()
        {
            // The buffer has one row per pan position (_expectedPanImageWidth rows), each
            // SensorHeightPx long. CreateFinalPanImage indexes it as y * SensorHeightPx, which
            // relies on that row length.
            _panImage = new BasicImage<float>(_ffPanRCUCommon.SensorHeightPx, _expectedPanImageWidth);
            if (_ffPanRCUCommon.CreateGapImage)
            {
                _gapMaskImage = new BasicImage<float>(_ffPanRCUCommon.SensorHeightPx, _expectedPanImageWidth);
            }

            if (_parameter.PostProcessingType == PostProcessingType.NORMALIZE)
            {
                // One weight per pan row. ProcessImageLoop adds to it and CreateFinalPanImage
                // inverts it.
                _normalizationWeights = new float[_expectedPanImageWidth];
            }
        }

        /// <summary>
        /// Returns false for dark frames, so they add nothing to the image. Before that it flushes
        /// a completed manual chunk: with FramesToAdd 10, the call for the eleventh frame sees a
        /// count of 10, emits the first ten frames and starts fresh buffers.
        /// </summary>
        private bool ProcessImagePreCheck(FRAME_TYPE frameType, int frameIndex, double timeStamp)
        {
            if (_scanType == ScanType.MANUAL_SETTINGS
                && _parameter.FramesToAdd != 0
                && _inputImageCount != 0
                && _inputImageCount % _parameter.FramesToAdd == 0)
            {
                Logger.Info("Finish pan image");
                FinishPanImage(_panImage, _gapMaskImage, _parameter.FramesToAdd, _minX, _maxX);
                // The old buffers are passed to FinishPanImage before this call replaces the field
                // references with new allocations.
                CreateEmptyImages();
                _minX = 0;
                _maxX = 0;
                Logger.Info("Starting new image with raw frame number {0}", _inputImageCount);
            }

            if (frameType == FRAME_TYPE.FT_DARK)
            {
                // Dark frames still count in _inputImageCount, so they take up places in manual
                // chunks.
                Interlocked.Increment(ref _numberOfDarkImages);

                Logger.Debug("Skip image #{0} as no xray image is applied (timestamp: {1})", frameIndex, timeStamp);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Turns the configured shift into an absolute row offset for one pan frame. Returns false
        /// with retVal when the frame must be skipped. The branches run in sequence, and each can
        /// overwrite or extend the value left by the one before.
        /// </summary>
        private bool ProcessImageIPanProjectionImage<T>(IPanProjectionImage<T> panframe, ref float shiftExactInPx, out int retVal)
        {
            if (_parameter.ShiftType == ShiftType.TRACK_ARCHIVE)
            {
                if (panframe.FramePosition < 0)
                {
                    Logger.Debug(
                        "Skip image #{0} as negative frame position {1} (timestamp: {2})",
                        panframe.Index,
                        panframe.FramePosition,
                        panframe.TimeStamp);
                    retVal = panframe.Index;
                    return false;
                }

                // With TRACK_ARCHIVE the shift is the frame position divided by the sensor pixel
                // size. For example, a position of 1.2 with a pixel size of 0.1 gives 12 rows.
                shiftExactInPx = panframe.FramePosition / _ffPanRCUCommon.SensorPixelSize;
            }

            if (new[] { ScanType.SERVICE_PAN_SENSOR_FINE, ScanType.SERVICE_PAN_DIAPHRAGM_FINE, ScanType.SERVICE_PAN_DIAPHRAGM_COARSE }.Contains(_scanType))
            {
                // Partial image numbers are zero-based. A number equal to TotalPartImages is
                // reported as a fatal internal error and the frame is dropped.
                if (panframe.PartialImageNumber >= panframe.TotalPartImages)
                {
                    string errorText = string.Format(
                        "Processing image #{0}: Bad PartialImageNumber={1} >=TotalPartImages={2} ScanType={3}",
                        panframe.Index,
                        panframe.PartialImageNumber,
                        panframe.TotalPartImages,
                        _scanType);
                    OnError(
                        new DataProcessingException(errorText),
                        LogLevel.FATAL,
                        GetTranslator().GENERAL_INTERNALERROR);
                    retVal = -1;
                    return false;
                }

                // Fine and diaphragm scans place each partial image one sensor width further
                // along. Partial image 2 starts at 2 * SensorWidthPx, which fits the 3 *
                // SensorWidthPx buffer of the fine sensor scan.
                shiftExactInPx = panframe.PartialImageNumber * _ffPanRCUCommon.SensorWidthPx;
            }

            if (_scanType == ScanType.SERVICE_PAN_SENSOR_COARSE)
            {
                // The coarse scan replaces the shift completely, using ShiftValue and the frame
                // index. Frames outside the index range of their partial image are dropped.
                if (!CalculateShiftPositionForPanSensorCoarseScan(panframe, out shiftExactInPx))
                {
                    Logger.Debug(
                        "Skip image #{0} since frame index is outside expected range",
                        panframe.Index);
                    retVal = -1;
                    return false;
                }
            }

            if (_scanType == ScanType.MANUAL_SETTINGS)
            {
                // In manual mode, whatever shift is present at this point is scaled by the frame
                // index. A ShiftValue of 0.5 at index 7 gives 3.5 rows.
                shiftExactInPx = shiftExactInPx * panframe.Index;
            }

            if (_scanType == ScanType.PATIENT_SCAN || _scanType == ScanType.MANUAL_SETTINGS)
            {
                // Partial images are stacked one sensor width apart. Continuing the example,
                // partial image 1 with a SensorWidthPx of 100 gives 103.5.
                shiftExactInPx = shiftExactInPx + panframe.PartialImageNumber * _ffPanRCUCommon.SensorWidthPx;
            }

            Logger.Debug(
                "Processing image #{0} shiftExactInPx: {1} (timestamp: {2}) partialImage: {3} partExposure: {4} _minX: {5} _maxX: {6} relShift: {7}",
                panframe.Index,
                shiftExactInPx,
                panframe.TimeStamp,
                panframe.PartialImageNumber,
                panframe.PartialExposureNumber,
                _minX,
                _maxX,
                shiftExactInPx - _lastShiftExactInPx);

            _lastShiftExactInPx = shiftExactInPx;
            retVal = -1;
            return true;
        }

        /// <summary>
        /// Reads index, frame type and timestamp from the first matching interface, then derives
        /// the shift, updates the written extent, checks that the frame fits, and adds it. Returns
        /// -1 for dark or rejected frames and the frame index otherwise. The shift starts at
        /// ShiftValue, so non-pan images are placed at that fixed offset.
        /// </summary>
        private int ProcessImage<T>(IImage<T> image)
        {
            IProjectionInfo projectionInfo = image as IProjectionInfo;
            FRAME_TYPE frameTypeSi = FRAME_TYPE.FT_UNKNOWN;
            int frameIndex = 0;
            double timeStamp = 0;

            if (image is IPanProjectionImage<T>)
            {
                frameIndex = (image as IPanProjectionImage<T>).Index;
                frameTypeSi = (image as IPanProjectionImage<T>).FrameTypeSi;
                timeStamp = (image as IPanProjectionImage<T>).TimeStamp;
            }
            else if (image is IAjatProjectionImage<T>)
            {
                frameIndex = (image as IAjatProjectionImage<T>).Index;
                frameTypeSi = (image as IAjatProjectionImage<T>).FrameTypeSi;
                timeStamp = (image as IAjatProjectionImage<T>).TimeStamp;
            }
            else if (image is IProjectionInfo)
            {
                frameIndex = (image as IProjectionInfo).Index;
                frameTypeSi = (image as IProjectionInfo).FrameTypeSi;
                timeStamp = (image as IProjectionInfo).TimeStamp;
            }
            else
            {
                // The error is reported but processing continues with the default index, type and
                // timestamp.
                OnError(
                    new ArgumentException("Image must be at least an IProjectionInfo"),
                    LogLevel.FATAL,
                    GetTranslator().GENERAL_INTERNALERROR);
            }

            if (!ProcessImagePreCheck(frameTypeSi, frameIndex, timeStamp))
            {
                return -1;
            }

            int retVal;
            float shiftExactInPx = _parameter.ShiftValue;
            IPanProjectionImage<T> panframe = image as IPanProjectionImage<T>;
            if (panframe == null)
            {
                Logger.Warn("Processing image #{0} shiftExactInPx: {1} (timestamp: {2}) - not an IPanProjectionImage!", projectionInfo.Index, shiftExactInPx, projectionInfo.TimeStamp);
            }
            else
            {
                if (!ProcessImageIPanProjectionImage(panframe, ref shiftExactInPx, out retVal))
                {
                    return retVal;
                }
            }

            // Floor keeps the fractional part non-negative: 3.5 becomes 3, with 0.5 left over for
            // interpolation, and -0.25 becomes -1 with 0.75 left over.
            int shift = (int)Math.Floor(shiftExactInPx);

            if (new[]
                    {
                        ScanType.SERVICE_PAN_SENSOR_FINE, ScanType.SERVICE_PAN_SENSOR_COARSE,
                        ScanType.SERVICE_PAN_DIAPHRAGM_FINE, ScanType.SERVICE_PAN_DIAPHRAGM_COARSE
                    }.Contains(_scanType))
            {
                // Service scans always output the full buffer length, whatever rows were actually
                // written.
                _minX = 0;
                _maxX = _expectedPanImageWidth;
            }
            else
            {
                // Other scans output only the rows touched. A shift of 120 with a SensorWidthPx of
                // 100 extends the extent to at least rows 120 to 220.
                _minX = Math.Min(_minX, shift);
                _maxX = Math.Max(_maxX, shift + _ffPanRCUCommon.SensorWidthPx);
            }

            int offset = shift;

            // in case of bilinear interpolation, the need an extra line at the end
            if (_parameter.InterpolationMode == InterpolationMode.LINEAR)
            {
                offset = shift + 1;
            }

            // Index of the last pixel the frame would touch. Linear mode writes one extra row past
            // the frame, hence the +1 offset. Frames that would run past the buffer are logged and
            // left out, without stopping processing.
            var highIndex = ((image.Height - 1) + offset) * _panImage.Width + (image.Width - 1);
            if (highIndex > _panImage.Data.Length)
            {
                Logger.Warn("Processing image #{0}: image size mismatch, image access will fail image={1}x{2} _panImage={3}x{4} shift={5} highIndex={6}>{7} (interpolation mode={8})", projectionInfo.Index, image.Width, image.Height,_panImage.Width, _panImage.Height, offset, highIndex, _panImage.Data.LongLength, _parameter.InterpolationMode);
                return projectionInfo.Index;
            }

            ProcessImageLoop(image, shiftExactInPx, shift);
            return projectionInfo.Index;
        }

        /// <summary>
        /// Adds one frame into the shared buffer, one pan row per task. Input row r goes v1 of its
        /// value to pan row r+shift and v0 to pan row r+shift+1. For example, a shift of 3.25 puts
        /// input row 5 at 0.75 weight into row 8 and 0.25 into row 9. The loop runs one row past
        /// the ROI to write that trailing share.
        /// </summary>
        private void ProcessImageLoop<T>(IImage<T> image, float shiftExactInPx, int shift)
        {
            float[] imageData;
            int xStart = image.Roi.X;

            // add additional region of interest on top when gap image is created in initialization step
            int xEnd = image.Roi.X + image.Roi.Width - _additionalXTopRoi;
            int yStart = image.Roi.Y;
            int yEnd = image.Roi.Y + image.Roi.Height;
            // The DC offset is subtracted once per added pixel. In the middle rows the weights v1
            // and v0 sum to 1, so one subtraction matches one full pixel.
            float dCOffset = _ffPanRCUCommon.GetDcOffset(image, Logger);
            float v0 = shiftExactInPx - shift;
            if (_parameter.InterpolationMode == InterpolationMode.NEAREST_NEIGHBOUR)
            {
                // Nearest-neighbour means v0 is 0 and v1 is 1, so the frame is added unweighted
                // and the extra trailing row is skipped.
                v0 = 0;
            }
            else if (_parameter.InterpolationMode != InterpolationMode.LINEAR)
            {
                OnError(
                    new ArgumentException("Not supported interpolation mode values"),
                    LogLevel.FATAL,
                    GetTranslator().GENERAL_INTERNALERROR);
            }

            var v1 = 1f - v0;
            if (image is IImage<float>)
            {
                imageData = (image as IImage<float>).Data;
            }
            else
            {
                // ushort frames are widened into a new float array before use. Float frames are
                // read directly from their Data array.
                var uimageData = (image as IImage<ushort>).Data;
                imageData = new float[uimageData.Length];
                Parallel.For(
                    0,
                    uimageData.Length,
                    i =>
                        {
                            imageData[i] = uimageData[i];
                        });
            }

            var panImageData = _panImage.Data;
            float[] gapMaskImageData = null;
            if (_ffPanRCUCommon.CreateGapImage)
            {
                gapMaskImageData = _gapMaskImage.Data;
            }

            Parallel.For(
                        yStart,
                        yEnd + 1,
                        y =>
                            {
                                float interpolationWeight = 1.0f;
                                // Only the first and the trailing row carry partial weights. Every
                                // row in between has a total weight of 1.
                                if (y == yStart)
                                {
                                    interpolationWeight = v1;
                                }
                                else if (y == yEnd)
                                {
                                    interpolationWeight = v0;
                                }

                                // The trailing row is left out of the weights, although it adds v0
                                // of its data to the buffer.
                                if (_parameter.PostProcessingType == PostProcessingType.NORMALIZE && y != yEnd)
                                {
                                    _normalizationWeights[y + shift] += interpolationWeight;
                                }

                                int pos = (y + shift) * _panImage.Width + xStart;

                                if (_ffPanRCUCommon.CreateGapImage)
                                {
                                    // Gap offsets are added to the row start, so each offset is a
                                    // column within the row. The trailing row is marked with
                                    // weight v0.
                                    foreach (int idx in _gapLinePositions)
                                    {
                                        gapMaskImageData[pos + idx] += interpolationWeight;
                                    }
                                }
                                
                                int yPos = y * image.Width + xStart;
                                // For the first row this points one row before the ROI, but the
                                // first-row branch never reads it.
                                int yPosPrev = yPos - image.Width;
                                if (_parameter.InterpolationMode == InterpolationMode.NEAREST_NEIGHBOUR)
                                {
                                    if (y != yEnd)
                                    {
                                        // Simple copy
                                        for (var x = xStart; x < xEnd; x++)
                                        {
                                            panImageData[pos++] += imageData[yPos++] - dCOffset;
                                        }
                                    }
                                    else
                                    {
                                        // Skip last row as there is no broken pixel
                                    }
                                }
                                else
                                {
                                    if (y == yStart)
                                    {
                                        // first row - only v1 part applied
                                        for (var x = xStart; x < xEnd; x++)
                                        {
                                            panImageData[pos++] += v1 * (imageData[yPos++] - dCOffset);
                                        }
                                    }
                                    else if (y == yEnd)
                                    {
                                        // last row - only v0 part applied
                                        for (var x = xStart; x < xEnd; x++)
                                        {
                                            panImageData[pos++] += v0 * (imageData[yPosPrev++] - dCOffset);
                                        }
                                    }
                                    else
                                    {
                                        // all other rows - combination of v0 and v1
                                        for (var x = xStart; x < xEnd; x++)
                                        {
                                            panImageData[pos++] +=
                                                v1 * imageData[yPos++] + v0 * imageData[yPosPrev++] - dCOffset;
                                        }
                                    }
                                }
                            });
        }

        /// <summary>
        /// Partial image p of the coarse scan owns frame indices from p*S up to, but not including,
        /// (p+1)*S, where S is 420 or 412 depending on the track type. Each partial image occupies
        /// ceil(S*ShiftValue)+SensorWidthPx rows. With S 420, a ShiftValue of 0.43 and a
        /// SensorWidthPx of 100, that is 181+100 = 281 rows, and index 425 in partial image 1 gets
        /// (5*0.43)+281 = 283.15.
        /// </summary>
        private bool CalculateShiftPositionForPanSensorCoarseScan<T>(IPanProjectionImage<T> panframe, out float shiftExactInPx)
        {
            double manualShift = _parameter.ShiftValue;
            int imageSizePerPartialImage = 0;

            switch (_ffPanRCUCommon.TrackTypeEnum)
            {
                case CProgPars.TRACKTYPE.FFPAN:
                case CProgPars.TRACKTYPE.FFPAN_2015:
                {
                        imageSizePerPartialImage = 420;
                        break;
                }

                case CProgPars.TRACKTYPE.STANDARD:
                {
                        imageSizePerPartialImage = 412;
                        break;
                }

                default:
                {
                    // After this error the part size stays 0, so the range check below rejects
                    // every non-negative index.
                    OnError(
                        new ArgumentException("Invalid sensor type"),
                        LogLevel.FATAL,
                        GetTranslator().GENERAL_INITIALIZATION);
                    break;
                }
            }

            double imageSizePerPartialImageInPx =
                Math.Ceiling(imageSizePerPartialImage * manualShift) + _ffPanRCUCommon.SensorWidthPx;

            // Recomputed on every frame. This sets the _maxX used for service scans and the size
            // of any later buffer allocation, not the size of the current buffer.
            _expectedPanImageWidth = ((int)imageSizePerPartialImageInPx) * panframe.TotalPartImages;

            Logger.Debug(
                "CalculateShiftPositionForPanSensorCoarseScan - imageSizePerPartialImageInPx: {0} partImage: {1}",
                imageSizePerPartialImageInPx,
                panframe.PartialImageNumber);

            if (panframe.Index < (panframe.PartialImageNumber * imageSizePerPartialImage)
                || panframe.Index >= ((panframe.PartialImageNumber + 1) * imageSizePerPartialImage))
            {
                shiftExactInPx = 0;
                return false;
            }

            shiftExactInPx = (float)(((panframe.Index - panframe.PartialImageNumber * imageSizePerPartialImage) * manualShift) +
                          panframe.PartialImageNumber * imageSizePerPartialImageInPx);
            return true;
        }

        /// <summary>
        /// Post-processes the shared buffer in place: negative values become 0, NORMALIZE
        /// multiplies rows by their inverted weights, and the rows minX to maxX are copied into a
        /// new image SensorHeightPx wide. AVERAGE divides each value by count during that copy. The
        /// buffer is modified, so it must not be used for another final image afterwards.
        /// </summary>
        private void CreateFinalPanImage(
            BasicImage<float> panImage,
            out OPGImage<float> finalPanImage,
            int count,
            int minX,
            int maxX)
        {
            Logger.Debug("Creating final pan image");
            Logger.Debug("xMin: {0} xMax: {1}", minX, maxX);

            var panImageData = panImage.Data;

            Parallel.For(
                0,
                panImage.Width * panImage.Height,
                x =>
                    {
                        if (panImageData[x] < 0)
                        {
                            panImageData[x] = 0;
                        }
                    });

            var newPanImageWidth = maxX - minX;

            Logger.Debug("newPanImageWidth: {0}", newPanImageWidth);
            finalPanImage = new OPGImage<float>(_ffPanRCUCommon.SensorHeightPx, newPanImageWidth);
            finalPanImage.IsGapImage = false;

            // workaround to make sure that TypedImage remains allocating memory 
            var finalPanImageDataPointer = finalPanImage.Data;

            if (_parameter.PostProcessingType == PostProcessingType.NORMALIZE)
            {
                for (int x = minX; x < maxX; x++)
                {
                    // Inverts the weights in place. A row that received a total weight of 2 is
                    // multiplied by 0.5, and negative sums fall back to a factor of 1.
                    if (_normalizationWeights[x] < 0)
                    {
                        _normalizationWeights[x] = 1;
                    }
                    else
                    {
                        _normalizationWeights[x] = 1 / _normalizationWeights[x];
                    }
                }

                Parallel.For(
                    minX,
                    maxX,
                    y =>
                        {
                            int pos = y * _ffPanRCUCommon.SensorHeightPx;

                            // normalize with inverted pixel weights
                            float invWeight = _normalizationWeights[y];

                            // if we have at least one image in between, we do an inpainting of the edge data
                            // otherwise the edge data is completely unusable
                            if (minX + 2 * _ffPanRCUCommon.SensorWidthPx + 1 < maxX)
                            {
                                if (y < minX + _ffPanRCUCommon.SensorWidthPx)
                                {
                                    invWeight = _normalizationWeights[minX + _ffPanRCUCommon.SensorWidthPx];
                                }
                                else if (y + _ffPanRCUCommon.SensorWidthPx >= maxX)
                                {
                                    invWeight = _normalizationWeights[maxX - _ffPanRCUCommon.SensorWidthPx - 1];
                                }
                            }

                            for (int z = 0; z < _ffPanRCUCommon.SensorHeightPx; z++)
                            {
                                panImageData[pos + z] *= invWeight;
                            }
                        });
            }

            // The minimum and maximum cover the whole buffer, not just the cropped range, and are
            // only logged.
            var maxValue = panImageData.Max();
            var minValue = panImageData.Min();
            Logger.Debug(
                "minValue: {0} maxValue: {1} _rawImageBitDepth: {2} _ffPanRCUCommon.SensorHeightPx: {3}",
                minValue,
                maxValue,
                _rawImageBitDepth,
                _ffPanRCUCommon.SensorHeightPx);

            for (int y = minX; y < maxX; y++)
            {
                // Output rows are renumbered from 0, so buffer row minX becomes output row 0.
                int pos = (y - minX) * _ffPanRCUCommon.SensorHeightPx;

                for (int x = 0; x < _ffPanRCUCommon.SensorHeightPx; x++)
                {
                    var data = panImageData[y * _ffPanRCUCommon.SensorHeightPx + x];
                    switch (_parameter.PostProcessingType)
                    {
                        case PostProcessingType.AVERAGE:
                            {
                                finalPanImageDataPointer[pos + x] = data / count;
                                break;
                            }
                        case PostProcessingType.RAW:
                        case PostProcessingType.NORMALIZE:
                        default:
                            {
                                finalPanImageDataPointer[pos + x] = data;
                                break;
                            }
                    }
                }
            }

            finalPanImage.BitDepth = _rawImageBitDepth;
            finalPanImage.PixelSize = new PixelSize(
                _ffPanRCUCommon.SensorPixelSize,
                _ffPanRCUCommon.SensorPixelSize);
        }

        /// <summary>
        /// Copies the gap mask rows minX to maxX into a ushort image. The (ushort) cast drops the
        /// fractional part of the summed weights. The image object is created even when there is no
        /// gap data, so the caller always gets a value.
        /// </summary>
        private void CreateFinalGapImage(BasicImage<float> gapImage, out OPGImage<ushort> finalGapImage, int minX, int maxX)
        {
            var newPanImageWidth = maxX - minX;

            finalGapImage = new OPGImage<ushort>(_ffPanRCUCommon.SensorHeightPx, newPanImageWidth);
            finalGapImage.IsGapImage = true;

            if (!_ffPanRCUCommon.CreateGapImage)
            {
                Logger.Debug("Creating no final gap image");
                return;
            }

            Logger.Debug("Creating final gap image");
            Logger.Debug("xMin: {0} xMax: {1}", minX, maxX);
            Logger.Debug("newPanImageWidth: {0}", newPanImageWidth);

            if (gapImage == null)
            {
                Logger.Warn("gapImage == null, final gap image cannot be created");
                return;
            }

            // workaround to make sure that TypedImage remains allocating memory 
            var finalGapImageDataPointer = finalGapImage.Data;

            var gapImageData = gapImage.Data;

            Parallel.For(
                minX,
                maxX,
                y =>
                    {
                        // The target offset is relative to minX. The source is read at buffer row y.
                        int pos = (y - minX) * _ffPanRCUCommon.SensorHeightPx;
                        for (int x = pos; x < pos + _ffPanRCUCommon.SensorHeightPx; x++)
                        {
                            // x already includes the output offset (y-minX)*SensorHeightPx. Adding
                            // minX*SensorHeightPx therefore gives the source index
                            // y*SensorHeightPx plus the column.
                            finalGapImageDataPointer[x] = (ushort)gapImageData[x + minX * _ffPanRCUCommon.SensorHeightPx];
                        }
                    });
        }

        /// <summary>
        /// Replaces the configured scan settings with fixed defaults chosen by sequence ID, and
        /// mutates _parameter directly, so configured ShiftType, InterpolationMode and
        /// PostProcessingType values do not take effect. It also sets the buffer length for scans
        /// with a fixed output size. Any sequence ID not listed falls through to a patient scan
        /// that keeps the default length.
        /// </summary>
        private void InitializeParametersDependingOnSequenceIdByPredefinedDefaults()
        {
            Logger.Debug("InitializeParametersDependingOnSequenceIdByPredefinedDefaults - START");
            switch (_ffPanRCUCommon.SequenceID)
            {
                case 9000: // PAN sensor fine scan
                    {
                        _scanType = ScanType.SERVICE_PAN_SENSOR_FINE;
                        _parameter.ShiftType = ShiftType.CONSTANT;
                        _parameter.InterpolationMode = InterpolationMode.NEAREST_NEIGHBOUR;
                        _parameter.PostProcessingType = PostProcessingType.RAW;
                        _expectedPanImageWidth = 3 * _ffPanRCUCommon.SensorWidthPx;
                        break;
                    }

                case 9100:
                         // PAN sensor rough scan
                    {
                        // No buffer length is set here, because
                        // CalculateShiftPositionForPanSensorCoarseScan recomputes it from each
                        // frame's part count.
                        _scanType = ScanType.SERVICE_PAN_SENSOR_COARSE;
                        _parameter.ShiftType = ShiftType.CONSTANT;
                        _parameter.ShiftValue = 0.43f;
                        _parameter.InterpolationMode = InterpolationMode.LINEAR;
                        _parameter.PostProcessingType = PostProcessingType.RAW;
                        break;
                    }

                case 9580: 
                         // PAN sensor collimator fine scan
                    {
                        _scanType = ScanType.SERVICE_PAN_DIAPHRAGM_FINE;
                        _parameter.ShiftType = ShiftType.CONSTANT;
                        _parameter.InterpolationMode = InterpolationMode.NEAREST_NEIGHBOUR;
                        _parameter.PostProcessingType = PostProcessingType.RAW;
                        _expectedPanImageWidth = _ffPanRCUCommon.SensorWidthPx;
                        break;
                    }

                case 9585: 
                        // PAN sensor collimator rough scan
                    {
                        _scanType = ScanType.SERVICE_PAN_DIAPHRAGM_COARSE;
                        _parameter.ShiftType = ShiftType.CONSTANT;
                        _parameter.InterpolationMode = InterpolationMode.NEAREST_NEIGHBOUR;
                        _parameter.PostProcessingType = PostProcessingType.RAW;
                        _expectedPanImageWidth = _ffPanRCUCommon.SensorWidthPx;
                        break;
                    }

                case 9680:
                case 9681:
                         // PAN sensor homogenity scan
                    {
                        _scanType = ScanType.SERVICE_PAN_HOMOGENITY;
                        _parameter.ShiftType = ShiftType.TRACK_ARCHIVE;
                        _parameter.InterpolationMode = InterpolationMode.LINEAR;
                        _parameter.PostProcessingType = PostProcessingType.RAW;
                        
                        // The extra 50 columns are only reserved when gap images are built.
                        // ProcessImageLoop drops them from each frame's ROI.
                        if (_ffPanRCUCommon.CreateGapImage)
                        {
                            // add additional 50 px to the top of the image to have enough gap pixel
                            // information for the dynamic gap pixel correction
                            _additionalXTopRoi = 50;
                        }

                        break;
                    }

                case 9620:
                         // PAN sensor symmetry scan
                    {
                        _scanType = ScanType.SERVICE_PAN_SYMETRIE;
                        _parameter.ShiftType = ShiftType.TRACK_ARCHIVE;
                        _parameter.InterpolationMode = InterpolationMode.LINEAR;
                        _parameter.PostProcessingType = PostProcessingType.RAW;
                        break;
                    }

                case 9600:
                case 9670:
                        // PAN sensor quality scan
                    {
                        _scanType = ScanType.SERVICE_PAN_QUALITY;
                        _parameter.ShiftType = ShiftType.TRACK_ARCHIVE;
                        _parameter.InterpolationMode = InterpolationMode.LINEAR;
                        _parameter.PostProcessingType = PostProcessingType.RAW;
                        break;
                    }

                case 9700:
                case 9701:
                        // PAN sensor shading scan
                    {
                        _scanType = ScanType.SERVICE_SHADING_CALIB;
                        _parameter.InterpolationMode = InterpolationMode.NEAREST_NEIGHBOUR;
                        _parameter.ShiftType = ShiftType.CONSTANT;
                        _parameter.PostProcessingType = PostProcessingType.AVERAGE;
                        // Shading results keep the buffer orientation, because FinishPanImage
                        // skips the transpose and rotation.
                        _parameter.RotateResultingImages = false;
                        _expectedPanImageWidth = _ffPanRCUCommon.SensorWidthPx;
                        break;
                    }
                case 59610:
                case 59620:
                    {
                        _scanType = ScanType.SERVICE_SHADING_CALIB;
                        _parameter.InterpolationMode = InterpolationMode.NEAREST_NEIGHBOUR;
                        _parameter.ShiftType = ShiftType.CONSTANT;
                        _parameter.PostProcessingType = PostProcessingType.AVERAGE;
                        _parameter.RotateResultingImages = false;

                        // A missing value uses the 34 fallback, which lands in the 2x2 branch. Any
                        // value not listed there also divides the sensor by 2.
                        uint binningMode = GetMetaData<uint>("BinningMode", -1, 34u);

                        // Adapt sensor width, height and size based on optional binning
                        switch (binningMode)
                        {
                            case 17: // 1x1
                                break;
                            case 68: // 4x4
                                // The sensor width and height and the pixel size change on the
                                // shared object, so the buffer sizes and gap offsets used later
                                // all follow the binned geometry.
                                _ffPanRCUCommon.SensorWidthPx /= 4; // Sensor width in pixels
                                _ffPanRCUCommon.SensorHeightPx /= 4; // Sensor height in pixels
                                _ffPanRCUCommon.SensorPixelSize *= 4.0f; // Sensor width pixel size
                                break;
                            case 136: // 8x8
                                _ffPanRCUCommon.SensorWidthPx /= 8; // Sensor width in pixels
                                _ffPanRCUCommon.SensorHeightPx /= 8; // Sensor height in pixels
                                _ffPanRCUCommon.SensorPixelSize *= 8.0f; // Sensor width pixel size
                                break;
                            case 34: // 2x2
                            default:
                                _ffPanRCUCommon.SensorWidthPx /= 2; // Sensor width in pixels
                                _ffPanRCUCommon.SensorHeightPx /= 2; // Sensor height in pixels
                                _ffPanRCUCommon.SensorPixelSize *= 2.0f; // Sensor width pixel size
                                break;
                        }

                        _expectedPanImageWidth = _ffPanRCUCommon.SensorWidthPx;
                        break;
                    }

                default:
                         // patient scan / unknown
                    {
                        _scanType = ScanType.PATIENT_SCAN;
                        _parameter.ShiftType = ShiftType.TRACK_ARCHIVE;
                        _parameter.InterpolationMode = InterpolationMode.LINEAR;
                        _parameter.PostProcessingType = PostProcessingType.RAW;
                        break;
                    }
            }

            Logger.Debug("SequenceID: {0}", _ffPanRCUCommon.SequenceID);
            Logger.Debug("ScanType: {0}", _scanType);
            Logger.Debug("ShiftType: {0}", _parameter.ShiftType);
            Logger.Debug("InterpolationMode: {0}", _parameter.InterpolationMode);
            Logger.Debug("Normalization: {0}", _parameter.PostProcessingType);
            Logger.Debug("ExpectedPanImageWidth: {0}", _expectedPanImageWidth);
            Logger.Debug("InitializeParametersDependingOnSequenceIdByPredefinedDefaults - END");
        }

        /// <summary>
        /// Called only when gap images are built, after CreateEmptyImages. Without sensor
        /// calibration parameters it falls back to the fixed default offsets.
        /// </summary>
        private void SetGapLinePositions()
        {
            var calibrationParams = this.GetFFPAjatWrapperSensorParams(false);
            if (calibrationParams == null)
            {
                _gapLinePositions = GetDefaultGapPositions();
            }
            else
            {
                _gapLinePositions = GetGapPositionsBasedOnSensorParams(calibrationParams);
            }

            foreach (var pos in _gapLinePositions)
            {
                Logger.Debug("defined gap positions{0}", pos);
            }
        }

        /// <summary>
        /// Each gap starts HybridHeight rows after the end of the previous gap, and the inner loop
        /// advances gapStart itself. With HybridHeight 256, GapHeight 2 and FrameHeight 1024, the
        /// offsets are 256, 257, 514, 515, 772 and 773; the next start, 1030, ends the loop.
        /// </summary>
        private SortedSet<int> GetGapPositionsBasedOnSensorParams(FFPAjatWrapperSensorParams sensorParams)
        {
            var gapPixelPositions = new SortedSet<int>();

            for (int gapStart = sensorParams.HybridHeight; gapStart < sensorParams.FrameHeight; gapStart += sensorParams.HybridHeight)
            {
                for (int disabled = 0; disabled < sensorParams.GapHeight; disabled++)
                {
                    gapPixelPositions.Add(gapStart);
                    gapStart++;
                }
            }

            return gapPixelPositions;
        }

        /// <summary>
        /// Five pairs of adjacent fixed offsets, used when no calibration parameters are available.
        /// </summary>
        private SortedSet<int> GetDefaultGapPositions()
        {
            var newPositions = new SortedSet<int>();
            newPositions.Add(250);
            newPositions.Add(251);
            newPositions.Add(502);
            newPositions.Add(503);
            newPositions.Add(754);
            newPositions.Add(755);
            newPositions.Add(1006);
            newPositions.Add(1007);
            newPositions.Add(1258);
            newPositions.Add(1259);

            return newPositions;
        }

        #endregion
    }
}
