using System;
using Evvovik.DataProcessing.Base.DataTypes;
using Evvovik.DataProcessing.Base.Interfaces;

namespace Evvovik.DataProcessing.Plugins.Rectification
{
    /// <summary>
    /// The rectification itself: the image is warped by the 3x3 rectifying matrix (row-major, mapping source to target
    /// pixel coordinates) with bilinear interpolation, the row mask is moved along and the projection matrix is premultiplied.
    /// </summary>
    public partial class RectificationWrapper
    {
        private ProjectionMatrix Run_Rectification_Float(IImage<float> image, IProjectionMatrix projMatrix, int[,] rowMaskMD, double[] rectifyingMatrix)
        {
            var pixels = Warp(Array.ConvertAll(image.DataView.ToArray(), v => (double) v), image.Width, image.Height, rowMaskMD, rectifyingMatrix);
            for (int i = 0; i < pixels.Length; i++)
                image.Data[image.DataOffset + i] = (float) pixels[i];
            return Rectify(projMatrix, rectifyingMatrix);
        }

        private ProjectionMatrix Run_Rectification(IImage<ushort> image, IProjectionMatrix projMatrix, int[,] rowMaskMD, double[] rectifyingMatrix)
        {
            var pixels = Warp(Array.ConvertAll(image.DataView.ToArray(), v => (double) v), image.Width, image.Height, rowMaskMD, rectifyingMatrix);
            for (int i = 0; i < pixels.Length; i++)
                image.Data[image.DataOffset + i] = (ushort) Math.Clamp(Math.Round(pixels[i]), ushort.MinValue, ushort.MaxValue);
            return Rectify(projMatrix, rectifyingMatrix);
        }

        /// <summary>
        /// Each target pixel takes the source value at H^-1 (x, y, 1); target pixels whose source lies outside the source
        /// row mask become 0. The row mask is replaced by the valid target columns of each row (start = width, end = 0 when none).
        /// </summary>
        private static double[] Warp(double[] source, int width, int height, int[,] rowMask, double[] h)
        {
            var inv = Invert(h);
            var target = new double[width * height];
            var newMask = new int[height, 2];
            for (int y = 0; y < height; y++)
            {
                int start = width, end = 0;
                for (int x = 0; x < width; x++)
                {
                    var w = inv[6] * x + inv[7] * y + inv[8];
                    var sx = (inv[0] * x + inv[1] * y + inv[2]) / w;
                    var sy = (inv[3] * x + inv[4] * y + inv[5]) / w;
                    var row = (int) Math.Round(sy);
                    if (sx < 0 || sy < 0 || sx > width - 1 || sy > height - 1 || sx < rowMask[row, 0] || sx >= rowMask[row, 1])
                        continue;

                    int x0 = (int) sx, y0 = (int) sy;
                    int x1 = Math.Min(x0 + 1, width - 1), y1 = Math.Min(y0 + 1, height - 1);
                    double fx = sx - x0, fy = sy - y0;
                    target[y * width + x] =
                        (1 - fy) * ((1 - fx) * source[y0 * width + x0] + fx * source[y0 * width + x1]) +
                        fy * ((1 - fx) * source[y1 * width + x0] + fx * source[y1 * width + x1]);
                    start = Math.Min(start, x);
                    end = x + 1;
                }
                newMask[y, 0] = start;
                newMask[y, 1] = end;
            }
            Array.Copy(newMask, rowMask, newMask.Length);
            return target;
        }

        private static double[] Invert(double[] m)
        {
            var det = m[0] * (m[4] * m[8] - m[5] * m[7]) - m[1] * (m[3] * m[8] - m[5] * m[6]) + m[2] * (m[3] * m[7] - m[4] * m[6]);
            if (det == 0)
                throw new ArgumentException("Rectifying matrix is singular");
            return new[]
            {
                (m[4] * m[8] - m[5] * m[7]) / det, (m[2] * m[7] - m[1] * m[8]) / det, (m[1] * m[5] - m[2] * m[4]) / det,
                (m[5] * m[6] - m[3] * m[8]) / det, (m[0] * m[8] - m[2] * m[6]) / det, (m[2] * m[3] - m[0] * m[5]) / det,
                (m[3] * m[7] - m[4] * m[6]) / det, (m[1] * m[6] - m[0] * m[7]) / det, (m[0] * m[4] - m[1] * m[3]) / det
            };
        }

        /// <summary>
        /// The rectified projection matrix H * P; null without a projection matrix.
        /// </summary>
        private static ProjectionMatrix Rectify(IProjectionMatrix projMatrix, double[] h)
        {
            if (projMatrix == null)
                return null;
            var data = new double[12];
            for (int r = 0; r < 3; r++)
                for (int c = 0; c < 4; c++)
                    for (int k = 0; k < 3; k++)
                        data[r * 4 + c] += h[r * 3 + k] * projMatrix.At(k, c);
            return new ProjectionMatrix(data, true);
        }
    }
}
