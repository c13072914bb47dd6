using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using Evvovik.Acquisition.Common.Defines.Media;
using Evvovik.DataProcessing.Base.ComponentTypes;
using Evvovik.DataProcessing.Base.DataTypes;
using Evvovik.DataProcessing.Base.Definitions;
using Evvovik.DataProcessing.Base.Exceptions;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DataProcessing.Tools.CommonUtils;
using Evvovik.DataProcessing.Tools.DPMetaDataStorage;
using MathNet.Numerics.LinearAlgebra.Double;

namespace Evvovik.DataProcessing.Plugins.AlignmentOptimizer
{
    /// <summary>
    /// Holds the float projections back until all have arrived, back projects the axial slab of the structure element
    /// (ZCenterStructureElementMM +- ZCenterStructureAllowedDeviationMM, centred on X/YCenterStructureElementMM) and
    /// measures the angle of its lower (or, with UseLowerEdge false, upper) edge inside EdgeROI. The projections go on
    /// with their matrices rotated about the z axis through the structure element by InitialRotationZDeg plus that
    /// angle, so that the reconstruction is aligned to the edge; the slab slice follows with the ROI and the rotation
    /// drawn in. Anything else is forwarded unchanged.
    /// </summary>
    [DPComponent(ComponentType = typeof(AlignmentOptimizer), ReqVersion = 1, OverwritesInput = true, AcceptImageStack = true)]
    public class AlignmentOptimizer : BasicDPComponentTQ, ICorrector
    {
        private const float SlicePixelSizeMM = 0.25f;
        private const string RotationMetaDataKey = "AlignmentRotationZDeg";

        private AlignmentOptimizerParameter _params;
        private AlignmentOptimizerWrapper _wrapper;
        private ConcurrentQueue<object> _projections;

        public override void Initialize(string name, XElement xmlConfig, DPMetaDataStorage globalMetaData)
        {
            base.Initialize(name, xmlConfig, globalMetaData);

            _params = DeserializeParams<AlignmentOptimizerParameter>(xmlConfig);
            MiscStaticTools.SafeDispose(ref _wrapper);
            _wrapper = new AlignmentOptimizerWrapper();
            _projections = new ConcurrentQueue<object>();
            OnInitialized();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                MiscStaticTools.SafeDispose(ref _wrapper);
            }
            base.Dispose(disposing);
        }

        protected override FilterDataObjectResultType FilterDataObject(object dataObject)
        {
            if (MiscStaticTools.IsImageOrStack<float, IProjectionImage<float>>(dataObject))
            {
                return FilterDataObjectResultType.PROCESSOBJECT;
            }
            return FilterDataObjectResultType.FORWARD;
        }

        protected override void ProcessDataObjectAction(object dataObject)
        {
            // the rotation is known only once every projection has been seen
            _projections.Enqueue(dataObject);
        }

        protected override void FinishAction()
        {
            List<IProjectionImage<float>> images = _projections
                .SelectMany(p => p is IImageStack<float, IProjectionImage<float>> stack ? stack.GetSlices() : new[] { (IProjectionImage<float>)p })
                .Where(image => image.ProjectionMatrix != null)
                .ToList();

            BasicVolumeSlice<float> slice = null;
            if (images.Count == 0)
            {
                Logger.Error("FinishAction: no projection with projection matrix, projections are forwarded unaligned");
                OnError(new DataProcessingException("AlignmentOptimizer: no projection with projection matrix"), LogLevel.ERROR, GetTranslator().GENERAL_MISSINGPREREQ);
            }
            else
            {
                slice = BackProjectSlab(images);
                double edgeAngle = MeasureEdgeAngle(slice);
                double rotation = _params.InitialRotationZDeg;
                if (double.IsNaN(edgeAngle))
                {
                    string msg = Logger.Format("AlignmentOptimizer: no edge found in EdgeROI, initial rotation {0} kept", rotation);
                    Logger.Warn(msg);
                    OnError(new DataProcessingException(msg), LogLevel.WARN, GetTranslator().GENERAL_INTERNALERROR);
                }
                else
                {
                    rotation += edgeAngle;
                }
                Logger.Info("FinishAction: edge angle {0}, rotation {1} deg", edgeAngle, rotation);

                foreach (IProjectionImage<float> image in images)
                {
                    image.ProjectionMatrix = RotateAboutZ(image.ProjectionMatrix, rotation, _params.XCenterStructureElementMM, _params.YCenterStructureElementMM);
                }

                _wrapper.RenderROIToImage(slice, _params.EdgeROI);
                _wrapper.RenderTextToImage(slice, rotation.ToString("F2", CultureInfo.InvariantCulture), 1, 1);
                slice.SetMetaDataIndex(RotationMetaDataKey, SetMetaData(RotationMetaDataKey, rotation));
            }

            foreach (object projection in _projections)
            {
                ForwardDataObject(projection);
            }
            if (slice != null)
            {
                ForwardDataObject(slice);
            }
        }

        /// <summary>
        /// Unfiltered back projection, averaged over the three planes Z - deviation, Z, Z + deviation; the slice spans
        /// twice the extent of EdgeROI around the structure element centre.
        /// </summary>
        private BasicVolumeSlice<float> BackProjectSlab(List<IProjectionImage<float>> images)
        {
            Alignement3DROI roi = _params.EdgeROI;
            int width = (int)Math.Ceiling(2 * (Math.Abs(roi.XPosMM) + roi.WidthMM) / SlicePixelSizeMM);
            int height = (int)Math.Ceiling(2 * (Math.Abs(roi.YPosMM) + roi.HeightMM) / SlicePixelSizeMM);
            var slice = new BasicVolumeSlice<float>(width, height, 0, VolumeSliceOrientation.Axial) { PixelSizeX = SlicePixelSizeMM, PixelSizeY = SlicePixelSizeMM };

            float z = _params.ZCenterStructureElementMM, dev = _params.ZCenterStructureAllowedDeviationMM;
            float[] planes = { z - dev, z, z + dev };
            double[][] matrices = images.Select(image => image.ProjectionMatrix.MatrixDataRowWise()).ToArray();

            Parallel.For(0, height, y =>
            {
                double wy = _params.YCenterStructureElementMM + (y + 0.5 - height / 2.0) * SlicePixelSizeMM;
                for (int x = 0; x < width; x++)
                {
                    double wx = _params.XCenterStructureElementMM + (x + 0.5 - width / 2.0) * SlicePixelSizeMM;
                    double sum = 0;
                    int n = 0;
                    for (int i = 0; i < images.Count; i++)
                    {
                        double[] m = matrices[i];
                        foreach (float wz in planes)
                        {
                            double w = m[8] * wx + m[9] * wy + m[10] * wz + m[11];
                            int u = (int)Math.Floor((m[0] * wx + m[1] * wy + m[2] * wz + m[3]) / w);
                            int v = (int)Math.Floor((m[4] * wx + m[5] * wy + m[6] * wz + m[7]) / w);
                            if (u >= 0 && v >= 0 && u < images[i].Width && v < images[i].Height)
                            {
                                sum += images[i].At(u, v);
                                n++;
                            }
                        }
                    }
                    slice.Data[y * width + x] = n > 0 ? (float)(sum / n) : 0;
                }
            });
            return slice;
        }

        /// <summary>
        /// The wrapper measures the lower edge; for the upper edge it measures a vertically flipped copy with the ROI
        /// mirrored, and the angle changes sign.
        /// </summary>
        private double MeasureEdgeAngle(BasicVolumeSlice<float> slice)
        {
            if (_params.UseLowerEdge)
            {
                return _wrapper.CalculateEdgeAngle(slice, _params.EdgeROI);
            }

            var flipped = new BasicVolumeSlice<float>(slice.Width, slice.Height, 0, VolumeSliceOrientation.Axial) { PixelSizeX = slice.PixelSizeX, PixelSizeY = slice.PixelSizeY };
            for (int y = 0; y < slice.Height; y++)
            {
                Array.Copy(slice.Data, y * slice.Width, flipped.Data, (slice.Height - 1 - y) * slice.Width, slice.Width);
            }
            Alignement3DROI roi = _params.EdgeROI;
            var mirroredRoi = new Alignement3DROI(roi.XPosMM, -roi.YPosMM - roi.HeightMM, roi.WidthMM, roi.HeightMM);
            return -_wrapper.CalculateEdgeAngle(flipped, mirroredRoi);
        }

        /// <summary>
        /// P * T(c) * Rz(degrees) * T(-c): the voxel grid turns about the z axis through (cx, cy).
        /// </summary>
        private static IProjectionMatrix RotateAboutZ(IProjectionMatrix matrix, double degrees, double cx, double cy)
        {
            double a = degrees * Math.PI / 180.0, c = Math.Cos(a), s = Math.Sin(a);
            var transform = DenseMatrix.OfArray(new double[,]
            {
                { c, -s, 0, cx - c * cx + s * cy },
                { s, c, 0, cy - s * cx - c * cy },
                { 0, 0, 1, 0 },
                { 0, 0, 0, 1 }
            });
            return new ProjectionMatrix((matrix.GetMatrix() * transform).ToRowMajorArray()) { QualityFactor = matrix.QualityFactor };
        }
    }
}
