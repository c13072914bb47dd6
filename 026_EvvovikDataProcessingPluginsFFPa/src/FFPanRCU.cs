/*
 * Reconstructs a panoramic image from a run of pan projection frames that arrive split into one or
 * more part images, each handled by its own native reconstruction wrapper. The first accepted
 * frame allocates one wrapper and one common-state object per part and loads recording data shared
 * by all parts. When a frame's part number changes from the last one seen, that part's wrapper is
 * set up from track data, projection matrices, sensor points and frame counts. Every frame then
 * goes to its part's wrapper. FinishAction joins the part images side by side in a per-program
 * order, forwards the result, can run angle and layer pre-calculation sweeps over the stored X-ray
 * frames, and then releases the per-part state.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Diagnostics;
using System.Collections.Generic;
using System.Xml.Linq;

using Evvovik.Acquisition.Common.Defines;
using Evvovik.DataProcessing.Base.ComponentTypes;
using Evvovik.DataProcessing.Base.DataTypes;
using Evvovik.DataProcessing.Base.Definitions;
using Evvovik.DataProcessing.Base.Exceptions;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DataProcessing.Tools.CommonUtils;
using Evvovik.DataProcessing.Tools.DPMetaDataStorage;
using Evvovik.DataProcessing.Plugins.FFPanRCUInterop;
using Evvovik.DataProcessing.Plugins.FFPanRCUWrapper;
using Evvovik.DataProcessing.Tools.RCUCommon;
using Evvovik.DataProcessing.Tools.TrackDataStorage;

namespace Evvovik.DataProcessing.Plugins.FFPanRCU
{
    /// <summary>
    /// Registers the class as a processing component that does not overwrite its input and also
    /// accepts image stacks, which the methods below unpack slice by slice.
    /// </summary>
    [DPComponent
    (
        ComponentType = typeof(FFPanRCU),
        ReqVersion = 1,
        OverwritesInput = false,
        AcceptImageStack = true
    )]
    public class FFPanRCU : BasicDPComponentTQ, IRCU
    {
        /// <summary>
        /// Two-minute timeout in milliseconds, passed to the base class in Initialize.
        /// </summary>
        private const int TimeoutMS = 120000;
        /// <summary>
        /// Progress values reported by FinishAction in rising order, so the progress indicator
        /// never moves backwards.
        /// </summary>
        class ProgressHelper
        {
            //progress range 0..1
            public const float AllFramesProcessed = 0.9f;
            /// <summary>
            /// Reported after the final pan and gap images have been assembled.
            /// </summary>
            public const float FinalImagesCreated = 0.95f;
            /// <summary>
            /// Reported after the final images have been forwarded, before any pre-calculation
            /// sweep runs.
            /// </summary>
            public const float FinalImagesForwarded = 0.97f;
        }

        /// <summary>
        /// Taken from the first frame's TotalPartImages; a value above zero tells
        /// InitializeInternalObjects that the per-part arrays already exist. Only Initialize resets
        /// it.
        /// </summary>
        private int _numberOfExpectedPartImages;

        /// <summary>
        /// One entry per part image, indexed by PartialImageNumber; holds the init flags, the frame
        /// counter, projection matrices and sensor points for that part.
        /// </summary>
        private FFPanRCUCommon[] _ffpanRCUCommon;
        /// <summary>
        /// Native reconstruction wrapper per part image, same indexing as _ffpanRCUCommon;
        /// FinishAction disposes them all through DisposeList.
        /// </summary>
        private FFPanRCUWrapper.FFPanRCUWrapper[] _ffpanRCUWrapper;
        /// <summary>
        /// Maps output position, counted from the left of the final image, to the part index to
        /// place there; set by InitializeImageOrder.
        /// </summary>
        private int[] _imageOrder;
        /// <summary>
        /// Recording-wide data shared by all parts: recording begin and end, track data, program
        /// type, jaw settings and sensor geometry.
        /// </summary>
        private FFPanRCUCommon _ffpanCommonBasics;
        private FFPanRCUParameter _rcuParameter;
        /// <summary>
        /// Raised in ProcessDataObjectAction (by one per frame or by the slice count of a stack)
        /// and again in ProcessCurrentImage; FinishAction needs it above zero, and CheckImageCounts
        /// compares it with the metadata count.
        /// </summary>
        private int _finishedImageCount;
        /// <summary>
        /// Counts Initialize calls for the log only; never reset.
        /// </summary>
        private int _initCalls;
        private int _finishCalls;

        /// <summary>
        /// Result of the latest PrepareFinalImages and CreateFinalImages pass; replaced on every
        /// pass, including each pre-calculation step.
        /// </summary>
        protected IOPGImage<float> _finalPanImage;
        /// <summary>
        /// Allocated only when IsGapImageRequired returns true, otherwise left null by
        /// CleanExistingImages.
        /// </summary>
        private IOPGImage<ushort> _finalGapImage;
        /// <summary>
        /// X-ray frames kept so the pre-calculation sweeps can feed them through the wrappers
        /// again; emptied at the end of FinishAction.
        /// </summary>
        private List<IProjectionInfo> _panFrames;

        /// <summary>
        /// Number of parts whose native initialization finished; the sweeps loop over part indices
        /// below this value.
        /// </summary>
        private int _numberOfInitalizedPartImages;

        /// <summary>
        /// Timestamp of the previous non-grid frame, used only for the frame-rate estimate in the
        /// log.
        /// </summary>
        private double _lastTimeStamp;
        /// <summary>
        /// Starts at -1, which no valid part number equals, so the first frame reaching
        /// ProcessImage always counts as a change of part.
        /// </summary>
        private int _lastPartialImageNumber = -1;
        /// <summary>
        /// Expected frame count per part, read from metadata; the entry for a part is handed to its
        /// wrapper's InitScanMode.
        /// </summary>
        private int[] _numberOfExpectedFramesPerPartImage;
        /// <summary>
        /// Sensor frame rate truncated to an integer, handed to every wrapper's InitScanMode.
        /// </summary>
        private int _sensorFrameRate;

        /// <summary>
        /// Resets the per-run counters and loads the parameters, so one instance can serve several
        /// acquisitions in a row; the per-part arrays are built later from the first frame.
        /// </summary>
        public override void Initialize(string name, XElement xmlConfig, DPMetaDataStorage globalMetaData)
        {
            base.Initialize(name, xmlConfig, globalMetaData, 1, TimeoutMS);

            _finishedImageCount = 0;
            _numberOfExpectedPartImages = 0;
            _numberOfInitalizedPartImages = 0;

            // Interlocked keeps the call count exact if Initialize overlaps another call; the
            // value is used only in the log lines.
            Interlocked.Increment(ref _initCalls);
            Logger.Debug("Initialize() {0}. call START ------------------------------------  ", _initCalls);

            // These parameters drive every later step and are changed in place by
            // CalcPrecalcAngles and InitScanModeAsync.
            _rcuParameter = DeserializeParams<FFPanRCUParameter>(xmlConfig);
            _rcuParameter.DumpParameterSettings(Logger);

            // A fresh list per run, so frames from an earlier acquisition are never fed to a new
            // sweep.
            _panFrames = new List<IProjectionInfo>();

            OnInitialized();

            Logger.Debug("Initialize() {0}. call END ------------------------------------  ", _initCalls);
        }

        /// <summary>
        /// Decides per input object whether it is processed; for a stack, only the type of its
        /// first slice is tested.
        /// </summary>
        protected override FilterDataObjectResultType FilterDataObject(object dataObject)
        {
            // Anything that is not an IProjectionInfo is treated as a stack; the dynamic cast lets
            // the runtime pick the generic overload of ExtractFirstSliceFromStack for the stack's
            // actual element types.
            dataObject = dataObject as IProjectionInfo ?? MiscStaticTools.ExtractFirstSliceFromStack((dynamic)dataObject);

            switch (dataObject)
            {
                // Both raw pan frame types are processed; any other object is omitted.
                case IPanProjectionImage<ushort> ushortRawFrame:
                case IPanProjectionImage<float> floatRawFrame:
                    return FilterDataObjectResultType.PROCESSOBJECT;

                default:
                    return FilterDataObjectResultType.OMIT_OBJECT;
            }
        }

        /// <summary>
        /// First-init entry point from the base class; reduces a stack to its first slice and calls
        /// the generic overload with firstInit set to true. Objects of any other type return true
        /// without any setup.
        /// </summary>
        protected override async System.Threading.Tasks.Task<bool> InitActionAsync(object dataObject)
        {
            dataObject = dataObject as IImageInfo ?? MiscStaticTools.ExtractFirstSliceFromStack((dynamic)dataObject);

            switch (dataObject)
            {
                case IPanProjectionImage<ushort> ushortRawFrame:
                    return await InitActionAsync(ushortRawFrame, true);

                case IPanProjectionImage<float> floatRawFrame:
                    return await InitActionAsync(floatRawFrame, true);
            }
            return true;
        }

        /// <summary>
        /// Prepares the part image a frame belongs to. With firstInit it also allocates the
        /// per-part objects and loads the recording begin. The IsRecoInitialized and
        /// IsRecoInitializationComplete flags make a repeat call for a finished part return true,
        /// and a call for a part whose setup began but did not finish return false. Returns false
        /// on every failure after reporting it.
        /// </summary>
        protected async Task<bool> InitActionAsync<T>(IPanProjectionImage<T> frame, bool firstInit)
        {
            try
            {
                Logger.Info("InitActionAsync part image {0}/{1}", frame.PartialImageNumber, frame.TotalPartImages);
                // Part numbers index the per-part arrays, so a number at or above the total would
                // fall outside them; example: total 2 allows only parts 0 and 1.
                if (frame.PartialImageNumber >= frame.TotalPartImages)
                {
                    OnError
                    (
                        new DataProcessingException(
                            $@"Process image: frame.PartialImageNumber >= frame.TotalPartImages (frame.PartialImageNumber has to be smaller than frame.TotalPartImages)"),
                        LogLevel.WARN,
                        GetTranslator().FFPAN_UNPROCESSED_RAW_IMAGES
                    );
                    return false;
                }

                // Only the call from the base class's init action passes true; calls from
                // ProcessImage skip allocation and the recording data query.
                if (firstInit)
                {
                    // Returns true at once if an earlier call already allocated the arrays.
                    if (!InitializeInternalObjects(frame))
                    {
                        return false;
                    }

                    // The recording begin must be known before VerifyRequiredRecordingData checks
                    // the recording data.
                    _ffpanCommonBasics.RecordingBeginV2 =
                        await this.GetRecordingBeginV2Async(GetCancellationToken());

                    if (!_ffpanCommonBasics.VerifyRequiredRecordingData(Logger))
                    {
                        return false;
                    }
                }

                // Guards the indexing below for the case where allocation produced empty arrays.
                if (_ffpanRCUCommon.Length == 0)
                {
                    OnError(new DataProcessingException(
                            Logger.Format(
                                "ProcessImage: _ffpanRCUCommon is empty (PartialImageNumber={0}", frame.PartialImageNumber)),
                        LogLevel.ERROR, GetTranslator().GENERAL_INTERNALERROR);

                    return false;
                }

                if (_ffpanRCUWrapper.Length == 0)
                {
                    OnError(new DataProcessingException(
                            Logger.Format(
                                "ProcessImage: _ffpanRCUWrapper is empty (PartialImageNumber={0})", frame.PartialImageNumber)),
                        LogLevel.ERROR, GetTranslator().GENERAL_INTERNALERROR);

                    return false;
                }

                // Setup for this part already finished, so nothing is done again.
                if (_ffpanRCUCommon[frame.PartialImageNumber].IsRecoInitializationComplete)
                {
                    return true;
                }

                // Setup began earlier but never reached completion, which marks a failed or still
                // running attempt; it is not started a second time.
                if (_ffpanRCUCommon[frame.PartialImageNumber].IsRecoInitialized)
                {
                    return false;
                }

                // Set before the awaited steps so a second call for the same part during them
                // takes the branch above.
                _ffpanRCUCommon[frame.PartialImageNumber].IsRecoInitialized = true;

                Logger.Debug("Initializing FFPan Native Reco");

                // Resets the part's frame counter, so its first processed frame gets index 1.
                InitFFPanRCUCommonMembers(frame.PartialImageNumber);
                if (!await InitScanModeAsync(frame))
                {
                    OnError(new DataProcessingException(
                        Logger.Format(
                            "InitScanMode failed for partImage {0}", frame.PartialImageNumber)),
                        LogLevel.ERROR, GetTranslator().GENERAL_INTERNALERROR);

                    return false;
                }

                // Only this method sets the completion flag, after the checks above; finding it
                // already set here is reported as an internal error.
                if (_ffpanRCUCommon[frame.PartialImageNumber].IsRecoInitializationComplete)
                {
                    OnError
                    (
                        new DataProcessingException(
                            $@"ProcessImage: Internal error: RecoInitializationIsComplete"),
                        LogLevel.ERROR,
                        GetTranslator().GENERAL_INTERNALERROR
                    );
                    return false;
                }

                _ffpanRCUCommon[frame.PartialImageNumber].IsRecoInitializationComplete = true;
                // Counted after the flag is set; FinishAction skips all output when this count is
                // zero.
                Interlocked.Increment(ref _numberOfInitalizedPartImages);
                return true;
            }
            catch (Exception e)
            {
                // Cancellation alone is not reported; any other exception goes to OnError, and
                // false is returned either way.
                e = MiscStaticTools.GetExceptionsWithoutCancellation(e);
                if (e != null)
                {
                    OnError
                    (
                        e,
                        LogLevel.ERROR,
                        GetTranslator().GENERAL_INITIALIZATION
                    );
                }
                return false;
            }
            finally
            {
                // Runs on success and failure alike, so ProcessImage does not try to set up the
                // same part again for each of its following frames.
                Interlocked.Exchange(ref _lastPartialImageNumber, frame.PartialImageNumber);
            }
        }

        /// <summary>
        /// Counts the incoming frames, then sends stacks and single frames through dynamic dispatch
        /// to the generic methods matching their runtime types.
        /// </summary>
        protected override void ProcessDataObjectAction(object dataObject)
        {
            if (dataObject.IsImageStack())
            {
                // A stack adds all its slices at once, before any slice is processed.
                Interlocked.Add(ref _finishedImageCount, GetSliceCount((dynamic)dataObject));
                ProcessImageStack((dynamic)dataObject);
            }
            else
            {
                Interlocked.Increment(ref _finishedImageCount);
                ProcessSingleImage((dynamic)dataObject);
            }
        }

        /// <summary>
        /// Generic so the dynamic call can bind the stack's type arguments.
        /// </summary>
        private int GetSliceCount<T, TSliceType>(IImageStack<T, TSliceType> imageStack)
        {
            return imageStack.SliceCount;
        }

        /// <summary>
        /// Processes slices in order and returns the result of the last one, or -1 for a stack with
        /// no slices.
        /// </summary>
        private int ProcessImageStack<T, TSliceType>(IImageStack<T, TSliceType> imageStack)
        {
            int retVal = -1;
            for (int i = 0; i < imageStack.SliceCount; i++)
            {
                retVal = -1;
                var currentFrame = imageStack.GetSlice(i) as IPanProjectionImage<T>;
                // Only X-ray frames are kept for the sweeps; other frame types are still processed
                // now.
                if (currentFrame.FrameTypeSi == FRAME_TYPE.FT_XRAY)
                {
                    _panFrames.Add(currentFrame);
                }
                retVal = ProcessImage(currentFrame);
            }

            return retVal;
        }

        /// <summary>
        /// Keeps an X-ray frame for the sweeps before processing it, as ProcessImageStack does for
        /// slices.
        /// </summary>
        private int ProcessSingleImage<T>(IPanProjectionImage<T> frame)
        {
            if (frame.FrameTypeSi == FRAME_TYPE.FT_XRAY)
            {
                _panFrames.Add(frame);
            }
            return ProcessImage(frame);
        }

        /// <summary>
        /// Shared path for all frames, also used by the sweeps. Example: after frames of part 0,
        /// the first frame of part 1 triggers setup for part 1, and its later frames skip it.
        /// </summary>
        protected int ProcessImage<T>(IPanProjectionImage<T> frame)
        {
            if ((_lastPartialImageNumber != frame.PartialImageNumber))
            {
                // Blocks on the async setup with Result, so frames are handled one after another;
                // a failed setup is reported but the frame still goes on to ProcessCurrentImage.
                if (!InitActionAsync(frame, false).Result)
                {
                    string errorMsg = Logger.Format("Error Initializing PartialImage {0}", frame.PartialImageNumber);
                    OnError(
                        new DataProcessingException(errorMsg),
                        LogLevel.ERROR,
                        GetTranslator().GENERAL_INITIALIZATION
                    );
                }
            }

            return ProcessCurrentImage(frame);

        }

        /// <summary>
        /// Runs after the last frame: builds and forwards the final images, optionally runs the
        /// sweeps, checks the frame count and then releases the per-part state. Both early returns
        /// leave without building or forwarding any image.
        /// </summary>
        protected override void FinishAction()
        {
            OnProgress(ProgressHelper.AllFramesProcessed);

            Interlocked.Increment(ref _finishCalls);
            Logger.Debug("FinishProcessing() {0}. call (_finishedImageCount={1})", _finishCalls, _finishedImageCount);

            if (_numberOfInitalizedPartImages == 0)
            {
                Logger.Info("Warning: FinishProcessing _numberOfInitalizedPartImages == 0");
                return;
            }

            if (_finishedImageCount == 0)
            {
                Logger.Info("Warning: FinishProcessing _finishedImageCount == 0");
                return;
            }

            Logger.Debug("FinishProcessing() START {0}. call", _finishCalls);

            // PrepareFinalImages sizes and allocates the final images; CreateFinalImages then
            // fills them, so this order is required.
            PrepareFinalImages();
            // false selects the wrappers' normal pan image rather than the pre-calculated layer
            // image.
            CreateFinalImages(false);

            OnProgress(ProgressHelper.FinalImagesCreated);

            PassFinalImagesToNextComponents();

            OnProgress(ProgressHelper.FinalImagesForwarded);

            Logger.Debug("FinishProcessing() END {0}. call", _finishCalls);

            // The sweeps reuse the stored X-ray frames and the still open wrappers, so they have
            // to run before the wrappers are disposed below; angles run before layers.
            if (_rcuParameter.SupportPreCalculationsInScanMode && _panFrames.Count > 0)
            {
                Logger.Info("{0} pan raw frames in list", _panFrames.Count);
                FFPanPreCalcParameter preCalcParameter = new FFPanPreCalcParameter();
                preCalcParameter.Initialize(_ffpanCommonBasics.ProgramType, _ffpanCommonBasics.TrackTypeEnum, _ffpanCommonBasics.SensorWidthPx);
                CalcPrecalcAngles(preCalcParameter);
                CalcPrecalcLayers(preCalcParameter);
            }

            // Frees the stored frames once the sweeps no longer need them.
            _panFrames.Clear();

            CheckImageCounts();

            // Drops the per-part state and disposes the wrappers; DisposeList also sets the field
            // to null.
            _ffpanRCUCommon = null;
            _ffpanCommonBasics = null;
            DisposeList(ref _ffpanRCUWrapper);
        }

        /// <summary>
        /// Compares the frames handled with the X-ray image count from metadata and logs the result
        /// only; processing is never stopped here.
        /// </summary>
        private void CheckImageCounts()
        {
            var imageCount = GetMetaData<int>("xrayimagecount", -1);
            // -1 is the default returned when the metadata entry is missing.
            if (imageCount == -1)
            {
                Logger.Warn("XRay image count meta data not avail, but should be for sanity checking.");
                return;
            }

            // Only an excess is checked; fewer frames than announced pass silently.
            if (_finishedImageCount > imageCount)
            {
                var details = new { ImageCount = imageCount, ExpectedImages = _numberOfExpectedPartImages, LastAcqPartNmumber = _lastPartialImageNumber, Actual = _finishedImageCount};
                var isSycInfNegativ = _finishedImageCount - imageCount <= 1;
                var lastImageOfLastPiece = _lastPartialImageNumber == _numberOfExpectedPartImages - 1;
                // Example: count 500, 501 handled, 2 expected parts and last part 1 gives only an
                // informational log; 503 handled gives a warning.
                if (imageCount > 0 && lastImageOfLastPiece && isSycInfNegativ)
                {
                    Logger.Info("Warning: Sanity check of finished image count vs xray image count failed: {0}", details);
                }
                else
                {
                    Logger.Warn("Sanity check of finished image count vs xray image count failed: {0}", details);
                }
            }
        }

        /// <summary>
        /// Takes the list by reference so the caller's field ends up null; the wrapper array binds
        /// to IEnumerable&lt;IDisposable&gt; through array covariance.
        /// </summary>
        private static void DisposeList<LIST>(ref LIST list)
            where LIST : class, IEnumerable<IDisposable>
        {
            if (list == null)
            {
                return;
            }

            // Exchange swaps in null and returns the old value in one step, so each wrapper is
            // disposed once even if two callers race here.
            LIST tmp = Interlocked.Exchange(ref list, default);
            if (tmp != null)
            {
                foreach (var i in tmp)
                {
                    i.Dispose();
                }
            }
        }

        /// <summary>
        /// Allocates a final pan image of the combined size and sets its properties, marker
        /// description and recording information; a gap image of the same size follows only when
        /// one is required.
        /// </summary>
        private void PrepareFinalImages()
        {
            int finalPanImageWidth;
            int finalPanImageHeight;
            CalculateFinalPanImageDimension(out finalPanImageWidth, out finalPanImageHeight);

            // Clears the previous references, so a gap image from an earlier pass does not survive
            // into a pass where none is required.
            CleanExistingImages();

            var panImage = new OPGImage<float>(finalPanImageWidth, finalPanImageHeight);

            SetPanImageProperties(panImage);
            _ffpanCommonBasics.SetLRMarkerDescription(Logger, panImage);

            _finalPanImage = panImage;

            // Fetches the recording end before SetRecordingInformation writes recording data onto
            // the pan image.
            QueryRecordingDataEnd();
            _ffpanCommonBasics.SetRecordingInformation(Logger, SetMetaData, GetMetaData, _finalPanImage);

            if (IsGapImageRequired())
            {
                // Created after the pan image's setup so it can copy that image's LR description
                // and reconstruction state.
                _finalGapImage = new OPGImage<ushort>(finalPanImageWidth, finalPanImageHeight);
                SetGapImageProperties();
                _finalGapImage.LRDescription = _finalPanImage.LRDescription;
                _finalGapImage.ReconstructionComplete = _finalPanImage.ReconstructionComplete;
            }
        }

        /// <summary>
        /// Sweeps the beam shift from the configured minimum to the maximum; for each value it
        /// reprocesses all stored X-ray frames with that layer mesh and forwards the result tagged
        /// with the shift. Example: range -2 to 2 with step 1 gives five passes, at -2, -1, 0, 1
        /// and 2.
        /// </summary>
        private void CalcPrecalcLayers(FFPanPreCalcParameter preCalcParameter)
        {
            if (!preCalcParameter.LayerImages.Active)
                return;

            Logger.Info("CalcPrecalcLayers() START");

            float startValue = preCalcParameter.LayerImages.Range.MinValue;
            float endValue = preCalcParameter.LayerImages.Range.MaxValue;
            float stepSize = preCalcParameter.LayerImages.Range.StepSize;

            // Walks part indices 0 up to the initialized part count minus one; a failed initial
            // mesh is reported, and the loop still continues.
            for (int i = 0; i < _numberOfInitalizedPartImages; i++)
            {
                if (!_ffpanRCUWrapper[i].CreateInitialPreCalcLayerMesh(1f))
                {
                    OnError(new DataProcessingException(Logger.Format(
                            "CreateInitialPreCalcLayerMesh failed for part image {0}", i)),
                        LogLevel.ERROR, GetTranslator().GENERAL_INTERNALERROR);
                }

                Logger.Info("CalcPrecalcLayers() CreateInitialPreCalcLayerMesh for partImage finished {0}", i);
            }

            for (float beamShift = startValue; beamShift <= endValue; beamShift += stepSize)
            {
                Logger.Info("CalcPrecalcLayers() beamshift {0} - START", beamShift);
                Stopwatch sw = new Stopwatch();
                sw.Start();

                for (int i = 0; i < _numberOfInitalizedPartImages; i++)
                {
                    // Resets the part's frame counter so the reprocessed frames are numbered from
                    // 1 again, as in the first pass.
                    _ffpanRCUCommon[i].ImageIndexPartImage[0] = 0;
                    // Sets the layer mesh for this shift on each wrapper before any frame is
                    // reprocessed.
                    _ffpanRCUWrapper[i].CreatePrecalcLayerMesh(beamShift);
                }

                // The frames go through ProcessImage, whose setup step returns true at once
                // because each part is already complete.
                foreach (var frame in _panFrames)
                {
                    if (frame is IPanProjectionImage<float>)
                    {
                        ProcessImage(frame as IPanProjectionImage<float>);
                    }
                    else
                    {
                        ProcessImage(frame as IPanProjectionImage<ushort>);
                    }
                }

                PrepareFinalImages();
                // true makes CreateFinalImages fetch the pre-calculated layer image from each
                // wrapper.
                CreateFinalImages(true);
                PassFinalPreCalcLayerImagesToNextComponents(beamShift);

                sw.Stop();
                Logger.Info("CalcPrecalcLayers beamshift {0} - END - duration: duration {1} ms", beamShift, sw.ElapsedMilliseconds);
            }

            Logger.Info("CalcPrecalcLayers() END");
        }


        /// <summary>
        /// Sweeps the beam angle across the configured range. For each angle it sends the changed
        /// beam parameters to every wrapper, reprocesses the stored X-ray frames, builds the normal
        /// pan image and forwards it tagged with the angle; afterwards it switches the beam changes
        /// off again in every wrapper.
        /// </summary>
        private void CalcPrecalcAngles(FFPanPreCalcParameter preCalcParameter)
        {
            if (!preCalcParameter.AngleImages.Active)
                return;

            Logger.Info("CalcPrecalcAngles() START");

            bool paramChanged = false;
            // These beam settings stay in _rcuParameter after the sweep; only
            // ApplyBeamModifications is turned off again at the end.
            _rcuParameter.ApplyBeamModifications = true;
            _rcuParameter.Beam.BwPlusInitialImage = false;
            _rcuParameter.Beam.Thickness = preCalcParameter.AngleImages.SimulatedCollimatorWidth;

            float startValue = preCalcParameter.AngleImages.Range.MinValue;
            float endValue = preCalcParameter.AngleImages.Range.MaxValue;
            float stepSize = preCalcParameter.AngleImages.Range.StepSize;

            for (float tmpBeamangle = startValue; tmpBeamangle <= endValue; tmpBeamangle += stepSize)
            {
                Stopwatch sw = new Stopwatch();
                sw.Start();

                // Set anew for each angle, which undoes any sign flip made for the previous angle.
                _rcuParameter.Beam.Angle = tmpBeamangle;
                for (int i = 0; i < _numberOfInitalizedPartImages; i++)
                {
                    _ffpanRCUCommon[i].ImageIndexPartImage[0] = 0;
                    if (i == 1)
                    {
                        // From part 1 on, the negated angle is sent; example: angle 5 gives 5 to
                        // part 0 and -5 to part 1.
                        _rcuParameter.Beam.Angle *= -1;
                    }

                    _ffpanRCUWrapper[i].UpdateParameter(_rcuParameter, ref paramChanged);
                    // A true value here is reported as an error for that part, and the sweep goes
                    // on.
                    if (paramChanged)
                    {
                        OnError(new DataProcessingException(Logger.Format(
                                "CalcPrecalcAngles failed for part image {0}", i)),
                            LogLevel.ERROR, GetTranslator().GENERAL_INTERNALERROR);
                    }
                }

                foreach (var frame in _panFrames)
                {
                    if (frame is IPanProjectionImage<float>)
                    {
                        ProcessImage(frame as IPanProjectionImage<float>);
                    }
                    else
                    {
                        ProcessImage(frame as IPanProjectionImage<ushort>);
                    }
                }

                PrepareFinalImages();
                // false keeps the normal pan image, which now reflects the changed beam
                // parameters.
                CreateFinalImages(false);
                PassFinalPreCalcAngleImagesToNextComponents(tmpBeamangle);

                sw.Stop();
                Logger.Info("CalcPrecalcAngles angle {0} - END - duration: duration {1} ms", tmpBeamangle, sw.ElapsedMilliseconds);
            }

            // Sends the parameters with beam changes switched off, so later use of the wrappers
            // does not apply the simulated angle.
            _rcuParameter.ApplyBeamModifications = false;
            for (int i = 0; i < _numberOfInitalizedPartImages; i++)
            {
                _ffpanRCUWrapper[i].UpdateParameter(_rcuParameter, ref paramChanged);
                if (paramChanged)
                {
                    OnError(new DataProcessingException(Logger.Format(
                            "CalcPrecalcAngles failed for part image {0}", i)),
                        LogLevel.ERROR, GetTranslator().GENERAL_INTERNALERROR);
                }
            }

            Logger.Info(" () END");
        }

        /// <summary>
        /// Width is the sum of the widths of all completed parts and height the largest of their
        /// heights; parts that never finished setup add nothing. Example: parts of 800×300 and
        /// 900×320 give 1700×320.
        /// </summary>
        private void CalculateFinalPanImageDimension(out int combinedPartialImageWidth, out int maxPartialImageHeight)
        {
            Logger.Debug("CalculateFinalPanImageDimension() - START");
            combinedPartialImageWidth = 0;
            maxPartialImageHeight = 0;

            for (int i = 0; i < _numberOfExpectedPartImages; i++)
            {
                var partialImageNumber = i;
                // Iterates output positions and maps each through the image order, the same walk
                // CreateFinalImages makes, so both see the same set of parts.
                var partImageIndex = _imageOrder[partialImageNumber];
                Logger.Debug(
                    "CalculateFinalPanImageDimension() - apply image order lut - partialImage: {0} ->  partImageIndex: {1}",
                    partialImageNumber, partImageIndex);

                if (_ffpanRCUCommon[partImageIndex].IsRecoInitializationComplete)
                {
                    Logger.Debug(
                        "CalculateFinalPanImageDimension() - _ffpanRCUCommon[partImageIndex].IsRecoInitializationComplete == true, partImageIndex: {0}",
                        partImageIndex);
                    Logger.Debug("CalculateFinalPanImageDimension() - partImageIndex: {0}", partImageIndex);

                    var imageWidth = _ffpanRCUWrapper[partImageIndex].GetPanImageWidth();
                    combinedPartialImageWidth += imageWidth;

                    var imageHeight = _ffpanRCUWrapper[partImageIndex].GetPanImageHeight();
                    if (maxPartialImageHeight < imageHeight)
                    {
                        maxPartialImageHeight = imageHeight;
                    }

                    Logger.Debug(
                        "CalculateFinalPanImageDimension() - partImageIndex: {0}, imageWidth: {1}, imageHeight: {2}",
                        partImageIndex, _ffpanRCUWrapper[partImageIndex].GetPanImageWidth(),
                        _ffpanRCUWrapper[partImageIndex].GetPanImageHeight());
                }
            }

            Logger.Debug("CalculateFinalPanImageDimension() - combinedWidth = {0}, combinedHeight = {1}",
                combinedPartialImageWidth, maxPartialImageHeight);
            Logger.Debug("CalculateFinalPanImageDimension() - END");
        }

        /// <summary>
        /// Flags the image as a 16-bit gap image and sets a square pixel size equal to the sensor
        /// pixel size.
        /// </summary>
        private void SetGapImageProperties()
        {
            _finalGapImage.IsGapImage = true;
            _finalGapImage.BitDepth = 16;
            _finalPanImage.IsAutoFocus = false;
            _finalGapImage.IsConstantProjectionRatio = false;
            _finalGapImage.IsReferenceLayer = true;
            _finalGapImage.PixelSize = new PixelSize(_ffpanCommonBasics.SensorPixelSize, _ffpanCommonBasics.SensorPixelSize);
        }

        /// <summary>
        /// Also applied to the pre-calculated images, which are new objects and would otherwise
        /// lack these properties.
        /// </summary>
        private void SetPanImageProperties(IOPGImage<float> panImage)
        {
            panImage.IsGapImage = false;
            panImage.BitDepth = 16;
            panImage.IsAutoFocus = false;
            panImage.IsConstantProjectionRatio = false;
            panImage.IsReferenceLayer = true;

            SetPixelSizeAndAutoCorrFactorXY(panImage);
        }

        /// <summary>
        /// By default both correction factors are zero and the pixel size equals the sensor pixel
        /// size; only the three listed program types get a scaled pixel size and a Y correction
        /// factor.
        /// </summary>
        private void SetPixelSizeAndAutoCorrFactorXY(IOPGImage<float> panImage)
        {
            panImage.AutoCorrFactorX = 0;
            panImage.AutoCorrFactorY = 0;
            panImage.PixelSize = new PixelSize(_ffpanCommonBasics.SensorPixelSize, _ffpanCommonBasics.SensorPixelSize);

            bool oddShiftRadFrameFromLikelyCarmPan = _ffpanCommonBasics.ProgramType == P2K_EO_FCTID_TYPE.FctidPrgFfpanVcw
                                                     || _ffpanCommonBasics.ProgramType == P2K_EO_FCTID_TYPE.FctidPrgFfpanMcw
                                                     || _ffpanCommonBasics.ProgramType ==
                                                     P2K_EO_FCTID_TYPE.FctidPrgFfpanCbctMcw;
            if (!oddShiftRadFrameFromLikelyCarmPan) return;

            var newPixelSizeFactor = _ffpanCommonBasics.SensorPixelSize;

            if (_rcuParameter.ScaleFactor != 1.0)
            {
                // Rounds the scale factor to one decimal; example: 1.23 gives (int)(12.3 + 0.5) =
                // 12, so the pixel size is divided by 1.2.
                var integerScaleFactor = (int) (_rcuParameter.ScaleFactor * 10 + 0.5);
                newPixelSizeFactor /= ((float) integerScaleFactor / 10);
            }

            if (oddShiftRadFrameFromLikelyCarmPan)
            {
                // Example: a focus-detector distance of 497 gives 1.25, so AutoCorrFactorY becomes
                // 0.8.
                var tubeTissueDistance = 1.25f * _ffpanCommonBasics.FocusDetectorDistance / 497.0f;
                panImage.AutoCorrFactorX = 0;
                panImage.AutoCorrFactorY = 1.0 / tubeTissueDistance;

                panImage.PixelSize = new PixelSize(newPixelSizeFactor, newPixelSizeFactor);
            }
            else
            {
                panImage.AutoCorrFactorX = 1.0;
                panImage.AutoCorrFactorY = 1.0;
                panImage.PixelSize = new PixelSize(newPixelSizeFactor, newPixelSizeFactor);
            }
        }

        /// <summary>
        /// Drops both references before new images are allocated.
        /// </summary>
        private void CleanExistingImages()
        {
            if (_finalPanImage != null)
            {
                _finalPanImage = null;
            }

            if (_finalGapImage != null)
            {
                _finalGapImage = null;
            }
        }

        /// <summary>
        /// Fills the final images in image order: each completed part's image is read from its
        /// wrapper into a temporary image and copied in at a running x offset that grows by that
        /// part's width. preCalcLayer chooses between the pre-calculated layer image and the normal
        /// pan image. Example: order {1, 0} with part 1 of width 900 places part 1 at x = 0 and
        /// part 0 at x = 900.
        /// </summary>
        private void CreateFinalImages(bool preCalcLayer)
        {
            Logger.Debug("CreateFinalImages() - START");

            int numberOfCombinedPartImages = 0;

            Logger.Debug(
                "CreateFinalImages() - _rcuParameter.MultiPartRecoMode == MultiPartRecoMode.AllPartImages: {0}",
                _numberOfInitalizedPartImages);


            Logger.Debug("CreateFinalImages() - _numberOfExpectedPartImages:  {0}", _numberOfExpectedPartImages);
            Logger.Debug("CreateFinalImages() - _numberOfInitalizedPartImages: {0}", _numberOfInitalizedPartImages);
            // Missing parts are logged only; the final image is built from the parts that did
            // finish.
            if (_numberOfExpectedPartImages != _numberOfInitalizedPartImages)
            {
                Logger.Debug(
                    "CreateFinalImages() - _numberOfExpectedPartImages != _numberOfInitalizedPartImages -> some part images are missing");
            }


            int partImageCombinedStartPositionX = 0;
            for (int i = 0; i < _numberOfExpectedPartImages; i++)
            {
                var partialImageNumber = i;
                var partImageIndex = _imageOrder[partialImageNumber];
                Logger.Debug(
                    "CreateFinalImages() - apply image order - partialImage: {0} ->  + partImageIndex: {1}",
                    partialImageNumber, partImageIndex);

                if (_ffpanRCUCommon[partImageIndex].IsRecoInitializationComplete)
                {
                    Logger.Debug(
                        "CreateFinalImages() - _ffpanRCUCommon[partImageIndex].IsRecoInitializationComplete == true  for partImageIndex: {0}",
                        partImageIndex);

                    var imageWidth = _ffpanRCUWrapper[partImageIndex].GetPanImageWidth();
                    var imageHeight = _ffpanRCUWrapper[partImageIndex].GetPanImageHeight();

                    var partForegroundImage = new OPGImage<float>(imageWidth, imageHeight);
                    if (preCalcLayer)
                    {
                        _ffpanRCUWrapper[partImageIndex].GetPanPreCalcImage(partForegroundImage.Data, false);
                    }
                    else
                    {
                        // The normal image request also passes the ChatterMarksAnalysis parameter
                        // to the wrapper.
                        _ffpanRCUWrapper[partImageIndex].GetPanImage(partForegroundImage.Data, _rcuParameter.ChatterMarksAnalysis);
                    }

                    CombinePartialPanImages(_finalPanImage, partForegroundImage, partImageCombinedStartPositionX, "PanImages");
                    numberOfCombinedPartImages++;

                    if (IsGapImageRequired())
                    {
                        var partGapImage = new OPGImage<ushort>(imageWidth, imageHeight);
                        _ffpanRCUWrapper[partImageIndex].GetGapImage(partGapImage.Data);
                        // The gap image uses the same offset as the pan image, so both stay
                        // aligned column for column.
                        CombinePartialPanImages(_finalGapImage, partGapImage, partImageCombinedStartPositionX, "GapImages");
                    }

                    Logger.Debug("Bite block position in part image {0} is {1}/{2}", partImageIndex, _ffpanRCUWrapper[partImageIndex].GetBiteBlockXPosition(), _ffpanRCUWrapper[partImageIndex].GetBiteBlockYPosition());

                    // Grows only for completed parts, matching the width
                    // CalculateFinalPanImageDimension summed.
                    partImageCombinedStartPositionX += imageWidth;
                }
                else
                {
                    Logger.Debug(
                        "CreateFinalImages() - _ffpanRCUCommon[partImageIndex].IsRecoInitializationComplete == false  for partImageIndex:  {0}",
                        partImageIndex);
                }
            }

            Logger.Debug("CreateFinalImages() - END - numberOfCombinedPartImages: {0}", numberOfCombinedPartImages);
        }

        /// <summary>
        /// Forwards the gap image first, when one is required, and then the pan image; virtual so a
        /// derived component can change what is forwarded.
        /// </summary>
        protected virtual void PassFinalImagesToNextComponents()
        {
            if (IsGapImageRequired())
            {
                Logger.Debug("FinishProcessing() - PASS final gap image to next components");
                ForwardDataObject(_finalGapImage);
            }

            Logger.Debug("FinishProcessing() - PASS final pan image to next components - START");
            ForwardDataObject(_finalPanImage);
            Logger.Debug("FinishProcessing() - PASS final pan image to next components - END");
        }

        /// <summary>
        /// Wraps the data arrays of the current final images in new objects tagged with the beam
        /// angle; the pan image properties and marker description are set again on the new object.
        /// </summary>
        private void PassFinalPreCalcAngleImagesToNextComponents(float beamAngle)
        {
            if (IsGapImageRequired())
            {
                Logger.Debug("FinishProcessing() - PASS final OPGPreCalcAngleImage gap image to next components");
                var finalGapImage = new OPGPreCalcAngleImage<ushort>(_finalGapImage.Width, _finalGapImage.Height, _finalGapImage.Data, beamAngle);
                finalGapImage.IsGapImage = true;
                ForwardDataObject(finalGapImage);
            }

            Logger.Debug(
                "FinishProcessing() - PASS final OPGPreCalcAngleImage pan image to next components - START");
            var finalPanImage = new OPGPreCalcAngleImage<float>(_finalPanImage.Width, _finalPanImage.Height, _finalPanImage.Data, beamAngle);
            SetPanImageProperties(finalPanImage);
            _ffpanCommonBasics.SetLRMarkerDescription(Logger, finalPanImage);
            ForwardDataObject(finalPanImage);
            Logger.Debug("FinishProcessing() - PASS final OPGPreCalcAngleImage pan image to next components - END");
        }

        /// <summary>
        /// Same as the angle variant, but the new objects are tagged with the beam shift.
        /// </summary>
        private void PassFinalPreCalcLayerImagesToNextComponents(float beamShift)
        {
            if (IsGapImageRequired())
            {
                Logger.Debug("FinishProcessing() - PASS final OPGPreCalcLayerImage gap image to next components");
                var finalGapImage = new OPGPreCalcLayerImage<ushort>(_finalGapImage.Width, _finalGapImage.Height, _finalGapImage.Data, beamShift);
                finalGapImage.IsGapImage = true;
                ForwardDataObject(finalGapImage);
            }

            Logger.Debug(
                "FinishProcessing() - PASS final OPGPreCalcLayerImage pan image to next components - START");
            var finalPanImage = new OPGPreCalcLayerImage<float>(_finalPanImage.Width, _finalPanImage.Height, _finalPanImage.Data, beamShift);
            SetPanImageProperties(finalPanImage);
            _ffpanCommonBasics.SetLRMarkerDescription(Logger, finalPanImage);
            ForwardDataObject(finalPanImage);
            Logger.Debug("FinishProcessing() - PASS OPGPreCalcLayerImage final pan image to next components - END");
        }

        /// <summary>
        /// Allocates the per-part arrays and one wrapper and one common object per part, sized from
        /// the frame's TotalPartImages; later calls return true at once. A total of zero or less
        /// fails.
        /// </summary>
        private bool InitializeInternalObjects<T>(IPanProjectionImage<T> frame)
        {
            Logger.Debug("InitializeInternalObjects() - START");

            if (_numberOfExpectedPartImages > 0)
            {
                Logger.Info("InitializeInternalObjects() already done");
                return true;
            }

            var newNumberOfExpectedPartImages = frame.TotalPartImages;
            if (newNumberOfExpectedPartImages <= 0)
            {
                Logger.Error("InitializeInternalObjects set _numberOfPartImages to {0}",
                    newNumberOfExpectedPartImages);
                return false;
            }

            try
            {
                _ffpanCommonBasics = new FFPanRCUCommon();
                _ffpanRCUWrapper = new FFPanRCUWrapper.FFPanRCUWrapper[newNumberOfExpectedPartImages];
                _ffpanRCUCommon = new FFPanRCUCommon[newNumberOfExpectedPartImages];
                // Filled with zeros here; InitializeImageOrder replaces it during each part's
                // setup.
                _imageOrder = new int[newNumberOfExpectedPartImages];

                for (int i = 0; i < newNumberOfExpectedPartImages; i++)
                {
                    _ffpanRCUWrapper[i] = new FFPanRCUWrapper.FFPanRCUWrapper();
                    _ffpanRCUCommon[i] = new FFPanRCUCommon();
                }
            }
            catch (Exception e)
            {
                // Any exception from allocation or construction is reported, and the arrays
                // already assigned stay as they are.
                OnError(new DataProcessingException(@"Cannot allocate memory for _ffpanRCUWrapper/_ffpanRCUCommon objects", e),
                    LogLevel.ERROR,
                    GetTranslator().GENERAL_INTERNALERROR);

                return false;
            }

            Logger.Debug("InitializeInternalObjects set _numberOfPartImages to {0}", newNumberOfExpectedPartImages);
            // Published last, so the early-return test above sees a nonzero value only after the
            // arrays are filled.
            Interlocked.Exchange(ref _numberOfExpectedPartImages, newNumberOfExpectedPartImages);

            Logger.Debug("InitializeInternalObjects() - END");
            return true;
        }

        /// <summary>
        /// Chooses the left-to-right part order for the program type, with the jaw region deciding
        /// for the BW1P program. The result is always stored and true is always returned.
        /// </summary>
        private bool InitializeImageOrder<T>(IPanProjectionImage<T> frame, P2K_EO_FCTID_TYPE programType, P2K_EO_FCTID_TYPE jawRegion)
        {
            Logger.Debug("InitializeImageOrder() - frame.TotalPartImages: {0}",
                frame.TotalPartImages);

            int[] initialImageOrder;
            switch (programType)
            {
                case P2K_EO_FCTID_TYPE.FctidPrgFfpanCephTmjCw:
                case P2K_EO_FCTID_TYPE.FctidPrgFfpanCephTmjCcw:
                case P2K_EO_FCTID_TYPE.FctidPrgFfpanPanoTmjCw:
                case P2K_EO_FCTID_TYPE.FctidPrgFfpanPanoTmjCcw:
                    // Four-part programs: position 0 shows part 1, then parts 3, 2 and 0.
                    initialImageOrder = new[] { 1, 3, 2, 0 };
                    break;

                case P2K_EO_FCTID_TYPE.FctidPrgFfpanCephTmjCwCcw:
                case P2K_EO_FCTID_TYPE.FctidPrgFfpanCephTmjCcwCw:
                case P2K_EO_FCTID_TYPE.FctidPrgFfpanPanoTmjCwCcw:
                case P2K_EO_FCTID_TYPE.FctidPrgFfpanPanoTmjCcwCw:
                    initialImageOrder = new[] { 0, 2, 3, 1 };
                    break;

                case P2K_EO_FCTID_TYPE.FctidPrgFfpanMcw:
                    initialImageOrder = new[] { 1, 0 };
                    break;

                case P2K_EO_FCTID_TYPE.FctidPrgFfpanVcw:
                    initialImageOrder = new[] { 0, 1 };
                    break;

                case P2K_EO_FCTID_TYPE.FctidPrgFfpanCbctMcw:
                    initialImageOrder = new[] { 1, 0 };
                    break;

                case P2K_EO_FCTID_TYPE.FctidPrgCephFfpan:
                case P2K_EO_FCTID_TYPE.FctidPrgCeph2to1:
                case P2K_EO_FCTID_TYPE.FctidPrgCeph2to1Mo:
                case P2K_EO_FCTID_TYPE.FctidPrgPanoFfpan:
                case P2K_EO_FCTID_TYPE.FctidPrgSubMent:
                case P2K_EO_FCTID_TYPE.FctidPrgSubFondo:
                case P2K_EO_FCTID_TYPE.FctidPrgStdPano:
                case P2K_EO_FCTID_TYPE.FctidPrgCephFfpan9x6:
                case P2K_EO_FCTID_TYPE.FctidPrgStdaccu:
                case P2K_EO_FCTID_TYPE.FctidPrgDualChildPano:
                    initialImageOrder = new[] { 0 };
                    break;

                case P2K_EO_FCTID_TYPE.FctidPrgBw1p:
                    if (jawRegion == P2K_EO_FCTID_TYPE.FctidJawSelectRegionFullWidthLower)
                    {
                        // The lower full-width jaw region uses two parts in swapped order; any
                        // other region uses a single part.
                        initialImageOrder = new[] { 1, 0 }; //reverse order with lower full jaw
                    }
                    else
                    {
                        initialImageOrder = new[] { 0 };
                    }

                    break;
                default:
                    initialImageOrder = new[] { 0 };
                    break;
            }

            // The fixed order is used only when its length matches both the frame's total and the
            // expected part count; otherwise descending indices are used, for example {2, 1, 0}
            // for three parts.
            if (frame.TotalPartImages != initialImageOrder.Length ||
                _numberOfExpectedPartImages != frame.TotalPartImages)
            {
                Logger.Warn(
                    "General definition of imageOrder failed for number of part images: {0} and program type: {1} and jaw region: {2} - > arranging of partial images from left to right instead ",
                    frame.TotalPartImages, programType, jawRegion);

                initialImageOrder = new int[frame.TotalPartImages];
                for (int i = 0; i < frame.TotalPartImages; i++)
                {
                    initialImageOrder[i] = frame.TotalPartImages - i - 1;
                }
            }

            _imageOrder = initialImageOrder;
            return true;
        }

        /// <summary>
        /// Element 0 of the array is the part's frame counter; holding it in an array lets
        /// Interlocked take it by reference.
        /// </summary>
        private void InitFFPanRCUCommonMembers(int partialImageNumber)
        {
            Logger.Debug("InitFFPanRCUCommonMembers() - START");

            _ffpanRCUCommon[partialImageNumber].ImageIndexPartImage[0] = 0;

            Logger.Debug("InitFFPanRCUCommonMembers() - END");
        }

        /// <summary>
        /// Sets up one part's wrapper. It loads the track data for the frame's exposure, queries
        /// matrices, sensor points, frame counts and frame rate, derives program, jaw and sensor
        /// geometry, fixes the image order and finally calls the wrapper's InitScanMode. Any
        /// failing step returns false; exceptions reach the catch in InitActionAsync.
        /// </summary>
        private async Task<bool> InitScanModeAsync<T>(IPanProjectionImage<T> frame)
        
        {
            var partialImageNumber = frame.PartialImageNumber;

            Logger.Debug("InitScanMode for part image + {0} - START", partialImageNumber);

            _ffpanCommonBasics.TrackData =
                await this.GetTrackDataAsync(GetCancellationToken(), frame.PartialExposureNumber);

            var tmpErrorString = string.Empty;
            // Fills the track-based settings; a failure text comes back through the ref string.
            if (!_ffpanCommonBasics.SetTrackDataSettings(Logger, ref tmpErrorString))
            {
                Logger.Error("SetTrackDataSettings failed: {0}", tmpErrorString);
                return false;
            }

            if (!await QueryProjectionMatricesListsAsync(partialImageNumber))
                return false;

            if (!await QuerySensorPointListAsync(partialImageNumber))
                return false;

            if (!await QueryNumberOfExpecteFramesPerPartImageAsync())
                return false;

            // An array shorter than the part number throws here, and InitActionAsync's catch
            // reports it.
            var numberOfExpectedFrames = _numberOfExpectedFramesPerPartImage[partialImageNumber];

            if(!await QuerySensorFrameRateAsync())
                return false;

            _ffpanCommonBasics.SetJawRegion(Logger);
            // The program type must be set before the BW1P test below and before
            // InitializeImageOrder.
            _ffpanCommonBasics.SetProgramType(Logger);
            _ffpanCommonBasics.SetJawType(Logger);
            _ffpanCommonBasics.SetTmjAngle(Logger);

            if (_ffpanCommonBasics.ProgramType == P2K_EO_FCTID_TYPE.FctidPrgBw1p)
            {
                Logger.Debug("Special case P2K_EO_FCTID_PRG_BW1P");
                // For BW1P the image dimensions come from the frame itself, using the smaller of
                // the two pixel size sides.
                _ffpanCommonBasics.SetImageDimensionParametersBasedOnFrameData(frame.Width, frame.Height, Math.Min(frame.PixelSize.Width, frame.PixelSize.Height), Logger);
            }

            // Sensor size in pixels is computed before the areas that are expressed in pixels.
            _ffpanCommonBasics.CalculateSensorSizePX();

            _ffpanCommonBasics.CalculateDiaphragmSensorAreaPX(Logger);

            if (_rcuParameter.UseFullSensorArea)
            {
                Logger.Debug(
                    "_rcuParameter.UseFullSensorAre is true, so whole active raw image area will be used for reconstruction");
            }
            else
            {
                // The radiated area is derived from the frame's ROI and the four safety borders in
                // millimetres; problems come back in tmpErrorString.
                _ffpanCommonBasics.CalculateRadiatedSensorAreaPX(Logger, ref tmpErrorString, frame.Roi,
                    _rcuParameter.CollimatorSafetyMargins.SafetyBorderLeftInMM,
                    _rcuParameter.CollimatorSafetyMargins.SafetyBorderRightInMM,
                    _rcuParameter.CollimatorSafetyMargins.SafetyBorderTopInMM,
                    _rcuParameter.CollimatorSafetyMargins.SafetyBorderBottomInMM);

                // A non-empty error text is reported as an uncalibrated-collimator warning, and
                // setup continues.
                if (tmpErrorString != string.Empty)
                {
                    OnError(new DataProcessingException(tmpErrorString), LogLevel.WARN,
                        GetTranslator().COLLIMATOR_UNCALIBRATED);
                }
            }

            if (!InitializeImageOrder(frame, _ffpanCommonBasics.ProgramType, _ffpanCommonBasics.JawRegion))
                return false;

            var common = _ffpanRCUCommon[partialImageNumber];
            // Each common object holds the matrix lists of all parts, so the list is picked again
            // by part number.
            var matrices = common?.ProjectionMatrices[partialImageNumber];
            if (matrices == null)
            {
                var errMsg = Logger.Format("InitScanMode: Missing ProjectionMatrix list: (partialImageNumber={0}) common: {1} pml: {2} unexpected null", partialImageNumber, common != null, matrices != null);
                OnError(new DataProcessingException(errMsg), LogLevel.ERROR, GetTranslator().GENERAL_INTERNALERROR);
                return false;
            }

            if (_ffpanCommonBasics.ProgramType == P2K_EO_FCTID_TYPE.FctidPrgBw1p)
            {
                // -1 means no frame count was set, so the metadata count is used; because
                // _rcuParameter keeps the value, later parts see it already set.
                if (_rcuParameter.Beam.BwPlusInitialImageSettings.NumberOfExpectedFrames == -1)
                {
                    _rcuParameter.Beam.BwPlusInitialImageSettings.NumberOfExpectedFrames = numberOfExpectedFrames;
                }
            }

            List<float[]> initialListElements = _ffpanRCUCommon[partialImageNumber].SensorPoints[partialImageNumber];

            Logger.Debug("Init reconstruction for part Image: {0}", partialImageNumber);
            Logger.Debug($@"InitScanMode: RadiatedArea {partialImageNumber}: {_ffpanCommonBasics.RadiatedSensorAreaPX}");

            // The DC offset is truncated to an integer before it goes to the wrapper.
            var dcOffset = (int) _ffpanCommonBasics.GetDcOffset(frame,  Logger);

            // The radiated area is passed as start and end coordinates of its ROI on both axes.
            if (!_ffpanRCUWrapper[partialImageNumber]
                .InitScanMode(dcOffset, _ffpanCommonBasics.SensorWidthPx,
                    _ffpanCommonBasics.SensorHeightPx, numberOfExpectedFrames,
                    _ffpanCommonBasics.RadiatedSensorAreaPX.Roi.X,
                    _ffpanCommonBasics.RadiatedSensorAreaPX.Roi.EndX(),
                    _ffpanCommonBasics.RadiatedSensorAreaPX.Roi.Y,
                    _ffpanCommonBasics.RadiatedSensorAreaPX.Roi.EndY(),
                    _ffpanCommonBasics.DiaphragmSigma,
                    _ffpanCommonBasics.FocusDetectorDistance,
                    _ffpanCommonBasics.SensorPixelSize,
                    _ffpanCommonBasics.SensorBottomZPosition,
                    _ffpanCommonBasics.TubeBottomZPosition,
                    _ffpanCommonBasics.ProgramType,
                    _ffpanCommonBasics.TmjAngle,
                    _ffpanCommonBasics.JawRegion,
                    _ffpanCommonBasics.JawType,
                    partialImageNumber,
                    _rcuParameter,
                    matrices,
                    initialListElements,
                    _sensorFrameRate))
            {
                OnError(new DataProcessingException(
                        Logger.Format(
                            "ProcessImage: Wrapper Init() failed at partialImage: {0}", partialImageNumber)),
                    LogLevel.ERROR, GetTranslator().GENERAL_INTERNALERROR);

                return false;
            }

            Logger.Debug("InitScanMode mode for part image + {0} - END", partialImageNumber);

            return true;
        }

        /// <summary>
        /// Reads the expected frame count per part from metadata. Only AggregateException is caught
        /// here: cancellation alone is logged, anything else is reported, and false is returned in
        /// both cases.
        /// </summary>
        private async Task<bool> QueryNumberOfExpecteFramesPerPartImageAsync()
        {
            Logger.Debug("Query number of expecteded frames per part image - START");
            try
            {
                _numberOfExpectedFramesPerPartImage =
                    await GetMetaDataAsync<int[]>("NumberOfExpectedFramesPerPartImage", GetCancellationToken());
            }
            catch (AggregateException e)
            {
                e = MiscStaticTools.GetExceptionsWithoutCancellation(e);
                if (e == null)
                {
                    Logger.Error(
                        "Query number of expecteded frames per part image has been canceled by token ");
                }
                else
                {
                    OnError
                    (
                        e,
                        LogLevel.ERROR,
                        GetTranslator().GENERAL_INTERNALERROR
                    );
                }

                return false;
            }

            Logger.Debug("Query number of expecteded frames per part image - END");
            return true;
        }

        /// <summary>
        /// Reads the sensor frame rate from metadata with the same error handling as the frame
        /// count query.
        /// </summary>
        private async Task<bool> QuerySensorFrameRateAsync()
        {
            Logger.Debug("Query sensor frame rate per part image - START");
            try
            {
                var fps = await GetMetaDataAsync<float>("FramesPerSecond", GetCancellationToken());
                // Truncated, not rounded; 29.97 becomes 29.
                _sensorFrameRate = (int) fps;
            }
            catch (AggregateException e)
            {
                e = MiscStaticTools.GetExceptionsWithoutCancellation(e);
                if (e == null)
                {
                    Logger.Error(
                        "Query sensor frame rate per part image has been canceled by token ");
                }
                else
                {
                    OnError
                    (
                        e,
                        LogLevel.ERROR,
                        GetTranslator().GENERAL_INTERNALERROR
                    );
                }

                return false;
            }

            Logger.Debug("Query sensor frame rate per part image - END");
            return true;
        }

        /// <summary>
        /// Stores the sensor point lists for all parts on this part's common object; a null or
        /// empty array fails the setup.
        /// </summary>
        private async Task<bool> QuerySensorPointListAsync(int partialImageNumber)
        {
            Logger.Debug("Query sensor points - START");
            try
            {
                var common = _ffpanRCUCommon[partialImageNumber];
                common.SensorPoints =
                    await GetMetaDataAsync<List<float[]>[]>("SensorPoints", GetCancellationToken());

            }
            catch (AggregateException e)
            {
                e = MiscStaticTools.GetExceptionsWithoutCancellation(e);
                if (e == null)
                {
                    Logger.Error("Querying for SensorPoints has been canceled by token ");
                }
                else
                {
                    OnError
                    (
                        e,
                        LogLevel.ERROR,
                        GetTranslator().GENERAL_INTERNALERROR
                    );
                }

                return false;
            }

            if (_ffpanRCUCommon[partialImageNumber].SensorPoints == null)
            {
                Logger.Error("Sensor points list does not exist");
                return false;
            }

            if (_ffpanRCUCommon[partialImageNumber].SensorPoints.Length == 0)
            {
                Logger.Error("Sensor points list does not exist for partial image: {0}", partialImageNumber);
                return false;
            }

            Logger.Debug("Query sensor points - END");

            return true;
        }

        /// <summary>
        /// Stores the projection matrix lists for all parts on this part's common object; a null or
        /// empty array fails the setup.
        /// </summary>
        private async Task<bool> QueryProjectionMatricesListsAsync(int partialImageNumber)
        {
            Logger.Debug("Query projection matrices - START");
            try
            {
                FFPanRCUCommon common = _ffpanRCUCommon[partialImageNumber];
                common.ProjectionMatrices =
                    await GetMetaDataAsync<List<ProjectionMatrix>[]>("ProjectionMatrices", GetCancellationToken());
            }
            catch (AggregateException e)
            {
                e = MiscStaticTools.GetExceptionsWithoutCancellation(e);
                if (e == null)
                {
                    Logger.Error("Querying for ProjectionMatrices has been canceled by token ");
                }
                else
                {
                    OnError
                    (
                        e,
                        LogLevel.ERROR,
                        GetTranslator().PROJMAT_DECODEERROR
                    );
                }

                return false;
            }

            if (_ffpanRCUCommon[partialImageNumber].ProjectionMatrices == null)
            {
                OnError
                (
                    new ArgumentException("Projection matrices list does not exist"),
                    LogLevel.ERROR,
                    GetTranslator().GENERAL_INTERNALERROR
                );
                return false;
            }

            var len = _ffpanRCUCommon[partialImageNumber].ProjectionMatrices.Length;
            if (len == 0)
            {
                Logger.Error("Projection matrices list does not exist for partial image: {0}", partialImageNumber);
                return false;
            }

            // A part number beyond the array only produces a warning here; the list is indexed
            // again in InitScanModeAsync.
            if (partialImageNumber < len)
            {
                List<ProjectionMatrix> pm = _ffpanRCUCommon[partialImageNumber].ProjectionMatrices[partialImageNumber];
                Logger.Debug("Query projection matrices - END partialImageNumber={0}/{1} |projectionMatrixCount|={2}",
                    partialImageNumber, len, pm.Count);
            }
            else
            {
                Logger.Warn("Query projection matrices - END partialImageNumber={0}/{1}", partialImageNumber, len);
            }

            return true;
        }

        /// <summary>
        /// Hands one frame to its part's wrapper with a per-part running index starting at 1. Grid
        /// frames are skipped and return their index without being counted or processed.
        /// </summary>
        private int ProcessCurrentImage<T>(IPanProjectionImage<T> frame)
        {
            if (frame.FrameTypeSi == FRAME_TYPE.Grid)
            {
                return frame.Index;
            }

            // Increment and read are separate steps; the index passed below is the counter value
            // after this frame's increment.
            Interlocked.Increment(ref _ffpanRCUCommon[frame.PartialImageNumber].ImageIndexPartImage[0]);

            if (_finishedImageCount != 0)
            {
                // Frame rate estimated from the gap to the previous frame's timestamp; example:
                // timestamps 0.10 and 0.12 give 50.
                var fps = 1.0 / (frame.TimeStamp - _lastTimeStamp);
                Logger.Debug(
                    string.Format("Estimated fps for frame {0} is {1} fps", frame.Index, fps));
            }
            _lastTimeStamp = frame.TimeStamp;

            // Counts the frame a second time, in addition to the count in ProcessDataObjectAction.
            Interlocked.Increment(ref _finishedImageCount);

            var packageImageIndex = _ffpanRCUCommon[frame.PartialImageNumber].ImageIndexPartImage[0];

            switch (frame)
            {
                case IPanProjectionImage<float> floatFrame:
                    _ffpanRCUWrapper[frame.PartialImageNumber]
                        .ProcessImage(floatFrame, packageImageIndex);
                    break;
                case IPanProjectionImage<ushort> ushortFrame:
                    _ffpanRCUWrapper[frame.PartialImageNumber]
                        .ProcessImage(ushortFrame, packageImageIndex);
                    break;
                default:
                    // Only ushort and float frames reach the wrappers; any other type is reported
                    // as unprocessed and returns -1.
                    OnError(new DataProcessingException(Logger.Format(
                            "Input image has an invalid datatype {0}. Expected IPanProjectionImage <ushort/float>", frame.GetType())), LogLevel.WARN,
                        GetTranslator().FFPAN_UNPROCESSED_RAW_IMAGES);
                    return -1;
            }

            return frame.Index;
        }

        /// <summary>
        /// A missing recording end is reported as a warning only, so final image creation still
        /// continues.
        /// </summary>
        private void QueryRecordingDataEnd()
        {
            try
            {
                _ffpanCommonBasics.RecordingEnd = this.GetRecordingEnd();
            }
            catch
            (Exception e)
            {
                //allows older acqs to still work
                OnError(e, LogLevel.WARN, GetTranslator().RECORDINGEND_MISSING);
            }
        }

        /// <summary>
        /// Copies the partial image row by row into the final image starting at column xPos.
        /// Example: final width 1700, xPos 900 and part width 800 copy row 2 to positions 4300 to
        /// 5099. The part must fit inside the final image, which CalculateFinalPanImageDimension
        /// ensures for completed parts.
        /// </summary>
        private void CombinePartialPanImages<T>(IOPGImage<T> finalPanImage, IOPGImage<T> partialPanImage, int xPos,
            string imageType)
        {
            Logger.Debug(
                $"Combine partial {imageType}: xPos={xPos}; finalPanImage w={finalPanImage.Width} h={finalPanImage.Height}; partialPanImage w={partialPanImage.Width} h={partialPanImage.Height}");
           
            for (int y = 0; y < partialPanImage.Height; y++)
            {
                Array.Copy(partialPanImage.Data, y * partialPanImage.Width, finalPanImage.Data,
                    y * finalPanImage.Width + xPos, partialPanImage.Width);
            }
        }


        /// <summary>
        /// A gap image is built when the recording data asks for one or when the ForceMaskImage
        /// parameter forces it.
        /// </summary>
        private bool IsGapImageRequired()
        {
            return _ffpanCommonBasics.CreateGapImage || _rcuParameter.ForceMaskImage;
        }
    }
}
