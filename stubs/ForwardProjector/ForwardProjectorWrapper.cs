// Stand-in for the absent native forward projector (C++/CLI ForwardProjectorWrapper, Joseph CPU/AMP/OpenCL): voxel-driven projection, each voxel's value times its length splatted onto the nearest detector pixel.
using System;
using Evvovik.DataProcessing.Base.DataTypes;
using Evvovik.DataProcessing.Base.Interfaces;

namespace Evvovik.DataProcessing.Plugins.ForwardProjector
{
    public class ForwardProjectorWrapper : IDisposable
    {
        private readonly int _sizeX, _sizeY, _sizeZ;
        private float[] _volume;
        private double[] _origin;
        private float[] _voxelSize;

        public ForwardProjectorWrapper(ForwardProjectorType type, int volSizeX, int volSizeY, int volSizeZ)
        {
            _sizeX = volSizeX;
            _sizeY = volSizeY;
            _sizeZ = volSizeZ;
        }

        /// <summary>
        /// Keeps a copy of the voxels and the volume geometry (origin is the corner of voxel 0, in mm).
        /// </summary>
        public unsafe void SetVolume(IPixelAccessor<float> pixels, IVolume<float> volume)
        {
            int sliceSize = _sizeX * _sizeY;
            _volume = new float[sliceSize * _sizeZ];
            for (int z = 0; z < _sizeZ; z++)
            {
                float* slice = (float*)pixels.GetSlicePointer(z);
                for (int i = 0; i < sliceSize; i++)
                    _volume[z * sliceSize + i] = slice[i];
            }
            _origin = volume.Origin ?? new double[] { 0, 0, 0 };
            _voxelSize = new[] { volume.VoxelSizeX, volume.VoxelSizeY, volume.VoxelSizeZ };
        }

        /// <summary>
        /// Overwrites the roi of every projection with the line integrals; every subSampFactor-th voxel per axis is used,
        /// weighted by the skipped ones.
        /// </summary>
        public unsafe void ForwardProject(IPixelAccessor<float> projections, IProjectionMatrix[] matrices, IRoi roi, int subSampFactor)
        {
            if (_volume == null)
                throw new InvalidOperationException("ForwardProject: no volume set");

            int step = Math.Max(1, subSampFactor);
            int width = projections.Width;
            float weight = step * step * step * _voxelSize[0];
            for (int p = 0; p < projections.SliceCount; p++)
            {
                float* image = (float*)projections.GetSlicePointer(p);
                for (int v = roi.Y; v < roi.Y + roi.Height; v++)
                    for (int u = roi.X; u < roi.X + roi.Width; u++)
                        image[v * width + u] = 0;

                double[] m = matrices[p].MatrixDataRowWise();
                for (int z = 0; z < _sizeZ; z += step)
                {
                    double wz = _origin[2] + (z + 0.5) * _voxelSize[2];
                    for (int y = 0; y < _sizeY; y += step)
                    {
                        double wy = _origin[1] + (y + 0.5) * _voxelSize[1];
                        for (int x = 0; x < _sizeX; x += step)
                        {
                            float value = _volume[(z * _sizeY + y) * _sizeX + x];
                            if (value == 0)
                                continue;
                            double wx = _origin[0] + (x + 0.5) * _voxelSize[0];
                            double h = m[8] * wx + m[9] * wy + m[10] * wz + m[11];
                            if (h == 0)
                                continue;
                            int u = (int)Math.Floor((m[0] * wx + m[1] * wy + m[2] * wz + m[3]) / h);
                            int v = (int)Math.Floor((m[4] * wx + m[5] * wy + m[6] * wz + m[7]) / h);
                            if (u >= roi.X && u < roi.X + roi.Width && v >= roi.Y && v < roi.Y + roi.Height)
                                image[v * width + u] += value * weight;
                        }
                    }
                }
            }
        }

        public void Release()
        {
            _volume = null;
        }

        public void Dispose()
        {
            Release();
        }
    }
}
