/*
 * Forward-projects a float volume onto projection images and passes the filled projections on down
 * the pipeline. Single projection images and image stacks go through HandleImageStack and are
 * queued in _projectionData. The volume goes through HandleVolume, which picks a CPU or GPU
 * projector, builds _wrapper from the volume's size and loads the volume into it. Stacks that
 * arrive after the volume are projected at once, and those that arrived earlier wait until
 * FinishAction. If a volume came but no projections did, FinishAction makes empty stub projections
 * from the stored projection matrices. FinishAction also releases the wrapper and the GPU lock.
 */
using Evvovik.DataProcessing.Base.ComponentTypes;
using Evvovik.DataProcessing.Base.DataTypes;
using Evvovik.DataProcessing.Base.Definitions;
using Evvovik.DataProcessing.Base.Exceptions;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DataProcessing.Tools.CommonUtils;
using Evvovik.DataProcessing.Tools.DPMetaDataStorage;
using Evvovik.DataProcessing.Tools.ProjectionMatrixStorage;
using Evvovik.DataProcessing.Tools.RCUCommon;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Xml.Linq;

namespace Evvovik.DataProcessing.Plugins.ForwardProjector
{
    /// <summary>
    /// implements a forward projector plugin.
    /// </summary>
    /// <seealso cref="Evvovik.DataProcessing.Base.ComponentTypes.BasicDPComponentTQ" />
    /// <seealso cref="Evvovik.DataProcessing.Base.ComponentTypes.IPostFilter" />
    [DPComponent(ComponentType = typeof(ForwardProjector), ReqVersion = 1, OverwritesInput = false, UseGpu = GPU_OPTIONS.Optional, AcceptImageStack = true)]
    public class ForwardProjector : BasicDPComponentTQ, IPostFilter
    {
        /// <summary>
        /// Forward projector parameter
        /// </summary>
        private ForwardProjectorParameter _parameter;
        /// <summary>
        /// Forward projector wrapper object
        /// </summary>
        private ForwardProjectorWrapper _wrapper;

        /// <summary>
        /// List of image stacks that contain the projections created <see cref="ForwardProjectorWrapper"/> .
        /// </summary>
        private IList _projectionData;

        /// <summary>
        /// Did we already process the volume?
        /// </summary>
        private bool _volReceived;

        /// <summary>
        /// Has the projections to be computed already been received?
        /// </summary>
        private bool _projsReceived;

        /// <inheritdoc/>
        public override void Initialize(string name, XElement xmlConfig, DPMetaDataStorage globalMetaData)
        {
            base.Initialize(name, xmlConfig, globalMetaData);

            // Parameters must be read before OnInitialized, because every later step reads the
            // projector type, ROI fractions, packet size, index offset and subsampling factor from
            // _parameter.
            _parameter = DeserializeParams<ForwardProjectorParameter>(xmlConfig, true);

            OnInitialized();
        }

        /// <inheritdoc/>
        protected override FilterDataObjectResultType FilterDataObject(object dataObject)
        {
            // Only float projections and float volumes are handled directly; any other element
            // type falls through to the stack check or is forwarded unchanged.
            if (dataObject is IProjectionImage<float> || dataObject is IVolume<float>)
            {
                return FilterDataObjectResultType.PROCESSOBJECT;
            }
            if (MiscStaticTools.IsImageStack(dataObject))
            {
                return FilterDataObjectResultType.PROCESSOBJECT;
            }
            return FilterDataObjectResultType.FORWARD;
        }

        /// <inheritdoc/>
        protected override void ProcessDataObjectAction(object dataObject)
        {
            if (dataObject is IProjectionImage<float> image)
            {
                // A single projection is wrapped in a one-slice stack so it takes the same path as
                // stacks; claim is false, so the stack takes over the image's reference.
                var stack = new BasicImageStack<float, ProjectionImage<float>, IProjectionImage<float>>(new[] { image }, claim: false);
                // Routing through the stack path means single images are queued and split exactly
                // like stacks.
                HandleImageStack(stack);
            }
            else if (dataObject is IVolume<float> volume)
            {
                Logger.Info("received IVolume<float>");
                HandleVolume(volume);
            }
            else if (MiscStaticTools.IsImageStack(dataObject))
            {
                dynamic d = dataObject;
                // The dynamic cast makes the runtime pick the generic HandleImageStack with
                // TSliceType taken from the stack's actual type, which static typing of object
                // cannot do.
                HandleImageStack((dynamic)d);
            }
        }

        private void HandleImageStack<TSliceType>(IImageStack<float, TSliceType> imageStack)
        {
            if (_projectionData == null)
            {
                // The list's element type is fixed by the slice type of the first stack received.
                _projectionData = new List<IImageStack<float, TSliceType>>();
            }
            _projectionData.Add(imageStack);

            _projsReceived = true;
            // With the volume already loaded the queue is projected at once; otherwise it waits
            // for FinishAction, which projects whatever is still queued.
            if (_volReceived)
            {
                // The dynamic call lets the runtime bind the list's concrete
                // List<IImageStack<float, TSliceType>> type to ForwardProjectStackSplit's generic
                // parameter.
                ForwardProjectStackSplit((dynamic)_projectionData);
                // Clearing keeps stacks that are already projected from being projected again in
                // FinishAction.
                _projectionData.Clear();
            }
        }

        /// <summary>
        /// Handles the volume.
        /// </summary>
        /// <param name="volume">The volume.</param>
        private void HandleVolume(IVolume<float> volume)
        {
            //check for GPU-switch and eventually disable GPGPU usage if FPType == GPU
            bool gpuDisabled = GetMetaData<bool>("Global_GPU_Disabled", -1, false);
            // Only the two GPU projector types need the shared GPU lock; any other type runs
            // without it.
            bool isGpuRequested = new ForwardProjectorType[] { ForwardProjectorType.JOSEPH_AMP, ForwardProjectorType.JOSEPH_OPENCL }.Contains(_parameter.FPType);

            if (gpuDisabled && isGpuRequested)
            {
                Logger.Warn("GPU Disabled by global switch, using CPU instead");
                // Changing _parameter.FPType lasts for the rest of this component's life, so the
                // wrapper built below is a CPU one.
                _parameter.FPType = ForwardProjectorType.JOSEPH_CPU;
            }
            else if (isGpuRequested)
            {
                Logger.Info("Waiting for GPU Lock");
                // Waiting here can block until another component frees the GPU; cancelling the
                // token gives up and falls back to the CPU.
                if (AcquireGPULock(GetCancellationToken()))
                {
                    Logger.Info("locked GPU");
                }
                else
                {
                    Logger.Warn("Error while querying GPU Lock, using CPU instead");
                    _parameter.FPType = ForwardProjectorType.JOSEPH_CPU;
                }
            }

            // The wrapper is sized from the volume, so projections can only be made after a volume
            // has been handled.
            _wrapper = new ForwardProjectorWrapper(_parameter.FPType, volume.Width, volume.Height, volume.SliceCount);
            using (IPixelAccessor<float> lockFp = volume.Lock())
            {
                _wrapper.SetVolume(lockFp, volume);
            }
            // The component's reference to the volume is released once the pixel lock has been
            // disposed.
            volume.Release("HandleVolume");
            _volReceived = true;
        }


        /// <summary>
        /// Waits for the shared GPU lock until it is held or the token is cancelled. A lock this thread
        /// already holds counts as acquired.
        /// </summary>
        private bool AcquireGPULock(CancellationToken token)
        {
            // IsEntered is checked first so that a lock this thread already holds ends the loop at
            // once. The 100 ms TryEnter timeout means cancellation is checked roughly ten times a
            // second.
            while (!Monitor.IsEntered(GPU_LOCK) && !Monitor.TryEnter(GPU_LOCK, 100))
            {
                if (token.IsCancellationRequested)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Forwards the project stack split.
        /// </summary>
        /// <typeparam name="TSliceType">the type of the slice type.</typeparam>
        /// <param name="stackList">the stack list.</param>
        private void ForwardProjectStackSplit<TSliceType>(List<IImageStack<float, TSliceType>> stackList)
        {
            if (stackList != null && stackList.Count > 0)
            {
                Logger.Info($"Projecting {stackList.Count} ImageStacks");
                foreach (IImageStack<float, TSliceType> stack in stackList)
                {
                    // get a writeable instance of the incoming image stack
                    IImageStack<float, TSliceType> stackInstance = stack.GetWriteableInstance() as IImageStack<float, TSliceType>;
                    // The incoming stack is released as soon as the writeable instance exists; all
                    // later work uses stackInstance.
                    stack.Release("ForwardProjectStackSplit");
                    // A PacketSize of zero or less turns splitting off. For example, 250 slices
                    // with PacketSize 100 become packets of 100, 100 and 50 slices, starting at 0,
                    // 100 and 200.
                    if (this._parameter.PacketSize > 0 && stackInstance.SliceCount > this._parameter.PacketSize)
                    {
                        Logger.Info($"Splitting stack with {stackInstance.SliceCount} images into smaller stacks with {this._parameter.PacketSize} images");
                        for (int i = 0; i < stackInstance.SliceCount; i += this._parameter.PacketSize)
                        {
                            // Math.Min trims the last packet to the slices that remain.
                            int sliceCount = Math.Min(this._parameter.PacketSize, stackInstance.SliceCount - i);
                            IImageStack<float, TSliceType> packet = stackInstance.Create(stackInstance.GetSliceSegment(i, sliceCount));
                            Logger.Info($"Projecting slice {i} to {i + sliceCount}");
                            ProjectStack(packet);
                        }
                        // In the split branch the packets are forwarded, not stackInstance itself,
                        // so it is released here; in the other branch the instance itself is
                        // forwarded.
                        stackInstance.Release("ForwardProjectStackSplit");
                    }
                    else
                    {
                        ProjectStack(stackInstance);
                    }
                }
            }
        }

        /// <summary>
        /// Projects the stack <see cref="ForwardProjectorWrapper"/> .
        /// </summary>
        /// <typeparam name="TSliceType">The type of the slice type.</typeparam>
        /// <param name="stack">the stack.</param>
        private void ProjectStack<TSliceType>(IImageStack<float, TSliceType> stack)
        {
            int projWidth = stack.Width;
            int projHeight = stack.Height;
            IRoi roi = new BasicRoi(0, 0, projWidth, projHeight);
            // The ROI fractions are scaled by the projection size and truncated. For example, a
            // height of 1000 with start 0.1 and stop 0.9 gives Y = 100 and Height = 800.
            roi.Y = (int)(_parameter.RowROINormalizedStart * projHeight);
            roi.Height = (int)(_parameter.RowROINormalizedStop * projHeight) - roi.Y;
            roi.X = (int)(_parameter.ColROINormalizedStart * projWidth);
            roi.Width = (int)(_parameter.ColROINormalizedStop * projWidth) - roi.X;

            IProjectionMatrix[] matrices = new IProjectionMatrix[stack.SliceCount];
            for (int i = 0; i < stack.SliceCount; i++)
            {
                // Each slice has to be an IProjectionInfo carrying its own projection matrix, and
                // the matrices stay in slice order for the projector.
                var slice = stack.GetSlice(i) as IProjectionInfo;
                matrices[i] = slice.ProjectionMatrix;
                // IndexOffset shifts the index of every forwarded projection; this also changes
                // indices of stub projections, which begin at 0.
                slice.Index += _parameter.IndexOffset;
            }

            using (IPixelAccessor<float> lockStack = stack.Lock())
            {
                // project the image
                _wrapper.ForwardProject(lockStack, matrices, roi, _parameter.SubSampFactor);
            }

            // forward the projection
            ForwardDataObject(stack);
        }

        /// <inheritdoc/>
        protected override void FinishAction()
        {
            Logger.Info("FinishAction()");

            if (_volReceived)
            {
                if (!_projsReceived)
                {
                    Logger.Warn("No projections received, querying projection matrices and filling with stub projections");
                    // Blocking on Result makes FinishAction wait synchronously for the matrix
                    // storage.
                    ProjectionMatrixStorage projStorage = this.GetProjectionMatrixStorageAsync(GetCancellationToken()).Result;

                    // Without real projections, the first image's ROI from metadata is the only
                    // source for the stub image size.
                    IRoi roi = (IRoi)GetMetaData("FirstImageROI", -1);
                    if (roi == null)
                    {
                        // A missing ROI is fatal, and resources are freed here because this path
                        // returns early.
                        OnError(new DataProcessingException("No Projections received and no ROI set in metadata, unable to do forward projection without information"), LogLevel.FATAL, GetTranslator().GENERAL_METADATA_MISSING);
                        _wrapper?.Release();
                        MiscStaticTools.SafeDispose(ref _wrapper);
                        ReleaseGPULock();
                        base.FinishAction();
                        return;
                    }

                    // Frame size comes from device metadata, falling back to ROI dimensions when
                    // that metadata is absent.
                    int width = GetMetaData<int>("DeviceFrameWidth", -1, roi.Height);
                    int height = GetMetaData<int>("DeviceFrameHeight", -1, roi.Width);

                    // The stub stack holds one slice for each generated projection matrix.
                    var returnStack = new BasicImageStack<float, ProjectionImage<float>, IProjectionImage<float>>(height, width, projStorage.GeneratedCount);
                    int index = 0;
                    foreach (IProjectionMatrix matrix in projStorage.GetMatrices())
                    {
                        var img = new ProjectionImage<float>(height, width);
                        // Stub indices run from 0 in matrix order, before ProjectStack adds
                        // IndexOffset.
                        img.Index = index;
                        img.TotalProjections = projStorage.GeneratedCount;
                        img.Roi = new BasicRoi(roi);
                        img.ProjectionMatrix = matrix;

                        returnStack.SetSlice(index, img);
                        index++;
                    }


                    // No stack was ever queued on this path, so the list is created here with the
                    // stub slice type.
                    if (_projectionData == null)
                    {
                        _projectionData = new List<IImageStack<float, IProjectionImage<float>>>();
                    }
                    _projectionData.Add(returnStack);
                }

                // Projects every stack that arrived before the volume, or the stub stack. If all
                // stacks were already projected on arrival, the cleared list projects nothing.
                ForwardProjectStackSplit((dynamic)_projectionData);
                _projectionData.Clear();
            }
            else
            {
                // With no volume there is nothing to project through, so queued projections are
                // not forwarded.
                OnError(new DataProcessingException("No volume received for forward projection"), LogLevel.FATAL, GetTranslator().GENERAL_INTERNALERROR);
            }

            // The wrapper and GPU lock are freed on every path; a missing ROI frees them before
            // its early return.
            _wrapper?.Release();
            // SafeDispose takes the field by ref, so it works on _wrapper itself rather than on a
            // copy of the reference.
            MiscStaticTools.SafeDispose(ref _wrapper);

            ReleaseGPULock();

            Logger.Info("FinishAction() finished");
            base.FinishAction();
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        /// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Managed members are disposed only on an explicit Dispose call, not during
                // finalization.
                DisposeMembers();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Disposes the members.
        /// </summary>
        private void DisposeMembers()
        {
            // The wrapper is the only member disposed here; FinishAction normally releases it
            // first.
            MiscStaticTools.SafeDispose(ref _wrapper);
        }
    }
}
