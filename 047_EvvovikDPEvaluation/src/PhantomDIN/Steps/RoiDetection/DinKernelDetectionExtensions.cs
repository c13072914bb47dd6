using System;
using System.Linq;

using Evvovik.DataProcessing.Base.DataTypes;
using Evvovik.DataProcessing.Base.Interfaces;

namespace Evvovik.DPEvaluation.PhantomDIN.Steps.RoiDetection
{
    /// <summary>
    /// DIN kernel search with an expected kernel size, as DinKernelDetector calls it.
    /// </summary>
    public static class DinKernelDetectionExtensions
    {
        /// <summary>
        /// Crops offset pixels from every border, then takes the strongest vertical and horizontal
        /// gradient lines as one kernel edge each and looks for the opposite edge
        /// searchRoiWidthMm (searchRoiHeightMm) ± toleranceMm away. With allowSinglePeakDetection a
        /// missing opposite edge is placed at the expected distance towards the image centre.
        /// Returns the kernel in the pixel coordinates of the uncropped image, or null.
        /// </summary>
        public static IRoi DetectDinKernelRoi<T>(this IImage<T> image, int offset, int searchRoiWidthMm, int searchRoiHeightMm, int toleranceMm, bool allowSinglePeakDetection)
        {
            if (image == null)
            {
                throw new ArgumentNullException(nameof(image));
            }

            int width = image.Width - 2 * offset;
            int height = image.Height - 2 * offset;

            if (offset < 0 || width < 3 || height < 3)
            {
                return null;
            }

            IImage<float> source = ImageGenericConverter.ConvertImage<T, float>(image);
            var cropped = new BasicImage<float>(width, height) { PixelSizeX = image.PixelSizeX, PixelSizeY = image.PixelSizeY };
            cropped.Allocate();

            for (int row = 0; row < height; row++)
            {
                Array.Copy(source.Data, (row + offset) * image.Width + offset, cropped.Data, row * width, width);
            }

            cropped.MedianFilter(3, true);

            float[] derivative = { 1f, 0f, -1f };
            float[] smooth = { 1f, 2f, 1f };
            IImage<float> gradientY = cropped.ConvolveRow(derivative).ConvolveCol(smooth);
            IImage<float> gradientX = cropped.ConvolveRow(smooth).ConvolveCol(derivative);

            var rowProfile = new float[height];
            var columnProfile = new float[width];

            // Border pixels are not convolved, so the outermost line on each side is left out.
            for (int row = 1; row < height - 1; row++)
            {
                for (int col = 1; col < width - 1; col++)
                {
                    int i = row * width + col;
                    float magnitude = (float)Math.Sqrt(gradientX.Data[i] * gradientX.Data[i] + gradientY.Data[i] * gradientY.Data[i]);
                    rowProfile[row] += magnitude / width;
                    columnProfile[col] += magnitude / height;
                }
            }

            var columns = FindEdges(columnProfile, searchRoiWidthMm / image.PixelSizeX, toleranceMm / image.PixelSizeX, allowSinglePeakDetection);
            var rows = FindEdges(rowProfile, searchRoiHeightMm / image.PixelSizeY, toleranceMm / image.PixelSizeY, allowSinglePeakDetection);

            if (columns == null || rows == null)
            {
                return null;
            }

            return new BasicRoi(columns.Value.first + offset, rows.Value.first + offset,
                columns.Value.second - columns.Value.first, rows.Value.second - rows.Value.first);
        }

        private static (int first, int second)? FindEdges(float[] profile, double expectedPx, double tolerancePx, bool allowSinglePeak)
        {
            int strongest = Array.IndexOf(profile, profile.Max());

            var partner = profile
                .Select((value, index) => (value, index))
                .Where(entry => Math.Abs(Math.Abs(entry.index - strongest) - expectedPx) <= tolerancePx)
                .OrderByDescending(entry => entry.value)
                .FirstOrDefault();

            int other;
            if (partner.value > 0)
            {
                other = partner.index;
            }
            else if (allowSinglePeak)
            {
                other = strongest < profile.Length / 2 ? strongest + (int)Math.Round(expectedPx) : strongest - (int)Math.Round(expectedPx);
                if (other < 0 || other >= profile.Length)
                {
                    return null;
                }
            }
            else
            {
                return null;
            }

            return (Math.Min(strongest, other), Math.Max(strongest, other));
        }
    }
}
