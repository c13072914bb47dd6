/*
 * Reconstructs a cone-beam volume, or chosen slices of it, from projection images by pushing them
 * into a native filtered back-projection wrapper. InitActionAsync runs first. It settles the
 * back-projector type, falling back to CPU when the GPU is disabled or its lock is not obtained.
 * It then builds the volume geometry and the wrapper, and computes the rotation center, covered
 * angle range and origin. ProcessDataObjectAction pushes each projection or image stack into the
 * wrapper and counts projections in _finishedProjections. FinishAction reads the result back,
 * scales it by covered angle over that count, forwards slices or a whole volume, and disposes the
 * wrapper and memory-pressure handle.
 */
using Microsoft.CSharp.RuntimeBinder;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using Evvovik.Acquisition.Common.Defines;
using Evvovik.Acquisition.Common.Defines.DataProcessing;
using Evvovik.Acquisition.Common.Defines.Media;
using Evvovik.DataProcessing.Base.ComponentTypes;
using Evvovik.DataProcessing.Base.DataTypes;
using Evvovik.DataProcessing.Base.Definitions;
using Evvovik.DataProcessing.Base.Exceptions;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DataProcessing.Tools.CommonUtils;
using Evvovik.DataProcessing.Tools.DPMetaDataStorage;
using Evvovik.DataProcessing.Tools.RCUCommon;

namespace Evvovik.DataProcessing.Plugins.FBPRCU
{
    /// <summary>
    /// Filtered Back Projection Reconstructor Cone Beam
    /// </summary>
    [DPComponent(ComponentType = typeof(FBPRCU),
        ReqVersion = 1,
        OverwritesInput = false,
        AcceptImageStack = true,
        UseGpu = GPU_OPTIONS.Optional)]
    public class FBPRCU : BasicDPComponentTQ, IRCU
    {
        #region Fields
        /// <summary>
        /// Created in InitWrapperAndVolumeParameter from the recording begin data; supplies default
        /// volume geometry, the origin recalculation and the incisal point attached to a full
        /// volume.
        /// </summary>
        private ConeBeamRCUCommon _common;
        private FBPRCUWrapper _FBPRCUWrapper;
        /// <summary>
        /// Memory-pressure registration sized to the float volume; set only for the CPU
        /// back-projector types and disposed in FinishAction.
        /// </summary>
        private IDisposable _memoryPressureDisposable;

        /// <summary>
        /// Both stay -1 after Initialize so that InitActionAsync takes width and height from the
        /// first image it sees.
        /// </summary>
        private int _projectionHeight;
        private int _projectionWidth;

        private FBPRCUParameter _rcuParams;
        private RecordingBeginV2 _recordingBegin;

        /// <summary>
        /// Null until InitActionAsync derives it; both InitActionAsync and FinishAction substitute
        /// zeros when no rotation center is available.
        /// </summary>
        private double[] _rotCenter;

        private VolumeParameter _volParameter;
        /// <summary>
        /// Grows by one per projection or by the slice count per stack; FinishAction divides the
        /// angle range by it.
        /// </summary>
        private int _finishedProjections;

        /// <summary>
        /// Covered angle range in radians, as InitActionAsync logs it multiplied by 180/π as
        /// degrees.
        /// </summary>
        private float _angleRange;
        #endregion

        #region Public Methods

        #region Overrides of BasicDPComponent
        /// <summary>
        /// Initializes the specified XML configuration.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="xmlConfig">The XML configuration.</param>
        /// <param name="globalMetaData">The global storage.</param>
        public override void Initialize(string name, XElement xmlConfig, Evvovik.DataProcessing.Tools.DPMetaDataStorage.DPMetaDataStorage globalMetaData)
        {
            base.Initialize(name, xmlConfig, globalMetaData);

            // The second argument is passed as true; the resulting object is later changed in
            // InitActionAsync (type, interpolation, sizes, origin) before the wrapper is
            // initialized with it.
            _rcuParams = DeserializeParams<FBPRCUParameter>(xmlConfig,true);
            _projectionWidth = -1;
            _projectionHeight = -1;
            _rotCenter = null;

            OnInitialized();
        }

        protected override FilterDataObjectResultType FilterDataObject(object dataObject)
        {
            // Single projections and image stacks are reconstructed; any other object is forwarded
            // unchanged.
            return ((dataObject is IProjectionInfo) || dataObject.IsImageStack())
                ? FilterDataObjectResultType.PROCESSOBJECT
                : FilterDataObjectResultType.FORWARD;
        }

        protected override void FinishAction()
        {
            // The wrapper must finish back-projection before any slice is read from it below.
            _FBPRCUWrapper.Finish();

            var rotCenterForMetaData = _rotCenter;
            // A missing rotation center is logged as a warning and replaced by zeros so the
            // metadata can still be written.
            if (rotCenterForMetaData == null)
            {
                OnError(
                    new DataProcessingException("FinishProcessing: Rotation Center is null"),LogLevel.WARN,
                    GetTranslator().GENERAL_INITIALIZATION);

                Logger.Warn("FinishProcessing: Trying some default values for RotationCenter");
                rotCenterForMetaData = new[] {0.0, 0.0, 0.0};
            }

            // Each voxel is scaled by angle per projection; for example, a range of π with 360
            // pushed projections gives about 0.0087.
            var normalizationFactor = _angleRange / _finishedProjections;
            // A non-empty slice list forwards only those slices; otherwise the whole volume is
            // read and forwarded.
            if (_rcuParams.SliceModeReconstruction != null && _rcuParams.SliceModeReconstruction.Any())
            {
                FinishVolumeSlice(normalizationFactor, rotCenterForMetaData);
            }
            else
            {
                FinishVolume(normalizationFactor, rotCenterForMetaData);
            }

            // The wrapper is released and disposed only after all data has been read out, and the
            // GPU lock is released last.
            _FBPRCUWrapper.Release();

            Logger.Debug("Calling Dispose Wrapper");
            MiscStaticTools.SafeDispose(ref _FBPRCUWrapper);
            MiscStaticTools.SafeDispose(ref _memoryPressureDisposable);
            ReleaseGPULock();
        }

        private void FinishVolumeSlice(float normalizationFactor, double[] rotCenterForMetaData)
        {
            Logger.Info($@"Found {_rcuParams.SliceModeReconstruction.Count} slice entries");
            // The rotation center is stored once and its index is attached to every forwarded
            // slice.
            var rotIndex = SetMetaData("RotationCenter", rotCenterForMetaData, false);
            foreach (var sliceEntry in _rcuParams.SliceModeReconstruction)
            {
                var slicePosition = sliceEntry.SliceNumber;
                IVolumeSlice<float> reconSlice;
                switch (sliceEntry.SliceOrientation)
                {
                    case VolumeSliceOrientation.Axial:
                        // Only positions at or beyond the axis size are replaced by the middle;
                        // for example, slice 500 with VolSizeZ 400 becomes 200.
                        if (slicePosition >= _volParameter.VolSizeZ)
                        {
                            slicePosition = _volParameter.VolSizeZ / 2;
                        }

                        reconSlice = new VolumeSlice<float>(
                            _volParameter.VolSizeX, _volParameter.VolSizeY, slicePosition,
                            VolumeSliceOrientation.Axial)
                        {
                            PixelSize = new PixelSize(_volParameter.VoxelSizeX, _volParameter.VoxelSizeY)
                        };

                        _FBPRCUWrapper.GetAxialSlice(slicePosition, reconSlice);
                        break;
                    case VolumeSliceOrientation.Coronal:
                        if (slicePosition >= _volParameter.VolSizeY)
                        {
                            slicePosition = _volParameter.VolSizeY / 2;
                        }

                        // A coronal slice spans X by Z, so its pixel size uses the X and Z voxel
                        // sizes.
                        reconSlice = new VolumeSlice<float>(
                            _volParameter.VolSizeX, _volParameter.VolSizeZ, slicePosition,
                            VolumeSliceOrientation.Coronal)
                        {
                            PixelSize = new PixelSize(_volParameter.VoxelSizeX, _volParameter.VoxelSizeZ)
                        };
                        _FBPRCUWrapper.GetCoronalSlice(slicePosition, reconSlice);
                        // Coronal and sagittal slices are flipped vertically after reading; axial
                        // slices stay as read.
                        reconSlice.FlipUpDown();
                        break;
                    case VolumeSliceOrientation.Sagittal:
                        if (slicePosition >= _volParameter.VolSizeX)
                        {
                            slicePosition = _volParameter.VolSizeX / 2;
                        }

                        // A sagittal slice spans Y by Z, with matching voxel sizes.
                        reconSlice = new VolumeSlice<float>(
                            _volParameter.VolSizeY, _volParameter.VolSizeZ, slicePosition,
                            VolumeSliceOrientation.Sagittal)
                        {
                            PixelSize = new PixelSize(_volParameter.VoxelSizeY, _volParameter.VoxelSizeZ)
                        };
                        _FBPRCUWrapper.GetSagittalSlice(slicePosition, reconSlice);
                        reconSlice.FlipUpDown();
                        break;
                    default:
                        // Entries with any other orientation are skipped and produce no output.
                        continue;
                }

                Logger.Info($"sliceEntry {sliceEntry.SliceNumber} - sliceOrientation {sliceEntry.SliceOrientation}");

                // Slices carry 32-bit float data, so the bit depth is set before forwarding.
                reconSlice.BitDepth = 32;

                NormalizeSlice(reconSlice, normalizationFactor);
                reconSlice.SetMetaDataIndex("RotationCenter", rotIndex);

                reconSlice.VolumeParameter = _volParameter;

                ForwardDataObject(reconSlice);
            }

        }

        private void FinishVolume(float normalizationFactor, double[] rotCenterForMetaData)
        {
            // The volume uses the same geometry and origin that InitActionAsync pushed into the
            // wrapper.
            var recon = new Volume<float>(_volParameter) {Origin = _volParameter.Origin};
           
            // The status stays at error while slices are read and scaled and turns ready only
            // after every slice has been normalized.
            recon.SetComplete(EVOLUME_STATUS.EVOLUME_ERROR);

            foreach (var slice in recon.GetSlices())
            {
                // Each axial slice is read into the volume's own slice object by its slice number.
                _FBPRCUWrapper.GetAxialSlice(slice.SliceNr, slice);
                slice.BitDepth = 32;
            }

            // Normalization runs as a second pass after all slices have been read from the
            // wrapper.
            foreach (var slice in recon.GetSlices())
            {
                NormalizeSlice(slice, normalizationFactor);
            }

            recon.SetComplete(EVOLUME_STATUS.EVOLUME_READY);

            // The incisal point from the cone-beam helper and the rotation center are stored as
            // metadata and their indices attached to the volume.
            recon.SetMetaDataIndex("IncisalPoint", SetMetaData("IncisalPoint", _common.GetIncisalPoint(), false));
            recon.SetMetaDataIndex("RotationCenter", SetMetaData("RotationCenter", rotCenterForMetaData, false));
            ForwardDataObject(recon);
        }

        private void NormalizeSlice(IVolumeSlice<float> volSlice, float normalizationFactor)
        {
            // Scales the slice's data array in place, so the forwarded slice carries the
            // normalized values.
            var data = volSlice.Data;

            for (var i = 0; i < data.Length; i++)
            {
                data[i] *= normalizationFactor;
            }
        }

        protected override void ProcessDataObjectAction(object dataObject)
        {
            if (dataObject.IsImageStack())
            {
                // The dynamic cast lets the runtime pick the slice type parameter of
                // HandleImageStack from the actual stack object.
                HandleImageStack((dynamic) dataObject);
            }
            else
            {
                // The projection count returned by either handler is not used here.
                HandleImage(dataObject as IProjectionInfo);
            }
        }

        private int HandleImageStack<TSliceType>(IImageStack<float, TSliceType> imagestack)
        {
            // Per-slice arrays indexed like the stack: projection matrix, first ROI row and ROI
            // end row.
            var matrices = new IProjectionMatrix[imagestack.SliceCount];
            var rois = new int[imagestack.SliceCount];
            var roiEnds = new int[imagestack.SliceCount];
            for (var k = 0; k < imagestack.SliceCount; k++)
            {
                var projevent = imagestack.GetSlice(k) as IProjectionInfo;
                var imginfo = projevent as IImageInfo;
                matrices[k] = projevent.ProjectionMatrix;
                rois[k] = imginfo.Roi.Y;
                roiEnds[k] = imginfo.Roi.EndY();
            }


            // The pixel accessor stays locked only while the whole stack is pushed; the using
            // block ends the lock.
            using (var accessor = imagestack.Lock())
            {
                // A failed push is reported as an error, but the slices are still counted below.
                if (!_FBPRCUWrapper.PushPixelAccessor(accessor, matrices, rois, roiEnds))
                {
                    var ex = new DataProcessingException(
                        Logger.Format("FastRCU/ProcessDataObjectTask: PushImageStack"));
                    OnError(ex, LogLevel.ERROR,
                        GetTranslator().GENERAL_INTERNALERROR);
                }
            }

            // The count is updated with Interlocked so that overlapping calls do not lose
            // increments.
            Interlocked.Add(ref _finishedProjections, imagestack.SliceCount);

            // The stack is released after its pixels have been handed to the wrapper.
            imagestack.Release(nameof(HandleImageStack));

            return _finishedProjections;

        }

        private int HandleImage(IProjectionInfo projImageIn)
        {
            var proj = projImageIn as IImageInfo;
            // Only the vertical ROI range is passed to the wrapper together with the projection.
            var roiY = proj.Roi.Y;
            var roiEndY = proj.Roi.EndY();

            if (!_FBPRCUWrapper.PushProjection(projImageIn,
                roiY, roiEndY))
            {
                DataProcessingException ex = new DataProcessingException(
                    Logger.Format("FastRCU/ProcessDataObjectTask: PushProjection failed at projection: {0:D3}",
                        projImageIn.Index));
                OnError(ex, LogLevel.ERROR,
                    GetTranslator().GENERAL_INTERNALERROR);
            }

            // Counted even when the push failed, matching the stack path.
            Interlocked.Increment(ref _finishedProjections);
            return projImageIn.Index;
        }

        protected override async Task<bool> InitActionAsync(object dataObject)
        {
            try
            {
                
                // When the global switch disables the GPU, GPU types become CPU_FAST without
                // waiting for the lock.
                if (GetMetaData<bool>("Global_GPU_Disabled", -1, false))
                {
                    if (new[] {FBPRCUType.GPU_AMP, FBPRCUType.GPU_OPENCL}.Contains(_rcuParams.FbprcuType))
                    {
                        Logger.Warn("GPU Disabled by global switch, using FastCPU instead");
                        _rcuParams.FbprcuType = FBPRCUType.CPU_FAST;
                    }
                }
                else if (new[] {FBPRCUType.GPU_AMP, FBPRCUType.GPU_OPENCL}.Contains(_rcuParams.FbprcuType))
                {
                    Logger.Info("Waiting for GPU Lock");
                    // Waits for the shared lock until the component's token is cancelled; on
                    // failure, processing continues on CPU_FAST.
                    if (await AcquireGPULockAsync(GetCancellationToken()))
                    {
                        Logger.Info("locked GPU");
                    }
                    else
                    {
                        Logger.Warn("Failed to acquire GPU Lock, using FastCPU with NearestNeighbour instead");
                        _rcuParams.FbprcuType = FBPRCUType.CPU_FAST;
                    }

                }

                // CPU_FAST requires rectified projections and forces nearest-neighbour
                // interpolation; both settings are fixed here so the wrapper is initialized with
                // them.
                if (_rcuParams.FbprcuType == FBPRCUType.CPU_FAST)
                {
                    if (!GetMetaData<bool>("RectificationDone", -1, false))
                    {
                        OnError(new ArgumentException("Rectification not done"), LogLevel.ERROR,
                            GetTranslator().FBPRCU_NORECTIFICATION);
                        return false;
                    }

                    _rcuParams.InterpolationMode = InterpolationMode.NEAREST_NEIGHBOUR;
                }

                // The first projection is either the object itself or, for a stack, its first
                // slice.
                IProjectionInfo firstimage = dataObject as IProjectionInfo ?? MiscStaticTools.ExtractFirstSliceFromStack((dynamic) dataObject);
                // The recording begin data must be loaded before InitWrapperAndVolumeParameter,
                // which builds the cone-beam helper from it.
                _recordingBegin = await this.GetRecordingBeginV2Async(GetCancellationToken());

                if (!InitWrapperAndVolumeParameter())
                {
                    return false;
                }

                var imageInfo = firstimage as IImageInfo;

                // Set only once, from the first image, while still -1.
                if (_projectionWidth == -1 || _projectionHeight == -1)
                {
                    _projectionWidth = imageInfo.Width;
                    _projectionHeight = imageInfo.Height;
                }

                var filename = "OriginalRadiatedWidth";
                // Uses the image's OriginalRadiatedWidth metadata and falls back to the ROI width
                // when absent.
                var originalRadiatedWidth = GetMetaData(filename,
                    imageInfo.GetMetaDataIndex(filename), imageInfo.Roi.Width);

                //Update RotCenter, it is no anomaly that the Rotation center depends on the radiated width, in the way of FastRCUCPU
                var matrix = await this.GetProjectionMatrixStorageAsync(GetCancellationToken());
                // The rotation center depends on the projection matrices and the radiated width;
                // it is passed to the wrapper here and again after the origin is computed.
                _rotCenter = this.GetRotationCenter(matrix, originalRadiatedWidth);
                _FBPRCUWrapper.SetRotCenter(_rotCenter);

                // A null center is logged and replaced by zeros, so the angle range and origin
                // below are still computed.
                if (_rotCenter == null)
                {
                    OnError(
                        new DataProcessingException("Rotation Center is null"), LogLevel.WARN,
                        GetTranslator().GENERAL_INITIALIZATION);

                    Logger.Warn("Trying some default values");
                    _rotCenter = new[] {0.0, 0.0, 0.0};
                }

                Logger.Info("RotationCenter {0}, {1}, {2}", _rotCenter[0], _rotCenter[1], _rotCenter[2]);
                // The covered angle comes from the matrix storage relative to the rotation center
                // and becomes the numerator of the normalization factor.
                _angleRange = matrix.GetCoveredAngleRange(_rotCenter);
                Logger.Info("Covered angle range {0} ({1}°)", _angleRange, _angleRange * 180.0 / Math.PI);

                var voxelSizes = new[]
                {_rcuParams.VoxelSizeX, _rcuParams.VoxelSizeY, _rcuParams.VoxelSizeZ};
                var volSizes = new[] {_rcuParams.VolSizeX, _rcuParams.VolSizeY, _rcuParams.VolSizeZ};

                double[] origin = new[] {0.0, 0.0, 0.0};

                // These fallback distances and shift stay in effect when no track data is
                // returned.
                float axisFocusDist = 333;
                float sensorFocusDist = 524;
                float collimatorFocusShift = 2;
                float diaphragmOffset = default;
                // When track data exists, the distances come from its constants and the collimator
                // shift is calculated from the diaphragm and track type.
                var cTrackData = this.GetTrackData(0, false, false);
                if (cTrackData != null)
                {
                    axisFocusDist = cTrackData.GetConstants().GetFocusAxisDist();
                    sensorFocusDist = cTrackData.GetConstants().GetSensorFocusDist();
                    var sensorBottomZMm = Math.Abs(cTrackData.GetConstants().GetSensorBottomZPosition());
                    var useSensorCollimatorSide = CheckPreRequisites.UseSensorCollimatorSide(_recordingBegin,
                        cTrackData.GetProgPars().GetTrackType());
                    CheckPreRequisites.CalcDiaphragmVerticalPosOnDetector(_recordingBegin.Diaphragm,
                        cTrackData.GetConstants(),
                        useSensorCollimatorSide, sensorBottomZMm, out collimatorFocusShift, out diaphragmOffset);
                }

                // K of the first calibrated matrix supplies the vertical term used for the
                // detector bottom.
                matrix.GetCalibratedMatrix(0).CalcKRT(out var K, out var R, out var T);
                var framePaddingY = GetMetaData("FramePaddingY", imageInfo.GetMetaDataIndex("FramePaddingY"), 0);
                // Rows from that term to the padded image height, converted by pixel height; for
                // example, height 600, padding 0, K[7] 300 and pixel height 0.1 give 30.
                var detectorBottom = (imageInfo.Height + framePaddingY - (float) K[7]) * imageInfo.PixelSize.Height;


                // The origin is recomputed from rotation center, detector bottom and focus
                // geometry, replacing the provisional origin set during wrapper initialization.
                _common.ReCalcOrigin(_rotCenter, detectorBottom,
                    axisFocusDist,
                    sensorFocusDist, collimatorFocusShift, out origin, voxelSizes, volSizes);

                // The new origin goes into the volume parameters, the parameter object and the
                // wrapper so that all three match for FinishAction.
                _volParameter.Origin = origin;
                
                _rcuParams.Origin = _volParameter.Origin;
                _FBPRCUWrapper.SetOrigin(_volParameter.Origin);
                _FBPRCUWrapper.SetRotCenter(_rotCenter);

                Logger.Debug($"Volumesize {_volParameter.VolSizeX},{_volParameter.VolSizeY},{_volParameter.VolSizeZ}");
                Logger.Debug($"Voxelsize {_volParameter.VoxelSizeX},{_volParameter.VoxelSizeY},{_volParameter.VoxelSizeZ}");
                Logger.Info("Origin set to {0}, {1}, {2}", _volParameter.Origin[0], _volParameter.Origin[1],
                    _volParameter.Origin[2]);
                
            }
            catch (Exception e)
            {
                // Cancellation exceptions are filtered out; what remains is reported, and
                // initialization fails in either case.
                e = MiscStaticTools.GetExceptionsWithoutCancellation(e);
                if (e != null)
                    OnError(e, LogLevel.ERROR, GetTranslator().GENERAL_INITIALIZATION);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Waits until the shared GPU lock is free or the token is cancelled. The lock is not kept: it is bound to the
        /// waiting thread while FinishAction runs on another, and the stand-in back-projector runs on the CPU.
        /// </summary>
        private Task<bool> AcquireGPULockAsync(CancellationToken token)
        {
            // Polls in 100 ms steps so that a cancelled token ends the wait within about that
            // time.
            while (!Monitor.TryEnter(GPU_LOCK, 100))
            {
                if (token.IsCancellationRequested)
                {
                    return Task.FromResult(false);
                }
            }
            Monitor.Exit(GPU_LOCK);
            return Task.FromResult(true);
        }

        private bool InitWrapperAndVolumeParameter()
        {
            try
            {
                // Configured sizes go in by ref and come back as the cone-beam helper's computed
                // values; the configured ones remain in _rcuParams.
                var vsize = new[] {_rcuParams.VolSizeX, _rcuParams.VolSizeY, _rcuParams.VolSizeZ};
                var voxsize = new[] { _rcuParams.VoxelSizeX, _rcuParams.VoxelSizeY, _rcuParams.VoxelSizeZ};
                float[] origin = null;
                _common = new ConeBeamRCUCommon(_recordingBegin,
                    GetMetaData<string>("DeviceProgram", -1));
                _common.GetVolumeParameter(ref vsize, ref voxsize, out origin);

                // If any one size is zero, all three are replaced; for example, 0x400x400 takes
                // all three computed sizes.
                if (_rcuParams.VolSizeX == 0  || _rcuParams.VolSizeY == 0  || _rcuParams.VolSizeZ == 0 )
                {
                    _rcuParams.VolSizeX = vsize[0];
                    _rcuParams.VolSizeY = vsize[1];
                    _rcuParams.VolSizeZ = vsize[2];
                }
                // The same all-or-nothing rule applies to voxel sizes.
                if (_rcuParams.VoxelSizeX == 0  || _rcuParams.VoxelSizeY == 0  || _rcuParams.VoxelSizeZ == 0 )
                {
                    _rcuParams.VoxelSizeX = voxsize[0];
                    _rcuParams.VoxelSizeY = voxsize[1];
                    _rcuParams.VoxelSizeZ = voxsize[2];
                }
                // The origin is taken from the helper only when all three configured components
                // are zero.
                if (_rcuParams.Origin[0] == 0 && _rcuParams.Origin[1] == 0 && _rcuParams.Origin[2] == 0)
                {
                    _rcuParams.Origin[0] = origin[0];
                    _rcuParams.Origin[1] = origin[1];
                    _rcuParams.Origin[2] = origin[2];
                }
            }
            catch (FileNotFoundException)
            {
                //Kein Automatisches Update möglich, hoffentlich übersteuert Parameter VolSize Origin,VoxSize sinnvoll
                Logger.Warn("Automatic Update not possible, hopefully you specified some meaningful parameter for VolSize, Origin and VoxSize");
                // When the helper cannot find its file, the configured sizes and origin are kept
                // and logged for diagnosis.
                Logger.Info("\nVolSize {0}x{1}x{2}\nVoxSize {3},{4},{5}\norigin ({6},{7},{8})\n", _rcuParams.VolSizeX, _rcuParams.VolSizeY, _rcuParams.VolSizeZ,
                    _rcuParams.VoxelSizeX, _rcuParams.VoxelSizeY, _rcuParams.VoxelSizeZ, _rcuParams.Origin[0],
                    _rcuParams.Origin[1], _rcuParams.Origin[2]);
            }


            // Volume parameters are built from the settled configuration; later code reads the
            // geometry from here.
            _volParameter = new VolumeParameter
            {
                VolSizeX = _rcuParams.VolSizeX,
                VolSizeY = _rcuParams.VolSizeY,
                VolSizeZ = _rcuParams.VolSizeZ,
                VoxelSizeX = _rcuParams.VoxelSizeX,
                VoxelSizeY = _rcuParams.VoxelSizeY,
                VoxelSizeZ = _rcuParams.VoxelSizeZ,
                Origin = _rcuParams.Origin
            };

            // Only CPU types register memory pressure; the size is cast to long first, so
            // 1000x1000x1000 floats gives 4,000,000,000 bytes without int overflow.
            if (_rcuParams.FbprcuType == FBPRCUType.CPU_FAST || _rcuParams.FbprcuType == FBPRCUType.CPU_REFERENCE)
            {
                GCHelper.ResetMemoryPressureDisposable(
                    (long) _volParameter.VolSizeX * _volParameter.VolSizeY * _volParameter.VolSizeZ * sizeof(float),
                    ref _memoryPressureDisposable);
            }

                _FBPRCUWrapper = new FBPRCUWrapper();
            // The wrapper receives the fully settled parameters; initialization failure is
            // reported and makes InitActionAsync return false.
            if (_FBPRCUWrapper.Initialize(_rcuParams, true))

            {
                Logger.Debug("Native RCU initialized");
            }
            else
            {
                OnError(new DataProcessingException("Error while initializing native RCU"),
                    LogLevel.ERROR, GetTranslator().GENERAL_INITIALIZATION);
                return false;
            }

            // Each configured trace point is truncated to integer voxel coordinates before being
            // added to the wrapper.
            if (_rcuParams.TracePoints?.Count > 0)
            {
                foreach (var tracePoint in _rcuParams.TracePoints)
                {
                    Logger.Info("Added TracePoint {0} for Artefact Tracing", tracePoint);
                    _FBPRCUWrapper.AddTracePoint((int) tracePoint.X, (int) tracePoint.Y, (int) tracePoint.Z);
                }
                
            }

            return true;
        }

        #endregion
        #endregion
    }
}
