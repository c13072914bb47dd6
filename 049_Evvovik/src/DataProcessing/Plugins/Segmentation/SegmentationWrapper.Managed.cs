using System;
using System.Runtime.CompilerServices;
using Evvovik.DataProcessing.Base.Interfaces;

namespace Evvovik
{
    internal partial class NativeSegmentationHandle
    {
        unsafe private void Destroy()
        {
            _ptr = null;
        }
    }
}

namespace Evvovik.DataProcessing.Plugins.Segmentation
{
    /// <summary>
    /// The native segmentation object; its multi-level Otsu is written in C# in SegmentationWrapper.
    /// </summary>
    [NativeCppClass]
    internal struct SegmentationNative
    {
    }

    public unsafe partial class SegmentationWrapper
    {
        private const int HistogramBins = 256;

        private readonly bool _applyGauss;

        public SegmentationWrapper(bool applyGauss)
        {
            m_spSegmentationNative = new NativeSegmentationHandle();
            _applyGauss = applyGauss;
        }

        private float[] SegmentUShortData(IPixelAccessor<ushort> accessor, int cluster, SegmentationMethod method)
        {
            // The total is computed in long so many slices of a large plane do not overflow int.
            var values = new float[(long)accessor.Width * accessor.Height * accessor.SliceCount];
            int plane = accessor.Width * accessor.Height;
            for (int s = 0; s < accessor.SliceCount; s++)
            {
                // Every ushort value up to 65535 fits a float exactly.
                ushort* data = (ushort*)accessor.GetSlicePointer(s);
                for (int i = 0; i < plane; i++)
                    values[(long)s * plane + i] = data[i];
            }
            return MultiLevelOtsu(values, cluster, method);
        }

        private float[] SegmentFloatData(IPixelAccessor<float> accessor, int cluster, SegmentationMethod method)
        {
            var values = new float[(long)accessor.Width * accessor.Height * accessor.SliceCount];
            int plane = accessor.Width * accessor.Height;
            for (int s = 0; s < accessor.SliceCount; s++)
            {
                float* data = (float*)accessor.GetSlicePointer(s);
                for (int i = 0; i < plane; i++)
                    values[(long)s * plane + i] = data[i];
            }
            return MultiLevelOtsu(values, cluster, method);
        }

        /// <summary>
        /// cluster - 1 thresholds that split a 256-bin histogram of the values (Gauss-smoothed if asked) into cluster
        /// classes of largest between-class variance; each threshold is the upper edge of its class.
        /// Null when the values cannot be split (fewer than two clusters, one value only, unknown method).
        /// </summary>
        private float[] MultiLevelOtsu(float[] values, int cluster, SegmentationMethod method)
        {
            // Null for any method but ML_OTSU, for fewer than two clusters and for no values.
            if (method != SegmentationMethod.ML_OTSU || cluster < 2 || values.Length == 0)
                return null;

            float min = float.MaxValue, max = float.MinValue;
            foreach (var v in values)
            {
                min = Math.Min(min, v);
                max = Math.Max(max, v);
            }
            // Also catches all-equal values, and NaN, since Math.Min and Math.Max return NaN when
            // it appears.
            if (!(max > min))
                return null;

            // For example, a minimum of 0 and a maximum of 1024 give 4.0 per bin.
            double binWidth = ((double)max - min) / HistogramBins;
            var hist = new double[HistogramBins];
            // The maximum itself maps to bin 256 and is folded into the last bin.
            foreach (var v in values)
                hist[Math.Min(HistogramBins - 1, (int)((v - min) / binWidth))]++;
            // Smoothing comes before the prefix sums, so the thresholds follow the smoothed
            // histogram.
            if (_applyGauss)
                hist = Smooth(hist);

            // prefix sums of weight and of weight * bin centre
            var p = new double[HistogramBins + 1];
            var s = new double[HistogramBins + 1];
            for (int i = 0; i < HistogramBins; i++)
            {
                p[i + 1] = p[i] + hist[i];
                // Bin centre is min + (i + 0.5) × binWidth.
                s[i + 1] = s[i] + hist[i] * (min + (i + 0.5) * binWidth);
            }

            // best[k, i]: largest sum of S^2/P over k + 1 classes covering bins 0..i; last[k, i]: first bin of the last class
            var best = new double[cluster, HistogramBins];
            var last = new int[cluster, HistogramBins];
            // With one class, bins 0..i form a single class.
            for (int i = 0; i < HistogramBins; i++)
                best[0, i] = ClassTerm(p, s, 0, i);
            // Between-class variance equals the sum of S²/P over the classes minus a constant
            // total term, so maximising that sum maximises the variance.
            for (int k = 1; k < cluster; k++)
            {
                // k + 1 classes need at least k + 1 bins, hence i starts at k. The work grows with
                // cluster × 256².
                for (int i = k; i < HistogramBins; i++)
                {
                    // MinValue lets the first split always win. An empty class scores 0, not minus
                    // infinity.
                    best[k, i] = double.MinValue;
                    for (int m = k; m <= i; m++)
                    {
                        // m ≥ k leaves at least k bins, 0..m-1, for the first k classes.
                        double value = best[k - 1, m - 1] + ClassTerm(p, s, m, i);
                        if (value > best[k, i])
                        {
                            best[k, i] = value;
                            last[k, i] = m;
                        }
                    }
                }
            }

            var thresholds = new float[cluster - 1];
            // The walk goes back from the last bin, taking the start of each class in turn.
            int end = HistogramBins - 1;
            for (int k = cluster - 1; k > 0; k--)
            {
                int start = last[k, end];
                // The lower edge of the start bin. With min 0, bin width 4 and start 64, the
                // threshold is 256.
                thresholds[k - 1] = (float)(min + start * binWidth);
                end = start - 1;
            }
            return thresholds;
        }

        private static double ClassTerm(double[] p, double[] s, int first, int lastBin)
        {
            double weight = p[lastBin + 1] - p[first];
            double sum = s[lastBin + 1] - s[first];
            // An empty class adds 0 instead of dividing by zero.
            return weight > 0 ? sum * sum / weight : 0;
        }

        private static double[] Smooth(double[] hist)
        {
            // Gaussian of sigma one bin, cut at two sigma
            var kernel = new double[5];
            for (int i = -2; i <= 2; i++)
                kernel[i + 2] = Math.Exp(-0.5 * i * i);
            var result = new double[hist.Length];
            for (int i = 0; i < hist.Length; i++)
            {
                double value = 0, norm = 0;
                for (int k = -2; k <= 2; k++)
                {
                    int j = i + k;
                    // Bins outside the histogram are skipped, not taken as zero, so the edge bins
                    // keep their mass.
                    if (j < 0 || j >= hist.Length)
                        continue;
                    value += kernel[k + 2] * hist[j];
                    norm += kernel[k + 2];
                }
                // norm is never zero because the centre weight always counts.
                result[i] = value / norm;
            }
            return result;
        }
    }
}
