/*
 * Gathers one float volume and a set of float projections, then runs metal artifact detection and
 * correction over them once the recording ends. FilterDataObject admits float volumes, float or
 * ushort projections and image stacks. ProcessDataObjectAction then stores the volume or appends
 * projections to a shared list, converting ushort images to float and unpacking stacks.
 * FinishAction waits for the recording end and checks that the exposure terminated OK and that the
 * data are usable. It then hands parameters, projection matrices, ROIs and writeable projections
 * to the wrapper, and forwards the projections as a stack plus a voxel mask object. Initialize
 * must run before any data arrives, since it creates the list and the wrapper.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Xml.Linq;
using Evvovik.Acquisition.Common.Defines;
using Evvovik.DataProcessing.Base.ComponentTypes;
using Evvovik.DataProcessing.Base.DataTypes;
using Evvovik.DataProcessing.Base.Definitions;
using Evvovik.DataProcessing.Base.Exceptions;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DataProcessing.Plugins.MetalArtifactReduction.Common;
using Evvovik.DataProcessing.Tools.CommonUtils;
using Evvovik.DataProcessing.Tools.DPMetaDataStorage;
using Evvovik.DataProcessing.Tools.RCUCommon;

namespace Evvovik.DataProcessing.Plugins.MetalArtifactReduction.DetectionAndCorrection
{
    /// <summary>
    /// State is built up across calls: the volume and projections are filled while objects stream
    /// in and are consumed once in FinishAction.
    /// </summary>
    [DPComponent(ComponentType = typeof(DetectionAndCorrection), ReqVersion = 1, OverwritesInput = false, AcceptImageStack = true)]
    public class DetectionAndCorrection : BasicDPComponentTQ, IExtractor
    {
        /// <summary>
        /// Only the first volume received is kept; SetVolume reports any later one as an error.
        /// </summary>
        private IVolume<float> _volume;
        /// <summary>
        /// Kept in arrival order, so index i matches the i-th projection matrix and ROI built in
        /// DetectAndCorrect.
        /// </summary>
        private List<IProjectionImage<float>> _projections;
        private DetectionAndCorrectionWrapper _wrapper;
        private DetectionAndCorrectionParameter _parameter;

        public override void Initialize(string name, XElement xmlConfig, DPMetaDataStorage globalMetaData)
        {
            // Disposes a wrapper left from an earlier initialization before a new one is created,
            // so re-initializing does not leak it.
            MiscStaticTools.SafeDispose(ref _wrapper);
            base.Initialize(name, xmlConfig, globalMetaData);

            // Parameters are only read here and are passed to the wrapper in FinishAction just
            // before correction.
            _parameter = DeserializeParams<DetectionAndCorrectionParameter>(xmlConfig, true);

            _projections = new List<IProjectionImage<float>>();
            _wrapper = new DetectionAndCorrectionWrapper();
            OnInitialized();
        }

        public override void Stop()
        {
            base.Stop();

            DisposeMembers();

            OnStopped();

            Logger.Debug("Stop complete");
        }

        /// <summary>
        /// Anything outside these four kinds is omitted, so ProcessDataObjectAction only has to
        /// branch on them.
        /// </summary>
        protected override BasicDPComponent.FilterDataObjectResultType FilterDataObject(object dataObject)
        {
            if (dataObject is IVolume<float>)
            {
                return BasicDPComponent.FilterDataObjectResultType.PROCESSOBJECT;
            }
            if (dataObject is IProjectionImage<float>)
            {
                return BasicDPComponent.FilterDataObjectResultType.PROCESSOBJECT;
            }
            if(dataObject is IProjectionImage<ushort>)
            {
                return BasicDPComponent.FilterDataObjectResultType.PROCESSOBJECT;
            }
            if(MiscStaticTools.IsImageStack(dataObject))
            {
                return BasicDPComponent.FilterDataObjectResultType.PROCESSOBJECT;
            }
            return BasicDPComponent.FilterDataObjectResultType.OMIT_OBJECT;
        }

        protected override void ProcessDataObjectAction(object dataObject)
        {
            // A float volume is tested first; an object that matches no branch is ignored.
            var volume = dataObject as IVolume<float>;
            if (volume != null)
            {
                SetVolume(volume);
            }
            else
            {
                var projection = dataObject as IProjectionImage<float>;
                if (projection != null)
                {
                    _projections.Add(projection);
                }
                else
                {
                    var projectionushort = dataObject as IProjectionImage<ushort>;
                    if (projectionushort != null)
                    {
                        // The ushort original is released right after conversion because only the
                        // float copy is stored.
                        var projFloat = ImageGenericConverter.ConvertImage<ushort, float>(projectionushort) as IProjectionImage<float>;
                        projectionushort.Release(nameof(ProcessDataObjectAction));
                        _projections.Add(projFloat);
                    }
                    else if (MiscStaticTools.IsImageStack(dataObject))
                    {
                        // The dynamic cast lets the runtime bind the generic HandleImageStack to
                        // the stack's actual type arguments.
                        HandleImageStack((dynamic)dataObject);
                    }
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                DisposeMembers();
            }

            base.Dispose(disposing);
        }

        private void DisposeMembers()
        {
            MiscStaticTools.SafeDispose(ref _wrapper);
        }

        private void HandleImageStack<T, TSliceType>(IImageStack<T, TSliceType> imagestack)
        {
            // Float slices are claimed because the stack itself is released at the end; ushort
            // slices are converted instead, and slices of other types are skipped.
            foreach (var slice in imagestack.GetSlices())
            {
                var projFloat = slice as IProjectionImage<float>;
                if (projFloat != null)
                {
                    projFloat.Claim(nameof(HandleImageStack));
                    _projections.Add(projFloat);
                }
                else if (slice is IProjectionImage<ushort>)
                {
                    var projushort = slice as IProjectionImage<ushort>;
                    projFloat = ImageGenericConverter.ConvertImage<ushort, float>(projushort) as IProjectionImage<float>;
                    _projections.Add(projFloat);
                }
            }
            imagestack.Release(nameof(HandleImageStack));
        }

        private void SetVolume(IVolume<float> volume)
        {
            // A second volume triggers an error, but the first one stays in place and processing
            // continues.
            if (_volume != null)
            {
                var errorMsg = new DataProcessingException("Received more than one volume");
                OnError(errorMsg, LogLevel.ERROR, this.GetTranslator().GENERAL_INTERNALERROR);
                return; //Only process first volume
            }

            Interlocked.Exchange(ref _volume, volume);
        }

        private void DetectAndCorrect()
        {
            if (_wrapper is null)
            {
                throw new InvalidOperationException($"{nameof(DetectAndCorrect)}: wrapper missing");
            }

            // Matrices and ROIs are captured from the original projections before those are
            // swapped for writeable instances; all three arrays share the same index order.
            var projection_matrices = new IProjectionMatrix[_projections.Count];
            var rois = new IRoi[_projections.Count];
            for (var i = 0; i < _projections.Count; i++)
            {
                projection_matrices[i] = _projections[i].ProjectionMatrix;
                rois[i] = ((IImageInfo)_projections[i]).Roi;
            }

            var writeableProjections = new List<IProjectionImage<float>>(_projections.Count);
            foreach (var projection in _projections)
            {
                // Each original is released once its writeable instance is taken, so the list
                // holds only the writeable copies afterwards.
                writeableProjections.Add((IProjectionImage<float>)projection.GetWriteableInstance());//no lock required, already owned
                projection.Release(nameof(DetectAndCorrect)); //Release old instance
            }

            _projections = writeableProjections; //Exchange entries

            // The pixel accessor and the volume lock are both disposed when the wrapper call
            // returns or throws.
            using (var inputProjection = new PixelAccessorArray<float>(_projections))
            {
                using (var volation = _volume.Lock())
                {
                    _wrapper.DetectAndCorrect(volation, _volume, projection_matrices, rois, inputProjection);
                    return;
                }
            }
        }

        private bool CheckReceivedData()
        {
            var allDataReceived = true;
            // Three failure cases are possible: no volume, a complete volume with no projections,
            // or an incomplete volume; each reports a warning and returns false.
            if (_volume == null)
            {
                var errorMsg = new DataProcessingException($"No volume has been received");
                OnError(errorMsg, LogLevel.WARN, String.Format("{0}", this.GetTranslator().MAR_DEACIVATED));
                allDataReceived = false;
            }
            else
            {
                // A Complete value above zero counts as complete; zero or negative falls to the
                // incomplete branch.
                if (_volume.VolParameter.Complete > 0)
                {
                    if (_projections.Count == 0)
                    {
                        var errorMsg = new DataProcessingException($"No projections were received.");
                        OnError(errorMsg, LogLevel.WARN, String.Format("{0}", this.GetTranslator().MAR_DEACIVATED));
                        allDataReceived = false;
                    }
                }
                else
                {
                    var errorMsg = new DataProcessingException($"Volume is incomplete.");
                    OnError(errorMsg, LogLevel.WARN, String.Format("{0}", this.GetTranslator().MAR_DEACIVATED));
                    allDataReceived = false;
                }

            }

            return allDataReceived;
        }

        protected override void FinishAction()
        {
            try
            {
                // Blocks on the recording-end result; a null result is handled like an incomplete
                // exposure below.
                var recEnd = this.GetRecordingEndAsync(GetCancellationToken(), 500).Result;
                // Created up front so a mask object is forwarded even when correction is skipped,
                // in which case its Data stays unset.
                var voxelMaskData = new VoxelMaskData();

                // Correction runs only for a recording that terminated OK and passed
                // CheckReceivedData; every other path still forwards data.
                if (recEnd != null && recEnd.Dose.TerminationState == P2K_TAKE_TERMINATION_STATE.P2K_TERMINATION_OK)
                {
                    if (CheckReceivedData())
                    {
                        this.OnProgress(0.1);
                        try
                        {
                            _wrapper.SetParameter(_parameter);
                            DetectAndCorrect();
                            voxelMaskData.Data = _wrapper.GetVoxelMaskBlob();
                        }
                        catch (Exception e)
                        {
                            // A failure inside the wrapper is downgraded to a warning, and
                            // forwarding continues with the projections as they stand.
                            OnError(e, LogLevel.WARN, string.Format("{0} {1}", this.GetTranslator().MAR_DEACIVATED, this.GetTranslator().MAR_TOOMUCHMETAL));
                        }
                    }
                }
                else
                {
                    var errorMsg = new DataProcessingException($"Exposure incomplete.");
                    OnError(errorMsg, LogLevel.WARN, String.Format("{0}", this.GetTranslator().MAR_DEACIVATED));
                }

                ((IDPDataObject)_volume)?.Release(nameof(FinishAction));
                // The volume is released above and the field cleared, so a later run starts
                // without a stored volume.
                _volume = null;

                var projections = new BasicImageStack<float, ProjectionImage<float>, IProjectionImage<float>>(_projections, false);
                _projections.Clear();
                _projections = null;

                //Forward metaData
                ForwardDataObject(projections);
                // Downstream receives the projection stack first, then the mask, then the
                // data-complete signal.
                ForwardDataObject(voxelMaskData);

                ForwardDataComplete();
            }
            catch (Exception e)
            {
                // On an exception the method returns here, skipping the resets and wrapper
                // disposal below.
                OnError(e, LogLevel.ERROR, this.GetTranslator().GENERAL_INTERNALERROR);
                return;
            }
            // After a normal finish the wrapper is disposed, so another run needs Initialize to
            // create a new one.
            _volume = null;
            _projections = null;
            DisposeMembers();
        }
    }
}
