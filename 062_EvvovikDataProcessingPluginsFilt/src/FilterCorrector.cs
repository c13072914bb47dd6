/*
 * Runs a filter correction on projection images and image stacks through a wrapper object that
 * takes per-slice scale factors. Initialize reads the parameters from XML. The first data object
 * then triggers InitActionAsync, which loads the projection matrix storage and builds the wrapper
 * for a given image width. Each stack gets two factors per slice: an inverse virtual pixel size
 * and a projection-to-volume ratio. The stack's pixels are then locked and pushed with a
 * consolidated row mask, and the stack is forwarded. A single image is wrapped as a one-slice
 * stack. _rotCenter is filled lazily by GetInvVirtPxSize and read by GetProjVolRatio, so within
 * each slice the pixel size must be computed first.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using Evvovik.DataProcessing.Base.ComponentTypes;
using Evvovik.DataProcessing.Base.DataTypes;
using Evvovik.DataProcessing.Base.Definitions;
using Evvovik.DataProcessing.Base.Exceptions;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DataProcessing.Plugins.FilterCorrector.Wrapper;
using Evvovik.DataProcessing.Tools.ProjectionMatrixStorage;
using Evvovik.DataProcessing.Tools.RCUCommon;
using Evvovik.DataProcessing.Tools.CommonUtils;
using Evvovik.DataProcessing.Tools.Translation;
using MathNet.Numerics.LinearAlgebra.Double;

namespace Evvovik.DataProcessing.Plugins.FilterCorrector
{
    [DPComponent(ComponentType = typeof(FilterCorrector), ReqVersion = 1, OverwritesInput = true, AcceptImageStack = true)]
    public class FilterCorrector : BasicDPComponentTQ, ICorrector
    {
        private FilterCorrectorParameter _filterCorrectorParams;

        private FilterCorrectorWrapper _filterCorrectorWrapper;

        private ProjectionMatrixStorage _matrixStorage;

        /// <summary>
        /// Three-component rotation center. It is computed once, on the first GetInvVirtPxSize
        /// call, and reused for every later slice and stack.
        /// </summary>
        private double[] _rotCenter;

        private int _xRayImages;

        #region InitFinish

        public override void Initialize(string name, XElement xmlConfig, Tools.DPMetaDataStorage.DPMetaDataStorage globalMetaDataDelegate)
        {
            base.Initialize(name, xmlConfig, globalMetaDataDelegate);
            _filterCorrectorParams = DeserializeParams<FilterCorrectorParameter>(xmlConfig, true);
            OnInitialized();
        }

        protected override async Task<bool> InitActionAsync(object dataObject)
        {
            try
            {
                // Only the width of this image is used. A stack contributes its first slice.
                dynamic firstImage = dataObject as IImage<float> ?? MiscStaticTools.ExtractFirstSliceFromStack((dynamic)dataObject);

                _matrixStorage = await this.GetProjectionMatrixStorageAsync(GetCancellationToken()).ConfigureAwait(false);
                if (_matrixStorage == null)
                {
                    // If the storage lookup was cancelled, this throws instead of reporting
                    // missing metadata, and the catch below then handles it.
                    GetCancellationToken().ThrowIfCancellationRequested();
                    OnError(new DataProcessingException("ProcessImage: Initialize failed (_matrixStorage is null)"), LogLevel.ERROR, GetTranslator().GENERAL_METADATA_MISSING);
                    return false;
                }

                // A positive configured ImageWidth overrides the width of the incoming data.
                int imageWidth = _filterCorrectorParams.ImageWidth > 0 ? _filterCorrectorParams.ImageWidth : firstImage.Width;
                _filterCorrectorWrapper = new FilterCorrectorWrapper(_filterCorrectorParams, imageWidth);
            }
            catch (Exception ex)
            {
                OnError(ex, LogLevel.ERROR, GetTranslator().GENERAL_INITIALIZATION);
                return false;
            }

            return true;
        }
        #endregion

        protected override FilterDataObjectResultType FilterDataObject(object dataObject)
        {
            // Only projection images and image stacks reach ProcessDataObjectAction; every other
            // object is omitted.
            return dataObject is IProjectionImage<float> || dataObject.IsImageStack() ? FilterDataObjectResultType.PROCESSOBJECT : FilterDataObjectResultType.OMIT_OBJECT;
        }

        protected override void ProcessDataObjectAction(object dataObject)
        {
            if (dataObject.IsImageStack())
            {
                // The dynamic cast lets the runtime infer the generic arguments of
                // ProcessImageStack from the actual stack type.
                ProcessImageStack((dynamic)dataObject);
            }
            else
            {
                ProcessImage((dynamic)dataObject);
            }
        }


        private int ProcessImageStack<T, TSliceType>(IImageStack<T, TSliceType> imagestack)
        {
            // Row masks from slice metadata are merged into one set for the whole stack.
            var masks = imagestack.ConsolidateRowMask(GetMetaData<int[,]>);

            var invPixSizes = new float[imagestack.SliceCount];
            var projVolRatios = new float[imagestack.SliceCount];

            var lastSliceIndex = 0;

            for (var i = 0; i < imagestack.SliceCount; i++)
            {
                var imageIn = imagestack.GetSlice(i) as IProjectionImage<float>;
                // When UseInversePixelSize is off, the factor is 1 and _rotCenter is not set here.
                // GetProjVolRatio then takes its null branch and returns 1.
                invPixSizes[i] = _filterCorrectorParams.UseInversePixelSize ? GetInvVirtPxSize(imageIn) : 1.0f;
                projVolRatios[i] = GetProjVolRatio(imageIn.ProjectionMatrix);
                // Keeps the last slice's own index so a failed push can name it.
                lastSliceIndex = imageIn.Index;
            }

            // The lock is held only while the wrapper reads the pixels. Disposing the accessor
            // releases it before the stack is forwarded.
            using (var accessor = imagestack.Lock() as IPixelAccessor<float>)
            {
                if (!_filterCorrectorWrapper.PushAccessor(accessor, masks, invPixSizes, projVolRatios))
                {
                    throw new DataProcessingException(Logger.Format("ProcessImage: PushImageStack failed. Last index #{0}", lastSliceIndex));
                }
            }

            ForwardDataObject(imagestack);

            return lastSliceIndex;
        }

        private float GetProjVolRatio(IProjectionMatrix projMat)
        {
            var ratio = 1.0f;
            if (_rotCenter == null)
            {
                var nre = new NullReferenceException("GetProjVolRatio: rotCenter is null");
                OnError(nre, LogLevel.ERROR, GetTranslator().PROJMAT_DECODEERROR);
                Logger.Warn("Using default projVolRatio: {0}", ratio);
                return  ratio;
            }

            // The vector named xAxis is (0,0,1). The cross product below gives a direction
            // perpendicular to both it and the center-to-focus line.
            var xAxis = new DenseVector(new[] { 0.0, 0.0, 1.0 });
            var center = new DenseVector(_rotCenter);
            var point = projMat.GetFocusPoint() - center;
            var direction = new DenseVector(3);
            direction[0] = (point[1] * xAxis[2]) - (point[2] * xAxis[1]);
            direction[1] = (point[2] * xAxis[0]) - (point[0] * xAxis[2]);
            direction[2] = (point[0] * xAxis[1]) - (point[1] * xAxis[0]);

            // Two volume points lie one VoxelSizeX on either side of the rotation center along
            // that direction.
            var pointInVol1 = center + direction.Normalize(2.0) * _filterCorrectorParams.VoxelSizeX;
            var pointInVol2 = center - direction.Normalize(2.0) * _filterCorrectorParams.VoxelSizeX;

            var pos2d1 = projMat.Project(pointInVol1.ToArray());
            var pos2d2 = projMat.Project(pointInVol2.ToArray());

            var u1 = pos2d1[0] / pos2d1[2];
            var v1 = pos2d1[1] / pos2d1[2];

            var u2 = pos2d2[0] / pos2d2[2];
            var v2 = pos2d2[1] / pos2d2[2];

            // Half the pixel distance between the two projected points gives detector pixels per
            // VoxelSizeX. For example, points projected 6 pixels apart give 3.
            ratio = (float)Math.Sqrt((u1-u2)*(u1-u2)+(v1-v2)*(v1-v2)) / 2;

            return ratio;
        }

        private int ProcessImage(IProjectionImage<float> imageIn)
        {
            IImageStack<float, IProjectionImage<float>> images = new BasicImageStack<float, ProjectionImage<float>, IProjectionImage<float>>(new[] { imageIn }, false);
            return ProcessImageStack(images);
        }

        private float GetInvVirtPxSize(IProjectionImage<float> imageIn)
        {
            if (_rotCenter == null)
            {
                const string key = "OriginalRadiatedWidth";
                var metaIndex = imageIn.GetMetaDataIndex(key);

                // The rotation center comes from the matrix storage. The metadata lookup also
                // receives the ROI width.
                _rotCenter = this.GetRotationCenter(_matrixStorage, GetMetaData(key, metaIndex, imageIn.Roi.Width));
            }

            var f = imageIn.ProjectionMatrix.GetFocusPoint();

            var focusCenterDistance = Math.Sqrt(
                (_rotCenter[0] - f[0]) * (_rotCenter[0] - f[0])
              + (_rotCenter[1] - f[1]) * (_rotCenter[1] - f[1])
              + (_rotCenter[2] - f[2]) * (_rotCenter[2] - f[2]));

            // Example: a focus-detector distance of 1000, a focus-center distance of 500 and a
            // pixel width of 0.2 give 1000/(500*0.2) = 10.
            var invVRadVSize = imageIn.ProjectionMatrix.GetFocusDetectorDistance(imageIn.PixelSize.Width) / (focusCenterDistance * imageIn.PixelSize.Width);
            return (float)invVRadVSize;
        }

        protected override void FinishAction()
        {
            // Releases the wrapper built in InitActionAsync once processing finishes.
            MiscStaticTools.SafeDispose(ref _filterCorrectorWrapper);
        }
    }
}
