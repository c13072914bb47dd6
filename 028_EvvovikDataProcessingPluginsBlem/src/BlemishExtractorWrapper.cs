using System;
using System.Collections.Generic;
using Evvovik.DataProcessing.Base.Definitions;
using Evvovik.DataProcessing.Base.Interfaces;

namespace Evvovik.DataProcessing.Plugins.BlemishExtractor
{
    /// <summary>
    /// Finds defect pixels in dark and X-ray (fluoro) frames: per frame kind the frames are averaged; a pixel is a blemish
    /// when its mean lies more than Min/MaxFactor standard deviations (of the whole mean image) below/above the image mean,
    /// or more than Min/MaxBlockFactor of them below/above the mean of its BlockSize x BlockSize block; a blinker when its
    /// standard deviation over the frames exceeds the mean one by more than BlinkerFactor standard deviations of those.
    /// </summary>
    public class BlemishExtractorWrapper : IDisposable
    {
        /// <summary>
        /// A per-pixel running sum and sum of squares are enough for the mean and variance, so the
        /// frames themselves are not kept.
        /// </summary>
        private sealed class FrameSum
        {
            public double[] Sum;
            public double[] SumSq;
            public int Count;
        }

        private readonly object _lock = new object();
        private BlemishExtractorParameter _parameter;
        private readonly FrameSum _dark = new FrameSum();
        private readonly FrameSum _xray = new FrameSum();
        private int _width;
        private int _height;

        public void Initialize(BlemishExtractorParameter parameter)
        {
            _parameter = parameter;
        }

        public void ProcessDataObject(IImage<float> image, bool fluoro)
        {
            var view = image.DataView;
            lock (_lock)
            {
                var frames = fluoro ? _xray : _dark;
                // The first frame of each kind fixes its pixel count, and a later frame with a
                // different count throws. Width and height come from the latest frame and drive
                // all row, column and block arithmetic.
                if (frames.Sum == null)
                {
                    frames.Sum = new double[view.Count];
                    frames.SumSq = new double[view.Count];
                }
                if (frames.Sum.Length != view.Count)
                {
                    throw new ArgumentException("Image size differs from the first image");
                }
                _width = image.Width;
                _height = image.Height;
                for (int i = 0; i < view.Count; i++)
                {
                    double v = view.Array[view.Offset + i];
                    frames.Sum[i] += v;
                    frames.SumSq[i] += v * v;
                }
                frames.Count++;
            }
        }

        public void GetBlemishMap(ref BlemishMapItem[] blemishes)
        {
            // This throws only when neither kind has frames; a kind with none is skipped in
            // Detect.
            if (_dark.Count == 0 && _xray.Count == 0)
            {
                throw new InvalidOperationException("No frames processed");
            }
            // The map is keyed by pixel offset, so the result is sorted by offset with one entry
            // per pixel. Dark detection runs first, so a pixel flagged in both keeps its dark
            // entry.
            var found = new SortedDictionary<int, BlemishMapItem>();
            Detect(_dark, _parameter.DarkMinFactor, _parameter.DarkMaxFactor, _parameter.DarkMinBlockFactor, _parameter.DarkMaxBlockFactor,
                BlemishMapItem.BlemishOrigin.AutoDetectDark, found);
            Detect(_xray, _parameter.XRayMinFactor, _parameter.XRayMaxFactor, _parameter.XRayMinBlockFactor, _parameter.XRayMaxBlockFactor,
                BlemishMapItem.BlemishOrigin.AutoDetectXRay, found);
            blemishes = new BlemishMapItem[found.Count];
            found.Values.CopyTo(blemishes, 0);
        }

        public void GetStatistics(ref double darkMean, ref double darkDev, ref double xRayMean, ref double xRayDev)
        {
            // For a kind with no frames, its ref arguments are left as passed in.
            if (_dark.Count > 0)
            {
                MeanAndDeviation(Mean(_dark), out darkMean, out darkDev);
            }
            if (_xray.Count > 0)
            {
                MeanAndDeviation(Mean(_xray), out xRayMean, out xRayDev);
            }
        }

        private void Detect(FrameSum frames, float minFactor, float maxFactor, float minBlockFactor, float maxBlockFactor,
            BlemishMapItem.BlemishOrigin origin, SortedDictionary<int, BlemishMapItem> found)
        {
            if (frames.Count == 0)
            {
                return;
            }
            double[] mean = Mean(frames);
            MeanAndDeviation(mean, out double imageMean, out double deviation);
            // A BlockSize below 1 is treated as 1. Edge blocks are cut off at the image border,
            // and blockCount counts only real pixels; a width of 10 with block 4 gives blocks 4, 4
            // and 2 columns wide.
            int block = Math.Max(1, _parameter.BlockSize);
            for (int by = 0; by < _height; by += block)
            {
                for (int bx = 0; bx < _width; bx += block)
                {
                    double blockSum = 0;
                    int blockCount = 0;
                    ForBlock(bx, by, block, i => { blockSum += mean[i]; blockCount++; });
                    double blockMean = blockSum / blockCount;
                    ForBlock(bx, by, block, i =>
                    {
                        double v = mean[i];
                        // Both tests scale the whole-image deviation, not the block's own. The low
                        // test wins, so a pixel is never both dark and hot. With mean 100,
                        // deviation 5 and minFactor 3, values below 85 are dark.
                        if (v < imageMean - minFactor * deviation || v < blockMean - minBlockFactor * deviation)
                        {
                            Add(found, i, BlemishMapItem.BlemishTypes.SingleBlemish, BlemishMapItem.BlemishReason.DarkPixel, origin);
                        }
                        else if (v > imageMean + maxFactor * deviation || v > blockMean + maxBlockFactor * deviation)
                        {
                            Add(found, i, BlemishMapItem.BlemishTypes.SingleBlemish, BlemishMapItem.BlemishReason.HotPixel, origin);
                        }
                    });
                }
            }
            // Per-pixel noise needs at least two frames.
            if (frames.Count < 2)
            {
                return;
            }
            var noise = new double[mean.Length];
            for (int i = 0; i < noise.Length; i++)
            {
                // This is the population variance, E[x²] minus mean², clamped at 0 against
                // rounding. Frames 2 and 4 give 20/2 - 3² = 1, a deviation of 1.
                noise[i] = Math.Sqrt(Math.Max(0, frames.SumSq[i] / frames.Count - mean[i] * mean[i]));
            }
            MeanAndDeviation(noise, out double noiseMean, out double noiseDeviation);
            for (int i = 0; i < noise.Length; i++)
            {
                // Only pixels not already in the map become blinkers, and they get
                // BlinkerDetection as origin whatever the frame kind.
                if (noise[i] > noiseMean + _parameter.BlinkerFactor * noiseDeviation && !found.ContainsKey(i))
                {
                    Add(found, i, BlemishMapItem.BlemishTypes.BlinkerBlemish, BlemishMapItem.BlemishReason.Blinker, BlemishMapItem.BlemishOrigin.BlinkerDetection);
                }
            }
        }

        private void ForBlock(int bx, int by, int block, Action<int> action)
        {
            for (int y = by; y < Math.Min(by + block, _height); y++)
            {
                for (int x = bx; x < Math.Min(bx + block, _width); x++)
                {
                    action(y * _width + x);
                }
            }
        }

        private void Add(SortedDictionary<int, BlemishMapItem> found, int offset, BlemishMapItem.BlemishTypes type,
            BlemishMapItem.BlemishReason reason, BlemishMapItem.BlemishOrigin origin)
        {
            if (!found.ContainsKey(offset))
            {
                found[offset] = new BlemishMapItem
                {
                    BlemishType = type, Offset = offset, Row = offset / _width, Col = offset % _width, Len = 1, Reason = reason, Origin = origin
                };
            }
        }

        private static double[] Mean(FrameSum frames)
        {
            var mean = new double[frames.Sum.Length];
            for (int i = 0; i < mean.Length; i++)
            {
                mean[i] = frames.Sum[i] / frames.Count;
            }
            return mean;
        }

        private static void MeanAndDeviation(double[] values, out double mean, out double deviation)
        {
            double sum = 0, sumSq = 0;
            foreach (double v in values)
            {
                sum += v;
                sumSq += v * v;
            }
            mean = sum / values.Length;
            // This uses the same population formula: dividing by n, clamped at 0.
            deviation = Math.Sqrt(Math.Max(0, sumSq / values.Length - mean * mean));
        }

        public void Dispose()
        {
            _dark.Sum = null;
            _xray.Sum = null;
        }
    }
}
