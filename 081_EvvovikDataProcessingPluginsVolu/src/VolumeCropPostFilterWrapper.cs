using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Evvovik.DataProcessing.Base.DataTypes;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DataProcessing.Tools.ProjectionMatrixStorage;

namespace Evvovik.DataProcessing.Plugins.VolumeCropPostFilter
{
    /// <summary>
    /// Crops a locked float volume in place: voxels outside the kept region are multiplied by cropFactor.
    /// Voxel positions are the voxel centres in world coordinates (origin + (index + 0.5) * voxel size).
    /// </summary>
    public class VolumeCropPostFilterWrapper : IDisposable
    {
        /// <summary>
        /// Keeps the voxels inside the cylinder of radius rad about the rotation axis through rotCenter (x, y).
        /// </summary>
        public void CropCylinder(IPixelAccessor<float> lck, IVolume<float> volume, double[] rotCenter, float rad, float cropFactor)
        {
            Crop(lck, volume, cropFactor, (x, y, z) => Radius(x, y, rotCenter) <= rad);
        }

        /// <summary>
        /// Keeps the voxels below the cone roof that falls from heightCenter on the rotation axis to heightRim at
        /// radius radOuter, mirrored about the mid plane rotCenter[2]; without roofOnly also only inside radOuter.
        /// </summary>
        public void CropCylinderRoof(IPixelAccessor<float> lck, IVolume<float> volume, double[] rotCenter, float radOuter,
            float heightRim, float heightCenter, float cropFactor, bool roofOnly)
        {
            double midPlane = rotCenter[2];
            Crop(lck, volume, cropFactor, (x, y, z) =>
            {
                double r = Radius(x, y, rotCenter);
                double roof = heightCenter + (heightRim - heightCenter) * r / radOuter - midPlane;
                return Math.Abs(z - midPlane) <= roof && (roofOnly || r <= radOuter);
            });
        }

        /// <summary>
        /// Keeps the voxels that at least cropPercentage of the projections map into the roi of the detector.
        /// </summary>
        public void CropCount(IPixelAccessor<float> lck, IVolume<float> volume, IList<IProjectionMatrix> matrices, IRoi roi,
            double cropPercentage, float cropFactor)
        {
            double needed = cropPercentage * matrices.Count;
            Crop(lck, volume, cropFactor, (x, y, z) =>
            {
                int count = 0;
                foreach (var matrix in matrices)
                {
                    var uv = matrix.ProjectAndNormalize(new[] { x, y, z });
                    if (uv[0] >= roi.X && uv[0] < roi.X + roi.Width && uv[1] >= roi.Y && uv[1] < roi.Y + roi.Height)
                        count++;
                }
                return count >= needed;
            });
        }

        private static double Radius(double x, double y, double[] rotCenter)
        {
            double dx = x - rotCenter[0], dy = y - rotCenter[1];
            return Math.Sqrt(dx * dx + dy * dy);
        }

        private static unsafe void Crop(IPixelAccessor<float> lck, IVolume<float> volume, float cropFactor, Func<double, double, double, bool> keep)
        {
            var origin = volume.Origin;
            int width = lck.Width, height = lck.Height;
            Parallel.For(0, lck.SliceCount, s =>
            {
                float* data = (float*)lck.GetSlicePointer(s);
                double z = origin[2] + (s + 0.5) * volume.VoxelSizeZ;
                for (int y = 0; y < height; y++)
                {
                    double yPos = origin[1] + (y + 0.5) * volume.VoxelSizeY;
                    for (int x = 0; x < width; x++)
                    {
                        if (!keep(origin[0] + (x + 0.5) * volume.VoxelSizeX, yPos, z))
                            data[y * width + x] *= cropFactor;
                    }
                }
            });
        }

        public void Dispose()
        {
        }
    }
}
