/*
 * Turns raw ushort projection frames into dark-corrected float frames. Incoming single images and
 * stacks go into an ImageSectioning, which raises NextSegment with runs of frames that share one
 * section. Dark segments are collected in a ring buffer. The first X-ray segment that finds no
 * dark image ready triggers building one through the DcCorrectionWrapper from the buffered frames.
 * X-ray segments are then corrected into newly allocated float frames and forwarded as a stack. A
 * change of partial image replaces the wrapper and drops the collected dark frames, and
 * FinishAction flushes pending segments before disposing the wrapper.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Evvovik.Acquisition.Common.Defines.Exceptions;
using Evvovik.DataProcessing.Base.ComponentTypes;
using Evvovik.DataProcessing.Base.DataTypes;
using Evvovik.DataProcessing.Base.Definitions;
using Evvovik.DataProcessing.Base.Exceptions;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DataProcessing.Plugins.SPCSFrameCorrections.Wrappers;
using Evvovik.DataProcessing.Tools.CommonUtils;
using Evvovik.DataProcessing.Tools.DPMetaDataStorage;
using Evvovik.DataProcessing.Tools.Logging;

namespace Evvovik.DataProcessing.Plugins.SPCSFrameCorrections
{
    [DPComponent(ComponentType = typeof(DcCorrector), ReqVersion = 1, OverwritesInput = false, AcceptImageStack = true)]
    public class DcCorrector : BasicDPComponentTQ, ICorrector
    {
        #region Fields

        private DcCorrectorParameter _dcCorrParams;
        private DcCorrectionWrapper _dcCorrWrapper;
        /// <summary>
        /// Set only after the wrapper has built a dark image; cleared on a partial image change and
        /// checked before each X-ray segment.
        /// </summary>
        private bool _isDarkImageAvail;
        /// <summary>
        /// Holds at most MaxDcImageCount + SkipDcImageCount dark frames; once it is full, each new
        /// frame pushes out the oldest.
        /// </summary>
        private ImageRingBuffer<ushort, IProjectionImage<ushort>> _darkFramesCache;
        private ImageSectioning<ushort> _imageSectioning;

        #endregion

        #region Public Methods

        /// <inheritdoc />
        public override void Initialize(string name, System.Xml.Linq.XElement xmlConfig, DPMetaDataStorage globalMetaData)
        {
            base.Initialize(name, xmlConfig, globalMetaData);

            _dcCorrParams = DeserializeParams<DcCorrectorParameter>(xmlConfig);
            // Capacity includes the skipped frames; e.g. Max 20 and Skip 2 give 22, and a run of
            // 30 dark frames keeps only the last 22.
            _darkFramesCache =
                new ImageRingBuffer<ushort, IProjectionImage<ushort>>(_dcCorrParams.MaxDcImageCount +
                                                                      _dcCorrParams.SkipDcImageCount);
            _isDarkImageAvail = false;
            _imageSectioning = new ImageSectioning<ushort>(_dcCorrParams.ImageStackSize);
            // Every completed segment comes back through ProcessSegment, so all correction work
            // runs inside the sectioning's Add and Finish calls.
            _imageSectioning.NextSegment += ProcessSegment;

            Logger.Debug("MinDCImageCount: {0}", _dcCorrParams.MinDcImageCount);
            Logger.Debug("MaxDCImageCount: {0}", _dcCorrParams.MaxDcImageCount);
            Logger.Debug("ImageStackSize: {0}", _dcCorrParams.ImageStackSize);
            Logger.Debug("SkipDcImageCount: {0}", _dcCorrParams.SkipDcImageCount);

            OnInitialized();
        }

        #endregion

        #region Protected Methods

        private void ProcessSegment(object sender, ImageSectioning<ushort>.NextSegmentEventArgs eventArgs)
        {
            // The reset runs before the segment is handled, so frames of a new partial image never
            // meet the dark state of the previous one.
            if (eventArgs.PartialImageChanged)
            {
                SwitchPartialImage();
            }

            switch (eventArgs.CurrentSection.FrameType)
            {
                case FRAME_TYPE.FT_DARK:
                    ProcessDarkImages(eventArgs.Images);
                    break;
                case FRAME_TYPE.FT_XRAY:
                    ProcessXRayImages(eventArgs.Images);
                    break;
                default:
                    Logger.Warn("Projection has unknown FrameType {0}", eventArgs.CurrentSection.FrameType);
                    break;
            }
        }

        /// <inheritdoc />
        protected override FilterDataObjectResultType FilterDataObject(object dataObject)
        {
            // Only ushort projection images or stacks are corrected; any other object is forwarded
            // unchanged.
            if (MiscStaticTools.IsImageOrStack<ushort, IProjectionImage<ushort>>(dataObject))
            {
                return FilterDataObjectResultType.PROCESSOBJECT;
            }
            return FilterDataObjectResultType.FORWARD;
        }

        private void SwitchPartialImage()
        {
            InitWrapper();
            _darkFramesCache.Clear();
            _isDarkImageAvail = false;
        }

        private void InitWrapper()
        {
            MiscStaticTools.SafeDispose(ref _dcCorrWrapper);
            _dcCorrWrapper = new DcCorrectionWrapper();
        }

        /// <inheritdoc />
        protected override void ProcessDataObjectAction(object dataObject)
        {
            try
            {
                // Frames are only queued here; ProcessSegment does the work when the sectioning
                // raises NextSegment.
                if (dataObject is IProjectionImage<ushort> image)
                {
                    _imageSectioning.Add(image);
                }
                else if (dataObject is IImageStack<ushort, IProjectionImage<ushort>> stack)
                {
                    _imageSectioning.Add(stack);
                }
                else
                {
                    throw new InvalidArgumentException(
                        string.Format(CultureInfo.InvariantCulture, "Cannot Process Object of type '{0}'", dataObject.GetType()));
                }
            }
            catch (Exception ex)
            {
                // Any exception, including the one thrown above for an unexpected type, is
                // reported through OnError rather than rethrown.
                OnError(ex, LogLevel.ERROR, GetTranslator().FFPAN_FAILED);
            }
        }

        private void CreateDarkImage()
        {
            // Too few frames is not an error: e.g. Min 10 and Skip 2 ask for 12, and with 8 cached
            // the warning is logged and all 8 are still used.
            if (_darkFramesCache.Count < _dcCorrParams.MinDcImageCount + _dcCorrParams.SkipDcImageCount)
            {
                Logger.Warn(
                    $"Not enough dc frames received, got {_darkFramesCache.Count} but need {_dcCorrParams.MinDcImageCount} after ignoring {_dcCorrParams.SkipDcImageCount}. Using all we got.");
            }

            if (_darkFramesCache.Cache.Count > 0)
            {
                Logger.Debug(
                    $"Creating dark correction image using {_darkFramesCache.Count - _dcCorrParams.SkipDcImageCount} frames.");

                var ffpanStack = new BasicImageStack<ushort, ProjectionImage<ushort>, IProjectionImage<ushort>>(
                    _darkFramesCache.Cache, true);

                using (var ffpanAccess = ffpanStack.Lock())
                {
                    // The whole cache goes to the wrapper together with the skip count; a false
                    // result becomes an exception, which ProcessXRayImages catches and turns into
                    // plain conversion.
                    if (_dcCorrWrapper.CreateDarkCorrectionImage(ffpanAccess, _dcCorrParams.SkipDcImageCount))
                    {
                        _isDarkImageAvail = true;
                    }
                    else
                    {
                        throw new DataProcessingException("Dark Image Creation failed");
                    }
                }

                // Clearing releases the cache's claims on the dark frames once the dark image
                // exists; the temporary stack is released right after.
                _darkFramesCache.Clear();

                ffpanStack.Release(nameof(CreateDarkImage));
            }
            else
            {
                // With an empty cache the flag stays false, so every later X-ray segment repeats
                // this check and switches to fallback mode again.
                Logger.Warn("No DarkFrames at all. Switching to Fallback mode");
                _dcCorrWrapper.SwitchToFallbackMode();
            }
        }

        private void ProcessDarkImages(IReadOnlyCollection<IProjectionImage<ushort>> images)
        {
            Logger.Debug("Start ProcessDarkImage");

            foreach (var img in images)
            {
                _darkFramesCache.Add(img);
            }
        }

        /// <inheritdoc />
        protected override void FinishAction()
        {
            try
            {
                // Finish flushes the last pending segment through ProcessSegment, so it must run
                // before DisposeMembers disposes the wrapper.
                _imageSectioning.Finish();
            }
            catch (Exception ex)
            {
                OnError(ex, LogLevel.ERROR, GetTranslator().FFPAN_FAILED);
            }

            base.FinishAction();
            DisposeMembers();
        }

        private void ProcessXRayImages(IReadOnlyCollection<IProjectionImage<ushort>> images)
        {
            Logger.Debug("Start ProcessXRayImage");

            // The dark image is built lazily on the first X-ray segment, after the preceding dark
            // segments have filled the cache.
            if (!_isDarkImageAvail)
            {
                try
                {
                    CreateDarkImage();
                }
                catch (Exception ex)
                {
                    Logger.Error(
                        "Dark Image Creation failed. Just converting and forwarding {0} images. Reason: {1}", images.Count, ex);
                    // On failure the segment is only converted to float without correction, and
                    // the flag stays false so the next X-ray segment tries again.
                    ConvertAndForward(images);

                    return;
                }
            }

            var inputStack = new BasicImageStack<ushort, ProjectionImage<ushort>, IProjectionImage<ushort>>(images, true);
            // The output stack holds new float frames that CorrectXRayImages writes into; a false
            // return only logs a warning, and the stack is forwarded either way.
            var outputStack = ConvertShallowAsStack(images);

            using (var inputAccess = inputStack.Lock())
            using (var outputAccess = outputStack.Lock())

            {
                if (!_dcCorrWrapper.CorrectXRayImages(inputAccess, outputAccess))
                {
                    Logger.Warn("Could not correct XRay Frames");
                }
            }
            // Only the input stack is released here; the output stack is handed on to
            // ForwardDataObject.
            inputStack.Release(nameof(ProcessXRayImages));

            ForwardDataObject(outputStack);
        }

        /// <summary>
        /// Pairs shallow conversion with Allocate so each float frame has its own buffer for the
        /// wrapper to fill; ConvertAsStack uses the full conversion instead, for the uncorrected
        /// path.
        /// </summary>
        private static BasicImageStack<float, ProjectionImage<float>, IProjectionImage<float>> ConvertShallowAsStack(
            IEnumerable<IProjectionImage<ushort>> images)
        {
            var result = new List<IProjectionImage<float>>();

            foreach (var input in images)
            {
                var temp = (IProjectionImage<float>)ImageGenericConverter.ConvertImageShallow<ushort, float>(input);
                temp.Allocate();

                result.Add(temp);
            }

            var stack = new BasicImageStack<float, ProjectionImage<float>, IProjectionImage<float>>(
                result, true
            );

            // The per-image references from conversion are released only once the stack has been
            // built from them.
            foreach (var image in result)
            {
                image.Release(nameof(ConvertShallowAsStack));
            }

            return stack;
        }

        private static BasicImageStack<float, ProjectionImage<float>, IProjectionImage<float>> ConvertAsStack(
            IEnumerable<IProjectionImage<ushort>> images)
        {
            var conversionResults = new List<IProjectionImage<float>>();

            foreach (var image in images)
            {
                var convertedImage = (IProjectionImage<float>)ImageGenericConverter.ConvertImage<ushort, float>(image);
                conversionResults.Add(convertedImage);
            }

            var result = new BasicImageStack<float, ProjectionImage<float>, IProjectionImage<float>>(conversionResults, true);

            foreach (var processedImage in conversionResults)
            {
                processedImage.Release(nameof(ConvertAsStack));
            }
            
            return result;
        }

        private void ConvertAndForward(IEnumerable<IProjectionImage<ushort>> images)
        {
            var result = ConvertAsStack(images);

            ForwardDataObject(result);
        }

        /// <inheritdoc/>
        protected override void Dispose(bool disposing)
        {
            // Members are disposed only on an explicit Dispose call, not from a finalizer,
            // following the standard dispose pattern.
            if (disposing)
            {
                DisposeMembers();
            }

            base.Dispose(disposing);
        }

        private void DisposeMembers()
        {
            MiscStaticTools.SafeDispose(ref _dcCorrWrapper);
        }

        #endregion
    }
}
