using System;
using System.Collections.Generic;
using System.Linq;

using Evvovik.DataProcessing.Base.DataTypes;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.Phobos.Common;

namespace Evvovik.DPEvaluation.Common.Interop
{
    /// <summary>
    /// Pixels of one rectangular region, copied row by row as double.
    /// </summary>
    internal sealed class ImageRoi
    {
        public ImageRoi(double[] values, int width, int height)
        {
            Values = values;
            Width = width;
            Height = height;
        }

        public double[] Values { get; }

        public int Width { get; }

        public int Height { get; }

        public double this[int x, int y] => Values[y * Width + x];
    }

    /// <summary>
    /// The pixel kernels the wrappers share: region statistics, MTF, CNR and ROI optimisation.
    /// ROIs reaching these kernels are in pixels; the wrappers convert millimetre ROIs with
    /// <see cref="RoiBaseClassExtensions.ToPixelRoi"/>.
    /// </summary>
    internal static class NativeKernels
    {
        #region region access

        /// <summary>
        /// Copies the part of the ROI that lies inside the image; a ROI with no pixel inside
        /// throws ArgumentOutOfRangeException.
        /// </summary>
        public static ImageRoi GetFloatImageRoi(IImage<float> img, IRoi roi)
        {
            var view = img.DataView;
            return GetImageRoi(img.Width, img.Height, roi, i => view.Array[view.Offset + i]);
        }

        public static ImageRoi GetUShortImageRoi(IImage<ushort> img, IRoi roi)
        {
            var view = img.DataView;
            return GetImageRoi(img.Width, img.Height, roi, i => view.Array[view.Offset + i]);
        }

        private static ImageRoi GetImageRoi(int imgWidth, int imgHeight, IRoi roi, Func<int, double> pixel)
        {
            var x0 = Math.Max(roi.X, 0);
            var y0 = Math.Max(roi.Y, 0);
            var x1 = Math.Min(roi.X + roi.Width, imgWidth);
            var y1 = Math.Min(roi.Y + roi.Height, imgHeight);
            if (x1 <= x0 || y1 <= y0)
            {
                throw new ArgumentOutOfRangeException(nameof(roi),
                    $"ROI ({roi.X}, {roi.Y}, {roi.Width}, {roi.Height}) lies outside the {imgWidth}x{imgHeight} image");
            }

            var w = x1 - x0;
            var h = y1 - y0;
            var values = new double[w * h];
            for (var y = 0; y < h; y++)
            {
                for (var x = 0; x < w; x++)
                {
                    values[y * w + x] = pixel((y0 + y) * imgWidth + x0 + x);
                }
            }
            return new ImageRoi(values, w, h);
        }

        /// <summary>
        /// Inverse of ToPixelRoi: pixel position back to millimetres from the image centre,
        /// keeping the millimetre size of the ROI it was made from.
        /// </summary>
        public static RoiBaseClass ToRoiMM(IRoi pixelRoi, IImageInfo img, RoiBaseClass sizeFrom)
        {
            return new RoiBaseClass(
                (pixelRoi.X - 0.5 - img.Width / 2d) * img.PixelSize.Width,
                (pixelRoi.Y - 0.5 - img.Height / 2d) * img.PixelSize.Height,
                sizeFrom.WidthMM,
                sizeFrom.HeightMM);
        }

        #endregion

        #region statistics

        public static double ComputeMean(ImageRoi r) => r.Values.Average();

        /// <summary>
        /// Sample standard deviation (n - 1); a single pixel gives 0.
        /// </summary>
        public static double ComputeStdDev(ImageRoi r)
        {
            var n = r.Values.Length;
            if (n < 2)
            {
                return 0;
            }
            var mean = ComputeMean(r);
            var sum = r.Values.Sum(v => (v - mean) * (v - mean));
            return Math.Sqrt(sum / (n - 1));
        }

        /// <summary>
        /// Standard deviation after removing the best-fitting plane, so a slow shading across the
        /// region (cupping, heel effect) does not count as noise.
        /// </summary>
        public static double ComputeNoise(ImageRoi r)
        {
            var n = r.Values.Length;
            if (n < 4)
            {
                return ComputeStdDev(r);
            }
            var mean = ComputeMean(r);
            var cx = (r.Width - 1) / 2d;
            var cy = (r.Height - 1) / 2d;
            double sxv = 0, sxx = 0, syv = 0, syy = 0;
            for (var y = 0; y < r.Height; y++)
            {
                for (var x = 0; x < r.Width; x++)
                {
                    var v = r[x, y] - mean;
                    sxv += (x - cx) * v;
                    sxx += (x - cx) * (x - cx);
                    syv += (y - cy) * v;
                    syy += (y - cy) * (y - cy);
                }
            }
            // Over a full rectangle with centred coordinates the plane's normal equations decouple.
            var gx = sxx > 0 ? sxv / sxx : 0;
            var gy = syy > 0 ? syv / syy : 0;
            double sum = 0;
            for (var y = 0; y < r.Height; y++)
            {
                for (var x = 0; x < r.Width; x++)
                {
                    var residual = r[x, y] - mean - gx * (x - cx) - gy * (y - cy);
                    sum += residual * residual;
                }
            }
            // Three parameters (mean and two slopes) were fitted.
            return Math.Sqrt(sum / (n - 3));
        }

        public static double ComputeDifference(ImageRoi a, ImageRoi b) => ComputeMean(a) - ComputeMean(b);

        /// <summary>
        /// Change of the known quantity per grey value between two regions:
        /// (knownA - knownB) / (meanA - meanB).
        /// </summary>
        public static double ComputeRatio(ImageRoi a, double knownA, ImageRoi b, double knownB)
        {
            var difference = ComputeDifference(a, b);
            if (difference == 0)
            {
                throw new InvalidOperationException("Both regions have the same mean grey value; no ratio can be formed");
            }
            return (knownA - knownB) / difference;
        }

        /// <summary>
        /// Fraction (0..1) of the region's pixels within [lower, upper].
        /// </summary>
        public static double ComputeValueInRange(ImageRoi r, double lower, double upper)
        {
            return r.Values.Count(v => v >= lower && v <= upper) / (double)r.Values.Length;
        }

        #endregion

        #region MTF

        /// <summary>
        /// Edge spread function across the region: profile along the direction of the stronger
        /// mean gradient, averaged along the edge. Returns the pixel size along the profile and
        /// the number of pixels averaged per profile point.
        /// </summary>
        private static double[] EdgeSpread(ImageRoi r, IPixelSize pixelSize, out double step, out int alongEdge)
        {
            double gx = 0, gy = 0;
            for (var y = 0; y < r.Height; y++)
            {
                for (var x = 0; x < r.Width; x++)
                {
                    if (x + 1 < r.Width) gx += Math.Abs(r[x + 1, y] - r[x, y]);
                    if (y + 1 < r.Height) gy += Math.Abs(r[x, y + 1] - r[x, y]);
                }
            }
            gx /= Math.Max(1, (r.Width - 1) * r.Height);
            gy /= Math.Max(1, r.Width * (r.Height - 1));

            double[] esf;
            if (gy > gx)
            {
                // Edge runs along x: one profile point per row.
                esf = new double[r.Height];
                for (var y = 0; y < r.Height; y++)
                {
                    for (var x = 0; x < r.Width; x++) esf[y] += r[x, y];
                    esf[y] /= r.Width;
                }
                step = pixelSize.Height;
                alongEdge = r.Width;
            }
            else
            {
                esf = new double[r.Width];
                for (var x = 0; x < r.Width; x++)
                {
                    for (var y = 0; y < r.Height; y++) esf[x] += r[x, y];
                    esf[x] /= r.Height;
                }
                step = pixelSize.Width;
                alongEdge = r.Height;
            }
            return esf;
        }

        /// <summary>
        /// Edge height of an edge spread function: difference of the means of its first and last
        /// quarter.
        /// </summary>
        private static double EdgeHeight(double[] esf)
        {
            var q = Math.Max(1, esf.Length / 4);
            return Math.Abs(esf.Skip(esf.Length - q).Average() - esf.Take(q).Average());
        }

        /// <summary>
        /// MTF of the edge in the region: edge spread -> line spread (first difference, Hann
        /// window centred on its peak) -> magnitude of the DFT normalised to zero frequency.
        /// Frequencies are in line pairs per mm. MTF10/MTF50 are the frequencies where the curve
        /// first falls below 0.1/0.5 (linear interpolation), or the highest frequency if it never does.
        /// </summary>
        public static MtfResult ComputeMtf(ImageRoi r, IPixelSize pixelSize)
        {
            var esf = EdgeSpread(r, pixelSize, out var step, out _);
            if (esf.Length < 3)
            {
                throw new ArgumentException("MTF region needs at least 3 pixels across the edge");
            }

            var n = esf.Length - 1;
            var lsf = new double[n];
            for (var i = 0; i < n; i++) lsf[i] = esf[i + 1] - esf[i];

            var peak = 0;
            for (var i = 1; i < n; i++) if (Math.Abs(lsf[i]) > Math.Abs(lsf[peak])) peak = i;
            var half = Math.Max(n / 2.0, 4.0);
            for (var i = 0; i < n; i++)
            {
                var d = Math.Abs(i - peak);
                lsf[i] *= d < half ? 0.5 * (1 + Math.Cos(Math.PI * d / half)) : 0;
            }

            var length = 64;
            while (length < n) length *= 2;

            var dc = lsf.Sum();
            if (Math.Abs(dc) < 1e-12)
            {
                throw new InvalidOperationException("No edge found in the MTF region");
            }

            var count = length / 2 + 1;
            var curve = new double[count];
            var frequencies = new double[count];
            for (var k = 0; k < count; k++)
            {
                double re = 0, im = 0;
                for (var i = 0; i < n; i++)
                {
                    var phi = -2 * Math.PI * k * i / length;
                    re += lsf[i] * Math.Cos(phi);
                    im += lsf[i] * Math.Sin(phi);
                }
                curve[k] = Math.Sqrt(re * re + im * im) / Math.Abs(dc);
                frequencies[k] = k / (length * step);
            }

            return new MtfResult(curve, frequencies, CrossingFrequency(curve, frequencies, 0.1), CrossingFrequency(curve, frequencies, 0.5));
        }

        private static double CrossingFrequency(double[] curve, double[] frequencies, double level)
        {
            for (var k = 1; k < curve.Length; k++)
            {
                if (curve[k] < level)
                {
                    var t = (curve[k - 1] - level) / (curve[k - 1] - curve[k]);
                    return frequencies[k - 1] + t * (frequencies[k] - frequencies[k - 1]);
                }
            }
            return frequencies[frequencies.Length - 1];
        }

        /// <summary>
        /// Pixel ROIs of the first ROI's size, one pixel apart, on the straight line from the first
        /// ROI's position to the second's (both included).
        /// </summary>
        private static List<IRoi> SearchPath(IRoi from, IRoi to)
        {
            var dx = to.X - from.X;
            var dy = to.Y - from.Y;
            var steps = Math.Max(Math.Abs(dx), Math.Abs(dy));
            var path = new List<IRoi>();
            for (var i = 0; i <= steps; i++)
            {
                var t = steps == 0 ? 0 : i / (double)steps;
                var x = (int)Math.Round(from.X + t * dx);
                var y = (int)Math.Round(from.Y + t * dy);
                // BasicRoi takes no negative position.
                if (x >= 0 && y >= 0) path.Add(new BasicRoi(x, y, from.Width, from.Height));
            }
            return path;
        }

        private static bool Inside(IImageInfo img, IRoi roi)
        {
            return roi.X >= 0 && roi.Y >= 0 && roi.Width > 0 && roi.Height > 0 &&
                   roi.X + roi.Width <= img.Width && roi.Y + roi.Height <= img.Height;
        }

        /// <summary>
        /// Moves an MTF-sized ROI from roi1 to roi2 and picks the position with the highest edge
        /// whose height stands clearly (5 standard errors) above the noise of its flat ends; returns
        /// null as position when no such edge exists.
        /// </summary>
        public static (IRoi usedRoi, MtfResult mtf) ComputeOptimalMtf(IImage<float> img, IRoi roi1, IRoi roi2)
        {
            IRoi best = null;
            double bestHeight = 0;
            foreach (var candidate in SearchPath(roi1, roi2).Where(c => Inside(img, c)))
            {
                var r = GetFloatImageRoi(img, candidate);
                var esf = EdgeSpread(r, img.PixelSize, out _, out var alongEdge);
                if (esf.Length < 4)
                {
                    continue;
                }
                var height = EdgeHeight(esf);
                var q = Math.Max(1, esf.Length / 4);
                var ends = esf.Take(q).Select(v => v - esf.Take(q).Average())
                    .Concat(esf.Skip(esf.Length - q).Select(v => v - esf.Skip(esf.Length - q).Average())).ToArray();
                // Spread of the averaged profile points in the flat ends is the standard error of
                // one point; it is at least the rounding floor so a noise-free edge passes.
                var standardError = Math.Sqrt(ends.Sum(v => v * v) / Math.Max(1, ends.Length - 2));
                if (height > 5 * standardError && height > 1e-9 && height > bestHeight)
                {
                    best = candidate;
                    bestHeight = height;
                }
            }

            if (best == null)
            {
                return (null, new MtfResult(0, double.NaN, double.NaN));
            }
            return (best, ComputeMtf(GetFloatImageRoi(img, best), img.PixelSize));
        }

        #endregion

        #region CNR

        /// <summary>
        /// Moves a ROI of roi1's size from roi1 to roi2. At each position its two ends across the line
        /// of travel, two fifths of it each (the inner object on one side of the border between
        /// them, the filling material on the other; the middle fifth with the blurred border is left
        /// out), give |mean1 - mean2| / sqrt(sd1^2 + sd2^2); the highest ratio is returned with its
        /// contrast |mean1 - mean2| and the two regions, the one with the higher mean first.
        /// </summary>
        public static (double ratio, double contrast, IRoi roi1, IRoi roi2) ComputeOptimalCnr(IImage<float> img, IRoi roi1, IRoi roi2)
        {
            var path = SearchPath(roi1, roi2).Where(c => Inside(img, c)).ToList();
            if (path.Count == 0)
            {
                throw new ArgumentOutOfRangeException(nameof(roi1), "CNR search range lies outside the image");
            }

            // Left and right ends, or upper and lower ones when the search runs vertically.
            var alongX = Math.Abs(roi2.X - roi1.X) >= Math.Abs(roi2.Y - roi1.Y);
            var best = (ratio: double.NaN, contrast: double.NaN, roi1: (IRoi)null, roi2: (IRoi)null);
            foreach (var c in path)
            {
                int w = c.Width * 2 / 5, h = c.Height * 2 / 5;
                var ends = alongX
                    ? new IRoi[] { new BasicRoi(c.X, c.Y, w, c.Height), new BasicRoi(c.X + c.Width - w, c.Y, w, c.Height) }
                    : new IRoi[] { new BasicRoi(c.X, c.Y, c.Width, h), new BasicRoi(c.X, c.Y + c.Height - h, c.Width, h) };
                var stats = ends.Select(end =>
                {
                    var r = GetFloatImageRoi(img, end);
                    return (mean: ComputeMean(r), sd: ComputeStdDev(r));
                }).ToArray();
                var contrast = Math.Abs(stats[0].mean - stats[1].mean);
                var ratio = contrast / Math.Sqrt(stats[0].sd * stats[0].sd + stats[1].sd * stats[1].sd);
                if (double.IsNaN(best.ratio) || ratio > best.ratio)
                {
                    best = stats[0].mean >= stats[1].mean
                        ? (ratio, contrast, ends[0], ends[1])
                        : (ratio, contrast, ends[1], ends[0]);
                }
            }
            return best;
        }

        #endregion

        #region ROI optimisation

        /// <summary>
        /// Shifts the given ROIs onto the phantom found in the slice.
        /// <para/>
        /// 1. Threshold ROI: its column profile gives the grey value halfway between background
        ///    and phantom; if the profile spans less than minGVOffset no phantom edge is trusted.
        ///    Otherwise the first and last crossing give the phantom's horizontal centre, and its
        ///    offset from the threshold ROI's centre shifts every ROI along x.
        /// 2. Each material ROI (PA6, POM, SNR) is then moved within half its size to the
        ///    position of least relative variation (sd / |mean|) whose pixels lie above the
        ///    threshold for at least 1 - minVariationThresh of the area; the move is kept only if
        ///    it lowers the relative variation by more than minVariationThresh.
        /// 3. The MTF ROI is moved within half its size to the highest edge, kept only if that
        ///    edge is at least minGVOffset high.
        /// Empty ROIs (zero size) are returned as they are.
        /// </summary>
        public static RegionsOfInterest OptimizeRois(IImage<float> img, float minVariationThresh, double minGVOffset, RegionsOfInterest rois, RoiBaseClass thresholdRoi)
        {
            var profileRoi = GetFloatImageRoi(img, thresholdRoi.ToPixelRoi(img));
            var profile = new double[profileRoi.Width];
            for (var x = 0; x < profileRoi.Width; x++)
            {
                for (var y = 0; y < profileRoi.Height; y++) profile[x] += profileRoi[x, y];
                profile[x] /= profileRoi.Height;
            }

            var low = profile.Min();
            var high = profile.Max();
            var threshold = (low + high) / 2;
            var shiftPx = 0;
            if (high - low >= minGVOffset)
            {
                var first = Array.FindIndex(profile, v => v > threshold);
                var last = Array.FindLastIndex(profile, v => v > threshold);
                shiftPx = (int)Math.Round((first + last) / 2d - (profile.Length - 1) / 2d);
            }
            else
            {
                threshold = double.NegativeInfinity;
            }

            RoiBaseClass Material(RoiBaseClass roi) => OptimizeMaterialRoi(img, roi, shiftPx, threshold, minVariationThresh);
            return new RegionsOfInterest(Material(rois.Pa6), Material(rois.Pom), OptimizeMtfRoi(img, rois.Mtf, shiftPx, minGVOffset), Material(rois.Snr));
        }

        private static bool IsEmpty(RoiBaseClass roi) => roi == null || roi.WidthMM <= 0 || roi.HeightMM <= 0;

        private static IEnumerable<IRoi> Neighbourhood(IImageInfo img, IRoi centre)
        {
            var rx = centre.Width / 2;
            var ry = centre.Height / 2;
            for (var dy = -ry; dy <= ry; dy++)
            {
                for (var dx = -rx; dx <= rx; dx++)
                {
                    if (centre.X + dx < 0 || centre.Y + dy < 0) continue;
                    var c = new BasicRoi(centre.X + dx, centre.Y + dy, centre.Width, centre.Height);
                    if (Inside(img, c)) yield return c;
                }
            }
        }

        /// <summary>
        /// The ROI moved by shiftPx along x, or unmoved if the move would leave the image.
        /// </summary>
        private static IRoi Shifted(IImageInfo img, IRoi roi, int shiftPx)
        {
            var x = roi.X + shiftPx;
            if (x >= 0 && x + roi.Width <= img.Width)
            {
                roi.X = x;
            }
            return roi;
        }

        private static RoiBaseClass OptimizeMaterialRoi(IImage<float> img, RoiBaseClass roi, int shiftPx, double threshold, float minVariationThresh)
        {
            if (IsEmpty(roi))
            {
                return roi;
            }
            var start = Shifted(img, roi.ToPixelRoi(img), shiftPx);
            if (!Inside(img, start))
            {
                return roi;
            }

            double Variation(ImageRoi r) => ComputeStdDev(r) / Math.Abs(ComputeMean(r));
            var startVariation = Variation(GetFloatImageRoi(img, start));
            IRoi best = start;
            var bestVariation = startVariation;
            foreach (var c in Neighbourhood(img, start))
            {
                var r = GetFloatImageRoi(img, c);
                if (ComputeValueInRange(r, threshold, double.PositiveInfinity) < 1 - minVariationThresh)
                {
                    continue;
                }
                var variation = Variation(r);
                if (variation < bestVariation)
                {
                    best = c;
                    bestVariation = variation;
                }
            }
            return ToRoiMM(startVariation - bestVariation > minVariationThresh ? best : start, img, roi);
        }

        private static RoiBaseClass OptimizeMtfRoi(IImage<float> img, RoiBaseClass roi, int shiftPx, double minGVOffset)
        {
            if (IsEmpty(roi))
            {
                return roi;
            }
            var start = Shifted(img, roi.ToPixelRoi(img), shiftPx);
            IRoi best = start;
            double bestHeight = 0;
            foreach (var c in Neighbourhood(img, start))
            {
                var height = EdgeHeight(EdgeSpread(GetFloatImageRoi(img, c), img.PixelSize, out _, out _));
                if (height > bestHeight)
                {
                    best = c;
                    bestHeight = height;
                }
            }
            return ToRoiMM(bestHeight >= minGVOffset ? best : start, img, roi);
        }

        #endregion
    }
}
