using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Evvovik.DataProcessing.Base.ComponentTypes;
using Evvovik.DataProcessing.Base.DataTypes;
using Evvovik.DataProcessing.Base.Definitions;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DataProcessing.Tools.CommonUtils;
using Evvovik.DataProcessing.Tools.DPMetaDataStorage;

namespace Evvovik.DataProcessing.Plugins.DarkCurrentCorrector
{
    [DPComponent(ComponentType = typeof(DarkCurrentCorrector),
        ReqVersion = 1,
        OverwritesInput = true,
        AcceptImageStack = true
        )]
    public class DarkCurrentCorrector : BasicDPComponentTQ, ICorrector
    {
        private void ProcessSegment(
            object sender,
            ImageSectioning<ushort, IProjectionImage<ushort>>.NextSegmentEventArgs eventArgs)
        {
            // The state is reset before this segment is dispatched, so its frames already count
            // against the new partial image's predrop and budget.
            if (eventArgs.PartialImageChanged)
                SwitchPartialImage(eventArgs.CurrentSection.PartialImage);

            switch (eventArgs.CurrentSection.FrameType)
            {
                case FRAME_TYPE.FT_DARK:
                    ProcessDarkFrames(eventArgs.Images);
                    break;
                case FRAME_TYPE.FT_XRAY:
                    ProcessXRayFrames(eventArgs.Images);
                    break;
                default:
                    // The frames of an unknown type are neither corrected nor forwarded.
                    Logger.Warn(string.Format(
                        "Projection has unknown FrameType {0}",
                        eventArgs.CurrentSection.FrameType));
                    break;
            }
        }

        /// <summary>
        ///     Reinitializes the correction wrapper when we switch to a new partial image. Also resets the predrop and the dc images for the correction
        /// </summary>
        /// <param name="newPartialImageNumber"> The new partial image number </param>
        private void SwitchPartialImage(int newPartialImageNumber)
        {
            Logger.Debug(string.Format(
                "Recall of _darkcurrCorrectorWrapper.Initialize - prj.PartialImageNumber {0}", newPartialImageNumber));

            // Each partial image restarts with the full predrop and frame budget, matching the
            // values set in Initialize.
            _dcPreDrop = _darkcurrParams.PreDrop;
            _dcPreImageCount = _darkcurrParams.MaxDCImageCount;

            _darkcurrCorrectorWrapper.Initialize(
                _darkcurrParams.MinDCImageCount, _darkcurrParams.MaxAdjDiff, _darkcurrParams.LineBased,
                _darkcurrParams.ApplySaltPepper, _darkcurrParams.SaltPepperThreshold, _darkcurrParams.Offset);
        }

        private void ProcessDarkFrames(IReadOnlyCollection<IProjectionImage<ushort>> images)
        {
            var (drop, imageCount) = (_dcPreDrop, _dcPreImageCount);

            // The first condition lets a batch through once predrop is used up. The second lets it
            // through only if the remaining drop ends inside this batch. Example: with drop 5 and
            // 8 dark frames, 5 are skipped and up to 3 are used. With drop 5 and 5 frames, the
            // else branch runs and drop becomes 0.
            if (drop <= 0 || drop < images.Count)
            {
                // Skip the first drop dark frames, using only the following ones
                var fromIdx = drop;
                // and make use of imageCount image of those
                var takeCount = Math.Min(images.Count - fromIdx, imageCount);

                // takeCount is zero or negative when the budget is spent or X-ray frames have
                // already set it to 0. In that case predrop is not cleared either.
                if (takeCount > 0)
                {
                    // We need the images to physically reside in a continous array
                    var dcStack = new BasicImageStack<ushort, ProjectionImage<ushort>, IProjectionImage<ushort>>(
                        images.Skip(fromIdx).Take(takeCount), true);

                    // Any new X ray prj has to be aware that predrop already happened
                    _dcPreDrop = 0;

                    // Compute the new mean image with the correction images as input
                    using (var pixelAccessor = dcStack.Lock())
                        _darkcurrCorrectorWrapper.ProcessDarkStack(pixelAccessor);

                    // The budget shrinks by each batch actually used, so later dark segments add
                    // no more than MaxDCImageCount frames in total. Example: 300 minus 3 leaves
                    // 297. Once it reaches 0, takeCount is never positive and further dark frames
                    // are ignored until the next reset.
                    Interlocked.Add(ref _dcPreImageCount, -dcStack.SliceCount);

                    // Release the temporary stack
                    dcStack.Release("ProcessDarkFrames");
                }
            }
            else
            {
                // Reduct the dropped prjs
                Interlocked.Add(ref _dcPreDrop, -images.Count);
            }
        }

        /// <summary>
        ///     Corrects the given prjs using the existing dc correction images.
        /// </summary>
        /// <param name="images"> The xray prj to correct </param>
        private void ProcessXRayFrames(IReadOnlyCollection<IProjectionImage<ushort>> images)
        {
            // Normal projection.
            // So reset the preImageCounter to zero if something changed
            Interlocked.Exchange(ref _dcPreImageCount, 0);

            // Create a _copy_, because otherwise the original stack is _pipeline-wide_ changed...
            var newStack = new BasicImageStack<ushort, ProjectionImage<ushort>, IProjectionImage<ushort>>(images, true);

            // Correction writes into the copy's pixels while it is locked. The incoming frames are
            // left untouched.
            using (var pixelAccessor = newStack.Lock())
                _darkcurrCorrectorWrapper.ProcessXRayStack(pixelAccessor);

            // The cast drops any fractional part of the float Offset, so 12.7 becomes 12.
            foreach (var prj in newStack.GetSlices())
                prj.Offset = (ushort) _darkcurrParams.Offset;

            // Forward it
            ForwardDataObject(newStack);
        }

        private DarkCurrentCorrectorWrapper _darkcurrCorrectorWrapper;
        private DarkCurrentCorrectorParameter _darkcurrParams;

        private int _dcPreDrop;
        private int _dcPreImageCount;

        private ImageSectioning<ushort> _imageSectioning;

        /// <summary>
        ///     Initializes the component
        /// </summary>
        public override void Initialize(string name, System.Xml.Linq.XElement xmlConfig,
            DPMetaDataStorage globalMetaData)
        {
            base.Initialize(name, xmlConfig, globalMetaData,workerCount: -1, timeOut: 1000);

            // Load the parameters from the Params part in the pipeline configuration
            _darkcurrParams = DeserializeParams<DarkCurrentCorrectorParameter>(xmlConfig, true);

            // These are the same starting values that SwitchPartialImage restores for every new
            // partial image.
            _dcPreDrop = _darkcurrParams.PreDrop;
            _dcPreImageCount = _darkcurrParams.MaxDCImageCount;

            // Initialize parts which need to stay during the whole pipeline
            _imageSectioning = new ImageSectioning<ushort>(150);
            // ProcessSegment runs for each segment raised during Add and Finish calls.
            _imageSectioning.NextSegment += ProcessSegment;

            _darkcurrCorrectorWrapper = new DarkCurrentCorrectorWrapper();

            OnInitialized();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // This is also reached after FinishAction has already disposed the wrapper. The
                // by-ref helper is used at both places.
                MiscStaticTools.SafeDispose(ref _darkcurrCorrectorWrapper);
            }

            base.Dispose(disposing);
        }

        #region Implementation of BasicDPComponent

        /// <summary>
        ///     Filters incoming data objects. Only IProjectionImages and IProjectionStacks are processed.
        /// </summary>
        /// <param name="dataObject"> Data object to be tested </param>
        /// <returns> Status of the object </returns>
        protected override FilterDataObjectResultType FilterDataObject(object dataObject)
        {
            // we accept projection (stacks) only
            if (MiscStaticTools.IsImageOrStack<ushort, IProjectionImage<ushort>>(dataObject))
                return FilterDataObjectResultType.PROCESSOBJECT;

            return FilterDataObjectResultType.OMIT_OBJECT;
        }

        /// <summary>
        ///     Entry point for data object processing. Performs a type check on the incoming data object and passes it to the image sectioning
        /// </summary>
        /// <param name="dataObject"> Data object to be processed </param>
        protected override void ProcessDataObjectAction(object dataObject)
        {
            // The incoming object is released even when sectioning throws or the type is rejected.
            try
            {
                if (dataObject is IProjectionImage<ushort> prj)
                    _imageSectioning.Add(prj);
                else if (dataObject is IImageStack<ushort, IProjectionImage<ushort>> stack) 
                    _imageSectioning.Add(stack);
                else
                    throw new ArgumentException("Object is neither stack nor image");
            }
            finally
            {
                (dataObject as IDPDataObject)?.Release("ProcessDataObjectAction");
            }
        }

        /// <summary>
        ///     Clean up
        /// </summary>
        protected override void FinishAction()
        {
            try
            {
                // Finish comes before the wrapper is disposed, because flushing can still raise
                // NextSegment events that use the wrapper.
                _imageSectioning.Finish();

                // Clean up all resources
                MiscStaticTools.SafeDispose(ref _darkcurrCorrectorWrapper);
            }
            catch (Exception e)
            {
                // Errors here are reported rather than rethrown, so base.FinishAction still runs.
                OnError(e, LogLevel.FATAL, GetTranslator().GENERAL_INTERNALERROR);
            }

            base.FinishAction();
        }

        #endregion
    }
}
