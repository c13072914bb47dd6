// Stand-in for the absent native surface extraction (C++/CLI SurfaceExtractionWrapper, marching cubes to STL): the voxel-face surface of the solid voxels as binary STL.
using System;
using System.IO;
using Evvovik.Acquisition.Common.Defines.Media;

namespace Evvovik.DataProcessing.Plugins.SurfaceExtraction.Wrapper
{
    public static class SurfaceExtractionWrapper
    {
        /// <summary>
        /// Half of the [0, 4096] range that SurfaceExtraction scales the volume to.
        /// </summary>
        private const float IsoValue = 2048f;

        /// <summary>
        /// Samples the volume (x + y*VolSizeX + z*VolSizeX*VolSizeY) every MeshResolution millimetres (at least every
        /// voxel); a sample at or above IsoValue is solid, and every face between a solid sample and a non-solid one
        /// (or the volume border) becomes two triangles, in millimetres from the volume origin.
        /// </summary>
        public static SurfaceExtractionResult ProcessVolume(float[] volData, VolumeParameter volParams, SurfaceExtractionParameter parameters,
            Action<float> progress)
        {
            int step = Math.Max(1, (int)Math.Round(parameters.MeshResolution / volParams.VoxelSizeX));
            int nx = (volParams.VolSizeX + step - 1) / step;
            int ny = (volParams.VolSizeY + step - 1) / step;
            int nz = (volParams.VolSizeZ + step - 1) / step;
            var cell = new[] { volParams.VoxelSizeX * step, volParams.VoxelSizeY * step, volParams.VoxelSizeZ * step };
            var origin = volParams.Origin ?? new double[3];

            Func<int, int, int, bool> solid = (x, y, z) =>
                x >= 0 && y >= 0 && z >= 0 && x < nx && y < ny && z < nz &&
                volData[x * step + y * step * volParams.VolSizeX + (long)z * step * volParams.VolSizeX * volParams.VolSizeY] >= IsoValue;

            var body = new MemoryStream();
            var writer = new BinaryWriter(body);
            uint triangles = 0;
            for (int z = 0; z < nz; z++)
            {
                for (int y = 0; y < ny; y++)
                {
                    for (int x = 0; x < nx; x++)
                    {
                        if (!solid(x, y, z))
                            continue;
                        for (int axis = 0; axis < 3; axis++)
                        {
                            for (int dir = -1; dir <= 1; dir += 2)
                            {
                                var n = new int[3];
                                n[axis] = dir;
                                if (solid(x + n[0], y + n[1], z + n[2]))
                                    continue;
                                WriteFace(writer, origin, cell, new[] { x, y, z }, axis, dir);
                                triangles += 2;
                            }
                        }
                    }
                }
                progress?.Invoke((z + 1) / (float)nz);
            }

            var result = new SurfaceExtractionResult((ulong)(84 + body.Length));
            var header = new byte[80];
            System.Text.Encoding.ASCII.GetBytes("voxel face surface").CopyTo(header, 0);
            header.CopyTo(result.StlBlob, 0);
            BitConverter.GetBytes(triangles).CopyTo(result.StlBlob, 80);
            body.ToArray().CopyTo(result.StlBlob, 84);
            return result;
        }

        /// <summary>
        /// The face of cell c on side dir of axis, as two triangles wound counter-clockwise seen from outside.
        /// </summary>
        private static void WriteFace(BinaryWriter writer, double[] origin, float[] cell, int[] c, int axis, int dir)
        {
            int u = (axis + 1) % 3, v = (axis + 2) % 3;
            var corners = new float[4][];
            for (int i = 0; i < 4; i++)
            {
                var p = new int[3];
                p[axis] = c[axis] + (dir > 0 ? 1 : 0);
                p[u] = c[u] + (i == 1 || i == 2 ? 1 : 0);
                p[v] = c[v] + (i >= 2 ? 1 : 0);
                corners[i] = new float[3];
                for (int k = 0; k < 3; k++)
                    corners[i][k] = (float)(origin[k] + p[k] * cell[k]);
            }
            var normal = new float[3];
            normal[axis] = dir;
            // (u, v) is right-handed about +axis, so the order 0,1,2,3 faces +axis
            var order = dir > 0 ? new[] { 0, 1, 2, 0, 2, 3 } : new[] { 0, 2, 1, 0, 3, 2 };
            for (int t = 0; t < 2; t++)
            {
                foreach (var value in normal)
                    writer.Write(value);
                for (int i = 0; i < 3; i++)
                    foreach (var value in corners[order[t * 3 + i]])
                        writer.Write(value);
                writer.Write((ushort)0);
            }
        }
    }
}
