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
        /// gradient lines as one kernel edge each and looks for the opposite edge, the highest peak
        /// of the gradient profile above its mean, searchRoiWidthMm (searchRoiHeightMm) ± toleranceMm
        /// away. Both edges are located between pixels (parabola through the peak and its neighbours).
        /// With allowSinglePeakDetection a missing opposite edge is placed at the expected distance
        /// towards the image centre. Returns the kernel in the pixel coordinates of the uncropped
        /// image, or null.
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

            // An edge at e lies between pixels e - 0.5 and e + 0.5, so the kernel starts at pixel e1 + 0.5.
            return new BasicRoi((int)Math.Round(columns.Value.first + 0.5) + offset, (int)Math.Round(rows.Value.first + 0.5) + offset,
                (int)Math.Round(columns.Value.second - columns.Value.first), (int)Math.Round(rows.Value.second - rows.Value.first));
        }

        private static (double first, double second)? FindEdges(float[] profile, double expectedPx, double tolerancePx, bool allowSinglePeak)
        {
            int strongest = Array.IndexOf(profile, profile.Max());
            double mean = profile.Average();

            // The opposite edge must be a peak of the profile (no lower than its neighbours) that stands above its mean.
            var partner = profile
                .Select((value, index) => (value, index))
                .Where(entry => Math.Abs(Math.Abs(entry.index - strongest) - expectedPx) <= tolerancePx)
                .Where(entry => entry.index > 0 && entry.index < profile.Length - 1 && entry.value > mean &&
                                entry.value >= profile[entry.index - 1] && entry.value >= profile[entry.index + 1])
                .OrderByDescending(entry => entry.value)
                .FirstOrDefault();

            double edge = SubPixelPeak(profile, strongest);
            double other;
            if (partner.value > 0)
            {
                other = SubPixelPeak(profile, partner.index);
            }
            else if (allowSinglePeak)
            {
                other = strongest < profile.Length / 2 ? edge + expectedPx : edge - expectedPx;
                if (other < 0 || other > profile.Length - 1)
                {
                    return null;
                }
            }
            else
            {
                return null;
            }

            return (Math.Min(edge, other), Math.Max(edge, other));
        }

        /// <summary>
        /// Vertex of the parabola through the peak and its two neighbours: a step between pixels i and
        /// i + 1 gives two equal peak values and the edge i + 0.5.
        /// </summary>
        private static double SubPixelPeak(float[] profile, int peak)
        {
            if (peak <= 0 || peak >= profile.Length - 1)
            {
                return peak;
            }

            double left = profile[peak - 1], centre = profile[peak], right = profile[peak + 1];
            double curvature = left - 2 * centre + right;
            return curvature < 0 ? peak + 0.5 * (left - right) / curvature : peak;
        }
    }
}
