using System;
using Evvovik.DataProcessing.Base.Definitions;
using Evvovik.DataProcessing.Base.Interfaces;

namespace Evvovik.DataProcessing.Plugins.Detruncation
{
    /// <summary>
    /// Widens projections row by row: the valid part of each row (its row mask) is moved by the shift, and the
    /// columns beside it are padded from the edge value (mean of the SlopeLength outermost valid pixels):
    /// constant, zero, or (linear and every other mode) falling linearly to 0 over the pad length.
    /// Opposite projections fill each other's missing columns, mirrored about the central column.
    /// </summary>
    public class DetruncationWrapper : IDisposable
    {
        private readonly ProjectionPaddingMode _mode;
        private readonly int _newWidth;
        private readonly int _linearLength;
        private readonly int _slopeLength;
        private readonly int _padLength;
        private readonly float _slopeEdgeFactor;

        public DetruncationWrapper(ProjectionPaddingMode mode, int newWidth, int linearLength, int slopeLength, int totalPadLength, float slopeEdgeFactor)
        {
            _mode = mode;
            _newWidth = newWidth;
            _linearLength = linearLength;
            // At least 1, so EdgeMean and Pad never divide by zero.
            _slopeLength = Math.Max(1, slopeLength);
            _padLength = Math.Max(1, totalPadLength);
            _slopeEdgeFactor = slopeEdgeFactor;
        }

        public void ProcessImage(IProjectionImage<float> imageIn, int[,] rowMask, ref IImage<float> output, int shift)
        {
            var src = imageIn.DataView;
            var dst = output.DataView;
            for (int v = 0; v < imageIn.Height; v++)
            {
                PadRow(new Span<float>(src.Array, src.Offset + v * imageIn.Width, imageIn.Width),
                    new Span<float>(dst.Array, dst.Offset + v * output.Width, output.Width), rowMask, v, shift);
            }
        }

        public unsafe void ProcessStack(IPixelAccessor<float> src, IPixelAccessor<float> dest, int[][,] rowMask, int shift)
        {
            for (int z = 0; z < src.SliceCount; z++)
            {
                float* s = (float*)src.GetSlicePointer(z), d = (float*)dest.GetSlicePointer(z);
                for (int v = 0; v < src.Height; v++)
                {
                    // A null stack mask treats every row of the slice as fully valid.
                    PadRow(new Span<float>(s + v * src.Width, src.Width), new Span<float>(d + v * dest.Width, dest.Width), rowMask?[z], v, shift);
                }
            }
        }

        public unsafe void ProcessOppositeImages(IPixelAccessor<float> image, int[,] rowMask, int centralU, IPixelAccessor<float> opposite, int[,] oppRowMask, int oppCentralU,
            IPixelAccessor<float> output, IPixelAccessor<float> oppOutput)
        {
            // Both calls read both inputs; each output takes its own image first and the opposite
            // image as fallback.
            Consolidate((float*)image.DataPointer, image.Width, rowMask, centralU, (float*)opposite.DataPointer, opposite.Width, oppRowMask, oppCentralU, (float*)output.DataPointer, output.Width, Math.Min(image.Height, output.Height));
            Consolidate((float*)opposite.DataPointer, opposite.Width, oppRowMask, oppCentralU, (float*)image.DataPointer, image.Width, rowMask, centralU, (float*)oppOutput.DataPointer, oppOutput.Width, Math.Min(opposite.Height, oppOutput.Height));
        }

        private unsafe void Consolidate(float* own, int ownWidth, int[,] ownMask, int ownCentralU, float* other, int otherWidth, int[,] otherMask, int otherCentralU, float* output, int outWidth, int height)
        {
            // Output column where each projection's central column is placed.
            int center = outWidth / 2;
            for (int v = 0; v < height; v++)
            {
                Range(ownMask, v, ownWidth, out int s, out int e);
                Range(otherMask, v, otherWidth, out int os, out int oe);
                for (int x = 0; x < outWidth; x++)
                {
                    // u aligns this projection's central column with the output centre; mirrored
                    // reflects the offset about the other projection's central column. Example:
                    // center 256, x 260 and ownCentralU 250 give u 254 and mirrored otherCentralU
                    // - 4.
                    int u = x - center + ownCentralU;
                    int mirrored = otherCentralU - (x - center);
                    // Own valid data wins, the mirrored opposite fills gaps, and columns valid in
                    // neither stay 0.
                    output[v * outWidth + x] = u >= s && u < e ? own[v * ownWidth + u]
                        : mirrored >= os && mirrored < oe ? other[v * otherWidth + mirrored] : 0f;
                }
            }
        }

        private void PadRow(Span<float> row, Span<float> output, int[,] rowMask, int v, int shift)
        {
            Range(rowMask, v, row.Length, out int s, out int e);
            // Cleared first, so an empty valid range yields an all-zero row.
            output.Clear();
            if (e <= s)
            {
                return;
            }
            for (int u = s; u < e; u++)
            {
                // The valid part moves by shift; columns that would land outside the output are
                // dropped.
                int x = u + shift;
                if (x >= 0 && x < output.Length)
                {
                    output[x] = row[u];
                }
            }
            // Edge values are means of up to SlopeLength outermost valid pixels, fewer when the
            // valid range is shorter.
            float left = EdgeMean(row, s, Math.Min(e, s + _slopeLength));
            float right = EdgeMean(row, Math.Max(s, e - _slopeLength), e);
            // Padding runs outward from next to the shifted valid part to the row border; distance
            // 1 is the nearest padded column.
            for (int x = s + shift - 1, d = 1; x >= 0; x--, d++)
            {
                output[x] = Pad(left, d);
            }
            for (int x = e + shift, d = 1; x < output.Length; x++, d++)
            {
                output[x] = Pad(right, d);
            }
        }

        private float Pad(float edge, int distance)
        {
            switch (_mode)
            {
                case ProjectionPaddingMode.PaddingModeConstant:
                    return edge;
                case ProjectionPaddingMode.PaddingModeZeroFill:
                    return 0f;
                default:
                    // Linear fall from the edge value: edge * (1 - d / padLength), reaching 0 at d
                    // = padLength. Example: padLength 10 and d 5 give half the edge value.
                    return Math.Max(0f, edge * (1f - (float)distance / _padLength));
            }
        }

        private static float EdgeMean(Span<float> row, int from, int to)
        {
            float sum = 0;
            for (int u = from; u < to; u++)
            {
                sum += row[u];
            }
            return sum / (to - from);
        }

        /// <summary>
        /// Without a mask, or for rows beyond it, the whole width is valid. Otherwise mask[v, 0] is
        /// the inclusive start and mask[v, 1] the exclusive end, both clamped to the row.
        /// </summary>
        private static void Range(int[,] mask, int v, int width, out int start, out int end)
        {
            start = 0;
            end = width;
            if (mask != null && v < mask.GetLength(0))
            {
                start = Math.Max(0, mask[v, 0]);
                end = Math.Min(width, mask[v, 1]);
            }
        }

        public void Dispose()
        {
        }
    }

    internal static class ProjectionMatrixAngle
    {
        /// <summary>
        /// Angle in [0, 2 pi) of the focus point around the rotation centre, in the x-y plane.
        /// </summary>
        public static double GetProjectionAngle(this IProjectionMatrix matrix, double[] rotationCenter)
        {
            var focus = matrix.GetFocusPoint();
            double angle = Math.Atan2(focus[1] - rotationCenter[1], focus[0] - rotationCenter[0]);
            // Atan2 returns (-pi, pi]; negative angles are shifted up by 2 pi.
            return angle < 0 ? angle + 2 * Math.PI : angle;
        }
    }
}
