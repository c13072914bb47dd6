// Stand-in for the absent native cone-beam back-projector (C++/CLI FBPRCUWrapper, CPU/AMP/OpenCL): voxel-driven back-projection of the already weighted and filtered projections through their projection matrices.
using System;
using System.Collections.Generic;
using Evvovik.DataProcessing.Base.Definitions;
using Evvovik.DataProcessing.Base.Interfaces;

namespace Evvovik.DataProcessing.Plugins.FBPRCU
{
    public class FBPRCUWrapper : IDisposable
    {
        private int _sizeX, _sizeY, _sizeZ;
        private float[] _voxelSize;
        private double[] _origin = { 0, 0, 0 };
        private double[] _rotCenter;
        private bool _bilinear;
        private float[] _volume;
        private readonly List<int[]> _tracePoints = new List<int[]>();
        private readonly object _sync = new object();

        /// <summary>
        /// Allocates the volume (x fastest, then y, then z) from the parameter's sizes.
        /// </summary>
        public bool Initialize(FBPRCUParameter parameter, bool allocate)
        {
            _sizeX = parameter.VolSizeX;
            _sizeY = parameter.VolSizeY;
            _sizeZ = parameter.VolSizeZ;
            _voxelSize = new[] { parameter.VoxelSizeX, parameter.VoxelSizeY, parameter.VoxelSizeZ };
            _bilinear = parameter.InterpolationMode == InterpolationMode.LINEAR;
            if (_sizeX <= 0 || _sizeY <= 0 || _sizeZ <= 0 || _voxelSize[0] <= 0 || _voxelSize[1] <= 0 || _voxelSize[2] <= 0)
                return false;
            if (allocate)
                _volume = new float[(long)_sizeX * _sizeY * _sizeZ];
            return true;
        }

        public void AddTracePoint(int x, int y, int z)
        {
            _tracePoints.Add(new[] { x, y, z });
        }

        /// <summary>
        /// Origin is the corner of voxel 0 in mm.
        /// </summary>
        public void SetOrigin(double[] origin)
        {
            _origin = origin;
        }

        public void SetRotCenter(double[] rotCenter)
        {
            _rotCenter = rotCenter;
        }

        public unsafe bool PushPixelAccessor(IPixelAccessor<float> accessor, IProjectionMatrix[] matrices, int[] roiStarts, int[] roiEnds)
        {
            if (_volume == null || accessor.SliceCount != matrices.Length)
                return false;
            for (int k = 0; k < accessor.SliceCount; k++)
            {
                float* image = (float*)accessor.GetSlicePointer(k);
                BackProject(image, accessor.Width, accessor.Height, matrices[k], roiStarts[k], roiEnds[k]);
            }
            return true;
        }

        public unsafe bool PushProjection(IProjectionInfo projection, int roiStart, int roiEnd)
        {
            var image = projection as IImage<float>;
            if (_volume == null || image == null || projection.ProjectionMatrix == null)
                return false;
            var view = image.DataView;
            fixed (float* data = &view.Array[view.Offset])
            {
                BackProject(data, image.Width, image.Height, projection.ProjectionMatrix, roiStart, roiEnd);
            }
            return true;
        }

        /// <summary>
        /// Adds the projection's value at each voxel centre's image point (rows roiStart..roiEnd, inclusive, only).
        /// </summary>
        private unsafe void BackProject(float* image, int width, int height, IProjectionMatrix matrix, int roiStart, int roiEnd)
        {
            if (matrix == null)
                return;
            double[] m = matrix.MatrixDataRowWise();
            int rowStart = Math.Max(0, roiStart);
            int rowEnd = Math.Min(height, roiEnd + 1);
            lock (_sync)
            {
                for (int z = 0; z < _sizeZ; z++)
                {
                    double wz = _origin[2] + (z + 0.5) * _voxelSize[2];
                    for (int y = 0; y < _sizeY; y++)
                    {
                        double wy = _origin[1] + (y + 0.5) * _voxelSize[1];
                        long line = ((long)z * _sizeY + y) * _sizeX;
                        for (int x = 0; x < _sizeX; x++)
                        {
                            double wx = _origin[0] + (x + 0.5) * _voxelSize[0];
                            double h = m[8] * wx + m[9] * wy + m[10] * wz + m[11];
                            if (h == 0)
                                continue;
                            double u = (m[0] * wx + m[1] * wy + m[2] * wz + m[3]) / h;
                            double v = (m[4] * wx + m[5] * wy + m[6] * wz + m[7]) / h;
                            _volume[line + x] += _bilinear
                                ? Bilinear(image, width, rowStart, rowEnd, u, v)
                                : Nearest(image, width, rowStart, rowEnd, u, v);
                        }
                    }
                }
            }
        }

        private static unsafe float Nearest(float* image, int width, int rowStart, int rowEnd, double u, double v)
        {
            int iu = (int)Math.Floor(u + 0.5);
            int iv = (int)Math.Floor(v + 0.5);
            if (iu < 0 || iu >= width || iv < rowStart || iv >= rowEnd)
                return 0;
            return image[iv * width + iu];
        }

        private static unsafe float Bilinear(float* image, int width, int rowStart, int rowEnd, double u, double v)
        {
            int u0 = (int)Math.Floor(u);
            int v0 = (int)Math.Floor(v);
            double fu = u - u0, fv = v - v0;
            double sum = 0;
            for (int dv = 0; dv < 2; dv++)
            {
                int iv = v0 + dv;
                if (iv < rowStart || iv >= rowEnd)
                    continue;
                for (int du = 0; du < 2; du++)
                {
                    int iu = u0 + du;
                    if (iu < 0 || iu >= width)
                        continue;
                    sum += image[iv * width + iu] * (du == 0 ? 1 - fu : fu) * (dv == 0 ? 1 - fv : fv);
                }
            }
            return (float)sum;
        }

        public void Finish()
        {
        }

        /// <summary>
        /// Slice z, width X, height Y.
        /// </summary>
        public void GetAxialSlice(int z, IVolumeSlice<float> slice)
        {
            var view = slice.DataView;
            Array.Copy(_volume, (long)z * _sizeX * _sizeY, view.Array, view.Offset, _sizeX * _sizeY);
        }

        /// <summary>
        /// Slice y, width X, height Z (row r is z = r).
        /// </summary>
        public void GetCoronalSlice(int y, IVolumeSlice<float> slice)
        {
            var view = slice.DataView;
            for (int z = 0; z < _sizeZ; z++)
                Array.Copy(_volume, ((long)z * _sizeY + y) * _sizeX, view.Array, view.Offset + z * _sizeX, _sizeX);
        }

        /// <summary>
        /// Slice x, width Y, height Z (row r is z = r).
        /// </summary>
        public void GetSagittalSlice(int x, IVolumeSlice<float> slice)
        {
            var view = slice.DataView;
            for (int z = 0; z < _sizeZ; z++)
                for (int y = 0; y < _sizeY; y++)
                    view.Array[view.Offset + z * _sizeY + y] = _volume[((long)z * _sizeY + y) * _sizeX + x];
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
