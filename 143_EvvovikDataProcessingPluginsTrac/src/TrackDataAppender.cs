/*
 * Stamps each incoming projection frame of a recording with data from the recording's track data:
 * a time stamp on the track time axis, kV and mA, partial-image numbers, a frame type of x-ray,
 * dark or unknown, and a running index. Initialize resets per-recording state. InitActionAsync
 * decides between cone-beam and panoramic handling and, for cone beam, sets up a projection-matrix
 * storage; ProcessDataObjectAction then sends every frame, or every slice of an image stack,
 * through ProcessImage. The first frames are timed to estimate the frame rate, which is published
 * as meta data and later used by WriteTrackDataToMetaData to predict how many x-ray frames each
 * partial image should hold. Track data is fetched through GetTrackDataAsync, whose result callers
 * block on, and is cached between frames; FinishAction finally judges the x-ray count against the
 * prediction or against fixed counts.
 */
namespace Evvovik.DataProcessing.Plugins.TrackDataAppender
{
    using Evvovik.Acquisition.Common.Defines;
    using Evvovik.DataProcessing.Base.ComponentTypes;
    using Evvovik.DataProcessing.Base.DataTypes;
    using Evvovik.DataProcessing.Base.Definitions;
    using Evvovik.DataProcessing.Base.Exceptions;
    using Evvovik.DataProcessing.Base.Interfaces;
    using Evvovik.DataProcessing.Tools.CommonUtils;
    using Evvovik.DataProcessing.Tools.DPMetaDataStorage;
    using Evvovik.DataProcessing.Tools.ProjectionMatrixStorage;
    using Evvovik.DataProcessing.Tools.RCUCommon;
    using Evvovik.DataProcessing.Tools.TrackDataStorage;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Xml.Linq;

    /// <summary>
    /// Registered with OverwritesInput and AcceptImageStack set, matching how
    /// ProcessDataObjectAction writes into the frames it receives and also takes whole image
    /// stacks.
    /// </summary>
    [DPComponent(ComponentType = typeof(TrackDataAppender), ReqVersion = 1, OverwritesInput = true, AcceptImageStack = true)]
    public class TrackDataAppender : BasicDPComponentTQ, ICorrector
    {
        /// <summary>
        /// Counts every frame passed through ProcessImage since Initialize. It is still 0 while the
        /// first frame is handled, which AppendIProjectionInfoData uses to open the FPS
        /// measurement, and it becomes the Index of non-x-ray frames.
        /// </summary>
        private int _projectionCounter;

        /// <summary>
        /// Track part count at which track data was last written to meta data. The value -1 means
        /// nothing has been written yet, so the first panoramic frame after FPS estimation ends
        /// triggers a write.
        /// </summary>
        private int _trackPartCountWritten = -1;

        /// <summary>
        /// True from Initialize until AppendIProjectionInfoData has published FramesPerSecond;
        /// while it is true, panoramic frames do not write track data to meta data.
        /// </summary>
        private bool _estimateFPS;

        /// <summary>
        /// Number of expected x-ray frames for each partIndex
        /// </summary>
        private int[] _expectedNumberOfXRayFramesPerPartImage;

        /// <summary>
        /// Converted time stamp of the previous frame during FPS estimation; it marks the end of
        /// the measured interval.
        /// </summary>
        private double _lastFrameTimeStamp;

        /// <summary>
        /// Converted time stamp of frame 0, the start of the FPS measurement interval.
        /// </summary>
        private double _firstFrameTimeStamp;

        /// <summary>
        /// TimeStamp of the first frame after the invalid phase
        /// </summary>
        private double _firstTimeStamp;

        /// <summary>
        /// Counts Initialize calls. Parameters are deserialized and the geo file is checked only on
        /// the first call; later calls keep the same _params.
        /// </summary>
        private int _initCounter;

        /// <summary>
        /// Set by InitActionAsync from the resolution mode; it makes ProcessImage choose
        /// AppendConeBeamData over the panoramic path and gates creation of the matrix storage.
        /// </summary>
        private bool _isConeBeam;

        /// <summary>
        /// Configuration from XML; TimeOffset and ToSecConversionFactor put frame time stamps onto
        /// the track time axis.
        /// </summary>
        private TrackDataAppenderParameter _params;

        /// <summary>
        /// Created only for cone-beam recordings; while it is null, AppendConeBeamData does
        /// nothing.
        /// </summary>
        private ProjectionMatrixStorage _projectionMatrixStorage;

        /// <summary>
        /// Recording description read in InitActionAsync; its resolution mode, program numbers,
        /// recording kind and binning drive the cone-beam mode choice, the matrix variant and the
        /// x-ray count check.
        /// </summary>
        private RecordingBeginV2 _recordingBeginV2;

        /// <summary>
        /// Last track data returned by a successful query. GetTrackDataAsync reuses it while it
        /// covers the requested part exposure, and Initialize clears it.
        /// </summary>
        private CTrackData _trackData;

        /// <summary>
        /// Number of frames classified as x-ray. It is also the Index given to the next x-ray
        /// frame, so x-ray indices run 0, 1, 2 without gaps.
        /// </summary>
        private int _xrayCount;

        /// <summary>
        /// Resets per-recording state before frames arrive. Only the first call per component loads
        /// parameters and checks that the configured geo file exists in meta data.
        /// </summary>
        public override void Initialize(string name, XElement xmlConfig, DPMetaDataStorage globalMetaData)
        {
            base.Initialize(name, xmlConfig, globalMetaData);
            // Dropping the cache makes the first frame of the new recording query track data
            // afresh.
            _trackData = null;
            var recordingBeginV2 = this.GetRecordingBeginV2();

            if (Interlocked.Increment(ref _initCounter) == 1)
            {
                _params = DeserializeParams<TrackDataAppenderParameter>(xmlConfig, true);
                var genFileName = _params.GetGeoFileString(recordingBeginV2);
                if (!string.IsNullOrEmpty(genFileName))
                {
                    var genFile = GetMetaData<DeviceCalibrationFile>(genFileName);
                    if (genFile == null)
                    {
                        var errMsg = Logger.Format("Missing geofile: {0}", genFileName);
                        OnError(new DataProcessingException(errMsg), LogLevel.ERROR, GetTranslator().GENERAL_MISSINGPREREQ);
                        // Returning here skips the counter resets below and OnInitialized.
                        return;
                    }
                }
            }

            Logger.Info("Init TrackDataAppender {0}", _initCounter);
            _xrayCount = 0;
            _projectionCounter = 0;
            _trackPartCountWritten = -1;
            // double.MinValue is the sentinel tested by the CompareExchange in
            // AppendIPanProjectionImageData, so the first panoramic frame of the recording sets
            // this value.
            _firstTimeStamp = double.MinValue;
            _estimateFPS = true;

            // Cleared so WriteTrackDataToMetaData allocates the expected counts fresh for the new
            // recording's partial image count.
            _expectedNumberOfXRayFramesPerPartImage = null;
            OnInitialized();
        }

        /// <summary>
        /// Decides whether an object is worked on. Projection images of ushort are processed, image
        /// stacks are processed when their first slice is such an image, and anything else is
        /// forwarded untouched.
        /// </summary>
        protected override FilterDataObjectResultType FilterDataObject(object dataObject)
        {
            if (!(dataObject is IProjectionImage<ushort> _))
            {
                // The reassignment only serves the check below; the caller still holds the
                // original stack.
                dataObject = MiscStaticTools.ExtractFirstSliceFromStack((dynamic)dataObject);
            }

            if (dataObject is IProjectionImage<ushort>)
            {
                return FilterDataObjectResultType.PROCESSOBJECT;
            }

            return FilterDataObjectResultType.FORWARD;
        }

        /// <summary>
        /// Runs when the recording ends: publishes the x-ray count and whether it is plausible for
        /// the recording.
        /// </summary>
        protected override void FinishAction()
        {
            Logger.Debug("FinishAction called");
            SetMetaData("xrayimagecount", _xrayCount);
            // Zero x-ray frames is reported as an error and marks the count invalid without
            // consulting CheckXRayCount.
            if (_xrayCount == 0)
            {
                SetMetaData("xraycountvalid", false);
                OnError(new DataProcessingNoXRayException("No Xray Images found but expected at least 1"), LogLevel.ERROR, GetTranslator().GENERAL_NO_XRAY_FRAMES);
            }
            else
            {
                SetMetaData("xraycountvalid", CheckXRayCount(_xrayCount));
            }
        }

        /// <summary>
        /// Stacks go to ProcessImageStack, with the slice type resolved at run time by the dynamic
        /// call. Single frames are forwarded only when they received a usable frame type; otherwise
        /// they are released here and nothing downstream receives them.
        /// </summary>
        protected override void ProcessDataObjectAction(object dataObject)
        {
            if (MiscStaticTools.IsImageStack(dataObject))
            {
                ProcessImageStack((dynamic)dataObject);
            }
            else
            {
                var image = dataObject as IImageInfo;
                this.ProcessImage(image);
                if (!this.IsFrameTypeUnknown(image))
                {
                    this.ForwardDataObject(image);
                }
                else
                {
                    image?.Release(nameof(this.ProcessDataObjectAction));
                }
            }
        }

        /// <summary>
        /// Each slice is stamped like a single frame, and slices without a usable frame type are
        /// reported, but the stack is forwarded whole, including those slices.
        /// </summary>
        private void ProcessImageStack<TSliceType>(IImageStack<ushort, TSliceType> imagestack)
        {
            foreach (TSliceType slice in imagestack.GetSlices())
            {
                var image = slice as IImageInfo;
                ProcessImage(image);
                IsFrameTypeUnknown(image);
            }

            ForwardDataObject(imagestack);
        }

        /// <summary>
        /// Raises a warning naming the frame's index, part exposure and partial image when its
        /// frame type is FT_UNKNOWN. That type is set, for example, when track data is missing,
        /// when the tick lies past the track end, or when no calibrated cone-beam matrix is found.
        /// </summary>
        private bool IsFrameTypeUnknown(IImageInfo image)
        {
            var projection = image as IProjectionInfo;

            if (projection.FrameTypeSi == FRAME_TYPE.FT_UNKNOWN)
            {
                var parErrorString = this.Logger.Format("Frame {0} from part exposure {1} / partial image {2} cannot be used for reconstruction due to missing trackdata",
                    projection.Index, projection.PartialExposureNumber, projection.PartialImageNumber);
                this.OnError(new DataProcessingException(parErrorString), LogLevel.WARN,
                    GetTranslator().TRACKDATA_UNUSABLE_FRAME);
                return true;
            }

            return false;
        }

        /// <summary>
        /// AppendIProjectionInfoData runs first because it sets TimeStamp, frame type and Index,
        /// which the cone-beam and panoramic steps then read.
        /// </summary>
        private void ProcessImage(IImageInfo image)
        {
            this.AppendIProjectionInfoData(image as IProjectionInfo);
            if (_isConeBeam)
            {
                this.AppendConeBeamData(image as IProjectionInfo);
            }
            else
            {
                try
                {
                    // On the non-cone-beam path only panoramic projection images get matrices;
                    // other frames keep only the data set by AppendIProjectionInfoData.
                    if (image is IPanProjectionImage<ushort> panFrame)
                    {
                        if (_projectionCounter == 0)
                        {
                            Logger.Debug("genType: {0}", "IPanProjectionImage");
                        }

                        image = this.AppendIPanProjectionImageData(panFrame);
                    }
                }
                catch (Exception exception)
                {
                    this.OnError(exception, LogLevel.ERROR, GetTranslator().GENERAL_INTERNALERROR);
                }
            }

            // Incremented last, so while a frame is processed the counter equals the number of
            // frames before it.
            Interlocked.Increment(ref _projectionCounter);
        }

        /// <summary>
        ///  Set matrix in cone-beam frames. Since we don't use track data here we always use the
        ///  projectionmatrixstorage.This is used later in CBCT reconstruction when API V1 is used.
        ///  For APIV2 it doesn't matter because in V2 we don't forward this dataobject, means
        ///  reconstructor won't come in touch with the matrices anyway.
        /// </summary>
        /// <param name="projection">incoming frame with type unknown</param>
        private void AppendConeBeamData(IProjectionInfo projection)
        {
            // Only x-ray frames get matrices, and only when InitActionAsync has built a storage.
            if (projection.FrameTypeSi == FRAME_TYPE.FT_XRAY && _projectionMatrixStorage != null)
            {
                // .Result blocks this thread until the query finishes; a cached track data returns
                // at once.
                var trackData = this.GetTrackDataAsync(projection.PartialExposureNumber, nameof(this
                    .AppendConeBeamData)).Result;

                if (trackData == null)
                {
                    var logMessage = this.Logger.Format(
                        "TrackDataQuery results in null for generation {0} in AppendConeBeamData",
                        projection.PartialExposureNumber);
                    this.OnError(new DataProcessingException(logMessage),
                        LogLevel.ERROR, GetTranslator().TRACKDATA_NOTRACKDATA);
                    return;
                }

                // The LT and RT split modes take calibrated matrices by frame index. LOW and every
                // other mode are treated as CorC and look matrices up by time stamp.
                bool isCorCMode;
                switch (_recordingBeginV2.Image.ResolutionMode)
                {
                    case P2K_EO_FCTID_TYPE.P2K_EO_RM_Q_SPLIT_LT:
                    case P2K_EO_FCTID_TYPE.P2K_EO_RM_Q_SPLIT_RT:
                        isCorCMode = false;
                        break;

                    case P2K_EO_FCTID_TYPE.P2K_EO_RM_Q_SPLIT_LOW:
                    default:
                        isCorCMode = true; //since we don't know better: CorC-Default: DM, however at later reconstruction this dominate will have to be changed to VM
                        break;
                }

                if (isCorCMode)
                {
                    //in case of CorC, frames do not have a meaningful timestamp, set it
                    //so that corresponding ProjectionMatrix of storage will be returned
                    if ( _projectionMatrixStorage.StartTimeStamp > 5)
                    { 
                        var timestamp = trackData.GetPartImage((uint)projection.PartialImageNumber).rSignalBeginTime + projection.TimeStamp + _params.TimeOffset;
                        projection.TimeStamp = timestamp;
                    }
                    projection.ProjectionMatrix = _projectionMatrixStorage.GetMatrix(projection.TimeStamp);
                }
                else
                {
                    try
                    {
                        // Index is the running x-ray index from AppendIProjectionInfoData, so the
                        // n-th x-ray frame gets the n-th calibrated matrix. The matrix is also
                        // stored under the frame time for later time-based lookups.
                        projection.ProjectionMatrix = _projectionMatrixStorage.GetCalibratedMatrix(projection.Index);
                        _projectionMatrixStorage.SetMatrix(projection.ProjectionMatrix, projection.TimeStamp);
                    }
                    catch (ArgumentOutOfRangeException)
                    {
                        this.Logger.Warn("Trying to query ProjectionMatrix index {0} failed, setting FrameType to unknown", projection.Index);
                        projection.FrameTypeSi = FRAME_TYPE.FT_UNKNOWN;
                    }
                }
            }
        }

        /// <summary>
        /// Puts a panoramic frame on the track time axis and fills its projection matrix, frame
        /// position and ray direction from the track data at that tick. It also triggers writing
        /// per-part-image matrices to meta data. Frames with no track data, or with type
        /// FT_UNKNOWN, are returned without these fields.
        /// </summary>
        private IPanProjectionImage<T> AppendIPanProjectionImageData<T>(IPanProjectionImage<T> panframe)
        {
            var trackData = this.GetTrackDataAsync(panframe.PartialExposureNumber, nameof(this.AppendIPanProjectionImageData)).Result;
            if (trackData == null)
            {
                // The missing track data was already reported as a warning inside
                // GetTrackDataAsync.
                return panframe;
            }

            if (panframe.FrameTypeSi == FRAME_TYPE.FT_UNKNOWN)
            {
                var errorString = this.Logger.Format("Frame type is FT_UNKNOWN, frame with index {0} at partExposureIndex {1} in AppendIPanProjectionImageData will be skipped", panframe.Index, panframe.PartialExposureNumber);
                this.OnError(new DataProcessingException(errorString), LogLevel.WARN, this.GetTranslator().TRACKDATA_UNUSABLE_FRAME);
                return panframe;
            }

            //The array align time of panoramic for first and sencond jaw separeted. Because
            //panoramic doesn't start at the same angle position
            //Fir tracktime frame alignment, currently we can use the time of ccd ringbuffer
            //In future is possible our image reader deliver this information correctly
            var timeStampFloat = (float)(trackData.GetPartImage((uint)panframe.PartialImageNumber).rSignalBeginTime + panframe.TimeStamp + _params.TimeOffset);
            // The frame time becomes the track tick, computed in float and converted back. For
            // example, a signal begin of 2.0, a frame time of 0.5 and an offset of 0.25 give a
            // tick of 2.75.
            panframe.TimeStamp = MiscStaticTools.ConvertFloatToDouble(timeStampFloat);
            // Sets _firstTimeStamp only while it still holds the double.MinValue sentinel, so it
            // keeps the tick of the first panoramic frame since Initialize.
            Interlocked.CompareExchange(ref _firstTimeStamp, timeStampFloat, double.MinValue);

            //On a pan stack generated without inspiration trackdata will be added with each frame
            //First the part exposure number is asked (to detect a part exposure change)
            //Then (new) trackdata information (may be generated by the reconstructor) will be detected
            //so the tracking stuff may be added at the first Xray frame of part exposure n+1
            //At this point the last part of part exposure n (scatter frames etc) are already reconstructed.
            var trackPartCountNow = (int)trackData.GetTrackPartCount();
            // Writing waits until FPS estimation has ended, because WriteTrackDataToMetaData reads
            // FramesPerSecond. For example, with _trackPartCountWritten at -1 and a count of 1, it
            // writes and stores 1, and writes again only once the count reaches 2.
            if (trackPartCountNow > _trackPartCountWritten && !_estimateFPS)
            {
                Interlocked.Exchange(ref _trackPartCountWritten, trackPartCountNow);
                WriteTrackDataToMetaData(trackData, (float)_firstTimeStamp, panframe.PixelSize, panframe.Height, panframe.Width);
            }

            //Support of trigangle mode.
            if (trackData.GetProgPars().GetTrackType() == CProgPars.TRACKTYPE.trackType_Pano)
            {
                // The Pano track type uses the matrix variant that takes pixel size and sensor
                // size in pixels; other track types use the plain matrix at the tick.
                panframe.ProjectionMatrix = trackData.GetProjectionMatrix(timeStampFloat, panframe.PixelSize, panframe.Height, panframe.Width);
            }
            else
            {
                panframe.ProjectionMatrix = trackData.GetProjectionMatrix(timeStampFloat);
            }

            //Set also xray spot position
            panframe.FramePosition = trackData.GetImagePos(timeStampFloat);

            //The source point for panoramic is the focus point of xray tube. It's neccessary for
            //the region-based-view.          
            Point3D fpoint = trackData.GetFocusPoint(timeStampFloat);
            Point3D spoint = trackData.GetSensorPoint(timeStampFloat);

            // The ray direction is the vector from focus point to sensor point at the same tick,
            // not normalized here; for example, a focus at (0,0,0) and a sensor at (3,4,0) give
            // (3,4,0).
            panframe.RayDirection = new Point3D(spoint.X - fpoint.X, spoint.Y - fpoint.Y, spoint.Z - fpoint.Z);

            return panframe;
        }

        /// <summary>
        /// Gives a frame its track-based data: converted time stamp, kV, mA, upper kV, optionally
        /// its partial image numbers, its frame type and its Index. While FPS estimation runs, it
        /// also times the first frames. Frames with no track data, or with a tick past the track
        /// end, become FT_UNKNOWN and keep their incoming time stamp.
        /// </summary>
        private void AppendIProjectionInfoData(IProjectionInfo projection)
        {
            // estimate fps for the first frames and store as meta data, since it is needed later in the pipeline and some
            // modules need it to set their internal parameters. This solution is not ideal, but at the moment we don't 
            // have better alternatives
            var currentTimeStamp = projection.TimeStamp * _params.ToSecConversionFactor; // ms

            // log the timestamps of frame at the beginning, just for testing purpose can be possibly removed
            if (_estimateFPS)
            {
                // The first frame of a recording (counter 0) opens the measurement interval.
                if (_projectionCounter == 0)
                {
                    _firstFrameTimeStamp = currentTimeStamp;
                    _lastFrameTimeStamp = currentTimeStamp;
                }
                var timeDiff = currentTimeStamp - _firstFrameTimeStamp;
                Logger.Debug(string.Format("currentTimeStamp {0} ms", currentTimeStamp));
                Logger.Debug(string.Format("timeDiff {0} ms", timeDiff));

                // exit estimation of FPS: 
                // - at latest after having received reasonably many pictures
                // - after having received a frame >= than >1s after the first one,
                // - if we have detected a point of interruption in the frame sequence (hopefully the practical situation)

                // max age of one frame over which we are still permanent in the mode.
                // this time is different for cone and pano 
                var maxAgeOfOneFrame = _isConeBeam ? 80.0f / 1000.0f : 50.0f / 1000.0f;

                // A step since the previous frame larger than maxAgeOfOneFrame or 0.25 counts as
                // missing frames. For example, with pano's 0.05, a jump from 1.00 to 1.06 ends
                // estimation.
                var framesIsMissing = (currentTimeStamp - _lastFrameTimeStamp > 0.25) ||
                                      _lastFrameTimeStamp < currentTimeStamp - maxAgeOfOneFrame;
                // Estimation ends after more than 1.0 since frame 0, after counter 100, or on a
                // gap. With frames every 0.01 from 0 and no gap, it ends by counter 101 at time
                // 1.01; numberOfFrames is then 100 and the interval runs from 0 to the previous
                // frame at 1.00, giving 100 fps.
                if (((timeDiff > 1.0) || (_projectionCounter > 100)) || framesIsMissing && framesIsMissing)
                {
                    _estimateFPS = false;
                    // The triggering frame is left out: _lastFrameTimeStamp still holds the
                    // previous frame, which lies counter - 1 frame spacings after frame 0.
                    var numberOfFrames = _projectionCounter - 1;
                    var totalTime = (_lastFrameTimeStamp - _firstFrameTimeStamp);
                    var fps = numberOfFrames / totalTime;
                    var frameTime = 1 / fps;
                    Logger.Info(string.Format("FrameIntegrationTime {0} ms", frameTime));

                    // Published as float for later pipeline steps; WriteTrackDataToMetaData reads
                    // it back to compute expected frame counts.
                    SetMetaData("FramesPerSecond", (float)fps);
                    Logger.Info(string.Format("Estimated FPS {0}", fps));
                }

                // Updated after the check, so a gap is measured against the frame before this one.
                _lastFrameTimeStamp = currentTimeStamp;
            }

            var partExposureIndex = projection.PartialExposureNumber;
            var partImageNumber = projection.PartialImageNumber;
            // .Result blocks until track data covering this part exposure is available or the
            // query fails.
            var trackData = this.GetTrackDataAsync(partExposureIndex, nameof(this.AppendIProjectionInfoData)).Result;
            if (trackData == null)
            {
                // Without track data the frame keeps its unconverted time stamp and is reported by
                // IsFrameTypeUnknown.
                projection.FrameTypeSi = FRAME_TYPE.FT_UNKNOWN;
                return;
            }

            // An out-of-range partial image number is only logged; processing continues with that
            // number.
            if (partImageNumber >= trackData.GetPartImageCount())
            {
                Logger.Warn(
                    "Reading correct time stamp for frame from track data failed. Possible mismatch between frame and track data time stamps. partImageIndex={0}, GetPartImageCount={1} trackDataGeneration=\"{2}\" PartialExposureNumber={3} TotalPartExposures={4} timeinsec={5}",
                    partImageNumber, trackData.GetPartImageCount(), trackData.GetGeneration(), projection.PartialExposureNumber, projection.TotalPartExposures, currentTimeStamp);
            }

            // The track tick of the frame is the signal begin time of its partial image, plus the
            // converted frame time, plus TimeOffset, kept as float for the track data calls.
            var timeStampFloat = (float)(trackData.GetPartImage((uint)partImageNumber).rSignalBeginTime + currentTimeStamp + _params.TimeOffset);
            // A tick past the end of the track data makes the frame FT_UNKNOWN before any of its
            // other fields are changed.
            if (timeStampFloat > trackData.GetMaxTick())
            {
                Logger.Warn("Timestamp is larger than MaxTick Idx: {0} - Tick: {1} - MaxTick: {2}", projection.Index, timeStampFloat,
                    trackData.GetMaxTick());
                timeStampFloat = trackData.GetMaxTick();
                projection.FrameTypeSi = FRAME_TYPE.FT_UNKNOWN;
                return;
            }

            // Only now is the converted time stamp stored; the cone-beam and panoramic steps add
            // the signal begin time to this value.
            projection.TimeStamp = currentTimeStamp;
            projection.ExposurekV = trackData.GetKvValue(timeStampFloat);
            projection.ExposuremA = trackData.GetMaValue(timeStampFloat);
            projection.ExposurekV_Upper = trackData.GetKvValue_Upper();

            // With PKGRevision 1, the partial image number and total are re-read from the track
            // data at this tick instead of being kept from the frame.
            if (GetMetaData<byte>("PKGRevision", -1, (byte)1) == 1)
            {
                projection.PartialImageNumber = (int)trackData.GetPartImageFromTick(timeStampFloat).udwPartImageIndex;
                projection.TotalPartImages = (int)trackData.GetPartImageCount();
            }

            // Dark frames get the overall frame counter as Index; x-ray frames get the running
            // x-ray count, which AppendConeBeamData uses to pick calibrated matrices.
            projection.Index = _projectionCounter;
            if (trackData.IsXRay(timeStampFloat))
            {
                projection.FrameTypeSi = FRAME_TYPE.FT_XRAY;
                projection.Index = _xrayCount;
                Interlocked.Increment(ref _xrayCount);
            }
            else
            {
                projection.FrameTypeSi = FRAME_TYPE.FT_DARK;
            }
        }

        /// <summary>
        /// Judges whether the number of x-ray frames received fits the recording. Some program
        /// numbers need more than two, others always pass, and the rest are judged by recording
        /// kind, either against the per-part-image prediction or against fixed counts. Without a
        /// recording description it returns false.
        /// </summary>
        private bool CheckXRayCount(int receivedXRay)
        {
            if (_recordingBeginV2 == null)
            {
                return false;
            }

            // A generic program number is judged by the preselected program instead.
            var type = MiscStaticTools.IsGeneric(_recordingBeginV2.Image.ProgramNr) ? _recordingBeginV2.Image.PreselProgramNr : _recordingBeginV2.Image.ProgramNr;
            switch (type)
            {
                case P2K_EO_FCTID_TYPE.P2K_EO_FCT_2B:
                case P2K_EO_FCTID_TYPE.P2K_EO_FCT_2D:
                case P2K_EO_FCTID_TYPE.P2K_EO_FCT_2E:
                case P2K_EO_FCTID_TYPE.P2K_EO_FCT_2H:
                case P2K_EO_FCTID_TYPE.P2K_EO_FCT_31:
                    {
                        return receivedXRay > 2;
                    }

                case P2K_EO_FCTID_TYPE.P2K_EO_FCT_1E:
                case P2K_EO_FCTID_TYPE.P2K_EO_FCT_1F:
                case P2K_EO_FCTID_TYPE.P2K_EO_FCT_21:
                case P2K_EO_FCTID_TYPE.P2K_EO_FCT_24:
                case P2K_EO_FCTID_TYPE.P2K_EO_FCT_25:
                case P2K_EO_FCTID_TYPE.P2K_EO_FCT_26:
                case P2K_EO_FCTID_TYPE.P2K_EO_FCT_27:
                case P2K_EO_FCTID_TYPE.P2K_EO_FCT_2E_Q:
                case P2K_EO_FCTID_TYPE.P2K_EO_FCT_2F:
                case P2K_EO_FCTID_TYPE.P2K_EO_FCT_30:
                case P2K_EO_FCTID_TYPE.P2K_EO_FCT_2F_Q:
                    {
                        return true;
                    }

                default:
                    {
                        switch (_recordingBeginV2.Image.RecordingKind)
                        {
                            case P2K_EO_FCTID_TYPE.P2K_EO_RM_GENERIC:
                                {
                                    // Sums the counts predicted in WriteTrackDataToMetaData, and
                                    // up to 10 frames short still passes. For example, with 300
                                    // expected, 291 received passes (difference 9) and 289 fails
                                    // (difference 11); receiving more than expected passes.
                                    var expectedImageCount = _expectedNumberOfXRayFramesPerPartImage.Sum();
                                    if (expectedImageCount - receivedXRay > 10) //this is a bit unsharp because there may be tiny deviations 
                                    {
                                        Logger.Error("CheckXRayCount() - Expected Xray frames {0}, but only {1} xray images received (difference={2})", expectedImageCount, receivedXRay, expectedImageCount - receivedXRay);
                                        return false;
                                    }
                                    return true;
                                }

                            case P2K_EO_FCTID_TYPE.P2K_EO_RM_Q_SPLIT:
                                {
                                    int expectedImageCount;
                                    var ptype = _recordingBeginV2.Image.ResolutionMode;
                                    switch (ptype)
                                    {
                                        // Q_SPLIT_LOW needs 500 frames with small binning and 829
                                        // with any other binning.
                                        case P2K_EO_FCTID_TYPE.P2K_EO_RM_Q_SPLIT_LOW:
                                            var pType = _recordingBeginV2.Image.PixelBinning;
                                            switch (pType)
                                            {
                                                case P2K_EO_FCTID_TYPE.P2K_EO_RM_BINNING_SMALL:
                                                    expectedImageCount = 500;
                                                    break;

                                                default:
                                                case P2K_EO_FCTID_TYPE.P2K_EO_RM_BINNING_NORMAL:
                                                    expectedImageCount = 829;
                                                    break;
                                            }
                                            break;
                                        case P2K_EO_FCTID_TYPE.P2K_EO_RM_Q_SPLIT_LT:
                                        case P2K_EO_FCTID_TYPE.P2K_EO_RM_Q_SPLIT_RT:
                                        case P2K_EO_FCTID_TYPE.P2K_EO_RM_Q_SPLIT_LT_Q:
                                            // we are satisfied with the data we have -> no check because of long acquisition
                                            if (receivedXRay == 199)
                                            {
                                                Logger.Warn("CheckXRayCount() -  \"{0}\" xray images received \"{1}\" expected!Should be no problem for image quality.", receivedXRay, 200);
                                            }
                                            expectedImageCount = 199;
                                            break;
                                        default:
                                            // An unknown resolution mode fails the check, since no
                                            // count can be set.
                                            Logger.Error("CheckXRayCount() - unknown Resolutionmode \"{0}\", xray images received \"{1}\" expected unknown!", _recordingBeginV2.Image.ResolutionMode.ToString(), receivedXRay);
                                            return false;
                                    }

                                    // Counts at or above the fixed value pass; for example, 830
                                    // passes against 829 and 828 fails.
                                    return  receivedXRay >= expectedImageCount;
                                }

                            // This kind passes with any count; FinishAction calls this only after
                            // at least one x-ray frame.
                            case P2K_EO_FCTID_TYPE.P2K_EO_RM_Q_SPLIT_WO_INSP:
                                {
                                    // for WOI, only 1 XRay image is aquired after "Start Exposure" has been called
                                    return true;
                                }

                            // Any other recording kind fails the check.
                            default:
                                {
                                    return false;
                                }
                        }
                    }
            }
        }

        /// <summary>
        /// Get TrackData as Task
        /// </summary>
        private async Task<CTrackData> GetTrackDataAsync(int partialExposureNumber, string caller, bool withCircLogifAvailable = false)
        {
            // Reads the shared cache once into a local, so the check and the return use the same
            // object even if another thread replaces the cache.
            var locTrackData = this._trackData;
            // The cache is reused when its part count exceeds the requested part exposure; for
            // example, a count of 3 covers exposures 0 to 2. Asking for exposure 3, or for the
            // circular log, forces a new query.
            if (locTrackData != null && locTrackData.GetTrackPartCount() > partialExposureNumber && !withCircLogifAvailable)
            {
                return locTrackData;
            }

            try
            {
                // Calls the other overload with the component's cancellation token; a
                // DataProcessingException from it turns into a null result.
                locTrackData = await this.GetTrackDataAsync(this.GetCancellationToken(), partialExposureNumber, withCircLogifAvailable);
            }
            catch (DataProcessingException)
            {
                locTrackData = null;
            }
            
            // A null result is reported as a warning and leaves the previous cache in place; a
            // non-null result replaces the cache.
            if (locTrackData == null)
            {
                var errorString = this.Logger.Format("TrackDataQuery results in null for partExposureIndex {0} in {1}", partialExposureNumber, caller);
                this.OnError(
                        new DataProcessingException(errorString),
                        LogLevel.WARN,
                        this.GetTranslator().TRACKDATA_NOTRACKDATA);
            }
            else
            {
                Interlocked.Exchange(ref this._trackData, locTrackData);
            }

            return locTrackData;
        }

        /// <summary>
        /// Runs before the first object of a recording: it reads the recording description, sets
        /// cone-beam mode from the resolution mode and, for cone beam, replaces and publishes the
        /// projection matrix storage. It returns false when the storage fails to initialize.
        /// </summary>
        protected override async Task<bool> InitActionAsync(object dataObject)
        {
            _recordingBeginV2 = this.GetRecordingBeginV2();
            switch (_recordingBeginV2.Image.ResolutionMode)
            {
                case P2K_EO_FCTID_TYPE.P2K_EO_RM_Q_SPLIT_LT:
                case P2K_EO_FCTID_TYPE.P2K_EO_RM_Q_SPLIT_LOW:
                case P2K_EO_FCTID_TYPE.P2K_EO_RM_Q_SPLIT_RT:
                    _isConeBeam = true;
                    break;

                // METAL only clears the expected frame counts and leaves _isConeBeam as it was.
                case P2K_EO_FCTID_TYPE.P2K_EO_RM_METAL:
                    _expectedNumberOfXRayFramesPerPartImage = null;
                    break;

                default:
                    _isConeBeam = false;
                    break;
            }

            if (_isConeBeam)
            {
                // A storage left over from an earlier recording is disposed before the new one is
                // created.
                if (_projectionMatrixStorage != null)
                {
                    await _projectionMatrixStorage.DisposeAsync();
                    _projectionMatrixStorage = null;
                }
                _projectionMatrixStorage = new ProjectionMatrixStorage(GetCancellationToken(), this, _recordingBeginV2, _params);
                var matrixStorageInitResult = await _projectionMatrixStorage.InitAsync();
                if (!matrixStorageInitResult)
                {
                    return false;
                }
                // the reconstruction steps read the matrices of this recording's frames from here
                SetMetaData("ProjectionMatrixStore", _projectionMatrixStorage);
            }

            return true;
        }

        /// <summary>
        /// Walks the track data from the first panoramic tick to its end in steps of 1/300. For
        /// every x-ray tick, it adds a projection matrix and a sensor point to the lists of the
        /// partial image that tick belongs to. It also predicts, once per partial image, how many
        /// x-ray frames that image should yield. All three results are published as meta data, and
        /// CheckXRayCount reads the prediction.
        /// </summary>
        private void WriteTrackDataToMetaData(CTrackData trackData, float timeStampOfFirstFrame, IPixelSize pixelSizeInMM, float sensorHeightInPx, float sensorWidthInPx)
        {
            Logger.Info("WriteTrackDataToMetaData");
            List<ProjectionMatrix>[] projMatrixList = null;
            List<float[]> [] sensorPointList = null;
            var partImageCount = (int)trackData.GetPartImageCount();
            var timeStampAct = timeStampOfFirstFrame;
            float frameTime = 0.0033333334f; // 300 fps

            projMatrixList = new List<ProjectionMatrix>[partImageCount];
            sensorPointList = new List<float[]>[partImageCount];

            // The expected counts persist between calls: the array is created on first use and
            // grown, keeping earlier entries, when later track data reports more partial images.
            if (_expectedNumberOfXRayFramesPerPartImage == null)
            {
                _expectedNumberOfXRayFramesPerPartImage = new int[partImageCount];
            }
            else if (_expectedNumberOfXRayFramesPerPartImage.Length < partImageCount)
            {
                int lastLength = _expectedNumberOfXRayFramesPerPartImage.Length;
                Logger.Info("Resize _expectedNumberOfXRayFrames {0} => {1}", lastLength,partImageCount);
                System.Array.Resize(ref _expectedNumberOfXRayFramesPerPartImage, partImageCount);
            }

            try
            {
                // For example, from tick 1.0 to a max tick of 2.0, the loop visits about 300
                // ticks; ticks outside x-ray phases add nothing.
                while (timeStampAct < trackData.GetMaxTick())
                {
                    if (trackData.IsXRay(timeStampAct))
                    {
                        var partImageIndex = trackData.GetPartImageFromTick(timeStampAct).udwPartImageIndex;

                        //Calc ExpectedNumberOfXRayFrames for this PartImageIndex
                        if (_expectedNumberOfXRayFramesPerPartImage[partImageIndex] == 0)
                        {
                            var fps = GetMetaDataAsync<float>("FramesPerSecond", GetCancellationToken(), 500).Result;
                            if (fps > 0)
                            {
                                _expectedNumberOfXRayFramesPerPartImage[partImageIndex] = (int)((trackData.GetPartImage(partImageIndex).rXEndTimeExact - trackData.GetPartImage(partImageIndex).rXStartTimeExact) * fps);
                            }
                        }

                        //must be false! 
                        if ((long)partImageIndex >= Math.Min(projMatrixList.Length, sensorPointList.Length))
                        {
                            int trackDataGeneration = trackData.GetGeneration();
                            Logger.Error("WriteTrackDataToMetaData: Index vs. size mismatch, will fail (TimeStamp: {0}) partImage: {1}, |projMatrixList|={2} |sensorPointList|={3} GetPartImageCount={4} trackDataGeneration=\"{5}\"", timeStampAct, partImageIndex, projMatrixList.Length, sensorPointList.Length, partImageCount, trackDataGeneration);
                        }
                        if (projMatrixList[partImageIndex] == null)
                        {
                            projMatrixList[partImageIndex] = new List<ProjectionMatrix>();
                        }

                        if (sensorPointList[partImageIndex] == null)
                        {
                            sensorPointList[partImageIndex] = new List<float[]>();
                        }

                        // multiply focal distance in projection matrix to get correct z-magnification in reconstruction
                        // trackdata isotropic = 1.0 so we have to adapt the focal lengths depending on the pixel size 
                        if (_recordingBeginV2.Image.ProgramNr == P2K_EO_FCTID_TYPE.P2K_EO_FCT_1D || _recordingBeginV2.Image.PreselProgramNr == P2K_EO_FCTID_TYPE.P2K_EO_FCT_1D)
                        {
                            projMatrixList[partImageIndex].Add(trackData.GetProjectionMatrix(timeStampAct, pixelSizeInMM, sensorHeightInPx, sensorWidthInPx));
                        }
                        else
                        {
                            projMatrixList[partImageIndex].Add(trackData.GetProjectionMatrix(timeStampAct));
                        }

                        // Each x-ray tick adds one sensor point as three floats X, Y and Z, kept
                        // parallel to the matrix list of the same partial image.
                        var sensorPoint = trackData.GetSensorPoint(timeStampAct);
                        var float3 = new float[] { sensorPoint.X, sensorPoint.Y, sensorPoint.Z };
                        sensorPointList[partImageIndex].Add(float3);
                    }

                    timeStampAct += frameTime;
                }

                // Partial images with no x-ray tick from the first frame onward keep null lists
                // and only produce a warning.
                for (int i = 0; i < partImageCount; i++)
                {
                    if (projMatrixList[i] == null)
                    {
                        Logger.Warn("WriteTrackDataToMetaData: projMatrixList[partImage: {0}/{1}] is null", i, partImageCount);
                    }
                }

                for (int i = 0; i < partImageCount; i++)
                {
                    if (sensorPointList[i] == null)
                    {
                        Logger.Warn("WriteTrackDataToMetaData: sensorPointList[partImage: {0}/{1}] is null", i, partImageCount);
                    }
                }

                for (int i = 0; i < partImageCount; i++)
                {
                    // A 0 count means no positive FPS was available, or the image had no x-ray
                    // tick in range.
                    if (_expectedNumberOfXRayFramesPerPartImage[i] == 0)
                    {
                        Logger.Warn("WriteTrackDataToMetaData: _expectedNumberOfXRayFramesPerPartImage[partImage: {0}/{1}] is null", i, partImageCount);
                    }
                    else
                    {
                        Logger.Debug("WriteTrackDataToMetaData: _expectedNumberOfXRayFramesPerPartImage[partImage: {0}/{1}] is {2}", i, partImageCount, _expectedNumberOfXRayFramesPerPartImage[i]);
                    }
                }

            }
            catch (Exception ex)
            {
                // An error ends the walk but not the method; once OnError returns, the lists
                // filled so far are still published below.
                OnError(ex, LogLevel.ERROR, GetTranslator().GENERAL_INTERNALERROR);
            }

            // Published as arrays indexed by partial image, whose entries may be null.
            SetMetaData("ProjectionMatrices", projMatrixList);
            SetMetaData("NumberOfExpectedFramesPerPartImage", _expectedNumberOfXRayFramesPerPartImage);
            SetMetaData("SensorPoints", sensorPointList);
            Logger.Info("MatrixList, number of expected frames and Focus Points written to MetaData");
        }
    }
}
