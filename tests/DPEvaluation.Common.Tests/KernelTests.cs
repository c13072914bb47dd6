using System;

using Evvovik.DataProcessing.Base.DataTypes;
using Evvovik.DPEvaluation.Common;
using Evvovik.DPEvaluation.Common.Interop;
using Evvovik.Phobos.Common;
using Xunit;

namespace DPEvaluation.Common.Tests
{
    public class KernelTests
    {
        /// <summary>
        /// At 0.5 mm per pixel, 100 pixels make 50 mm, so every ROI must lie within 25 mm of the
        /// centre.
        /// </summary>
        private const int Size = 100;
        private const float PixelMm = 0.5f;

        // 100 x 100 slice at 0.5 mm; ROIs are mm from the centre (top-left corner).
        private static VolumeSlice<float> Slice(Func<int, int, double> value)
        {
            var data = new float[Size * Size];
            for (var y = 0; y < Size; y++)
                for (var x = 0; x < Size; x++)
                    data[y * Size + x] = (float)value(x, y);
            return new VolumeSlice<float>(Size, Size, data) { PixelSize = new PixelSize(PixelMm, PixelMm) };
        }

        /// <summary>
        /// Box-Muller transform: two uniform draws per sample give a normal value with standard
        /// deviation sigma. 1 - NextDouble lies in (0, 1], so Log never sees zero. A fixed seed
        /// makes the test repeatable.
        /// </summary>
        private static Func<double> Gauss(int seed, double sigma)
        {
            var random = new Random(seed);
            return () => sigma * Math.Sqrt(-2 * Math.Log(1 - random.NextDouble())) * Math.Cos(2 * Math.PI * random.NextDouble());
        }

        private static double Erf(double x)
        {
            // Abramowitz-Stegun 7.1.26
            var t = 1 / (1 + 0.3275911 * Math.Abs(x));
            var y = 1 - (((((1.061405429 * t - 1.453152027) * t) + 1.421413741) * t - 0.284496736) * t + 0.254829592) * t * Math.Exp(-x * x);
            // The polynomial is valid for x >= 0; the sign is restored afterwards because erf is
            // odd.
            return Math.Sign(x) * y;
        }

        // Horizontal edge at row 50: 100 above, 300 below, blurred by a Gaussian of sigma pixels.
        private static VolumeSlice<float> Edge(double sigmaPx) =>
            Slice((x, y) => 200 + 100 * Erf((y + 0.5 - 50) / (Math.Sqrt(2) * sigmaPx)));

        [Fact]
        public void MeanAndNoiseOverRoi_FollowThePixelsAndIgnoreShading()
        {
            var wrapper = new PhantomDINWrapper();
            // -10 mm to +10 mm is pixels 30 to 69, a 40 x 40 pixel ROI.
            var roi = new RoiBaseClass(-10, -10, 20, 20);
            var noise = Gauss(1, 4);
            // Shading of 2 grey values per pixel across the ROI would dominate a plain SD.
            var slice = Slice((x, y) => 100 + 2 * (x - 50) + noise());

            // Over x = 30..69 the ramp 2 * (x - 50) averages -1, so the mean is about 99.
            Assert.InRange(wrapper.CalcMean(slice, roi), 98, 102);
            Assert.InRange(wrapper.CalcNoise(slice, roi), 3.6, 4.4);

            var noisier = Slice((x, y) => 100 + 2 * (x - 50) + 2 * noise());
            // The noise source keeps running, so this slice has fresh samples. Doubling sigma
            // should roughly double the result, and 1.8 leaves room for sampling scatter.
            Assert.True(wrapper.CalcNoise(noisier, roi) > 1.8 * wrapper.CalcNoise(slice, roi));
        }

        [Fact]
        public void OptimalMtf_SharperEdgeGivesLargerMtf50_NoEdgeGivesNoRoi()
        {
            var wrapper = new PhantomDINWrapper();
            // 5 x 8 mm ROIs centred on the edge, searched from x = -15 mm to +10 mm.
            var lower = new RoiBaseClass(-15, -4, 5, 8);
            // x = -15 mm is pixel 20 and +10 mm is pixel 70. Rows 42 to 57 (y from -4 mm, 8 mm
            // high) straddle the edge at row 50.
            var upper = new RoiBaseClass(10, -4, 5, 8);

            var sharp = wrapper.CalcOptimalMtf(Edge(0.7), lower, upper, false);
            var blurred = wrapper.CalcOptimalMtf(Edge(2.0), lower, upper, false);

            Assert.NotNull(sharp.UsedRoi);
            Assert.NotNull(blurred.UsedRoi);
            Assert.True(sharp.Mtf.Mtf50 > 1.5 * blurred.Mtf.Mtf50);
            // MTF falls with frequency, so the 10 % point lies at a higher frequency than the 50 %
            // point.
            Assert.True(blurred.Mtf.Mtf10 > blurred.Mtf.Mtf50);
            // Gaussian blur: MTF50 = 0.1874 / sigma cycles per pixel = 0.1874 lp/mm here.
            Assert.InRange(blurred.Mtf.Mtf50, 0.16, 0.22);

            // A flat, noisy slice has no edge, so no ROI is chosen.
            var flat = wrapper.CalcOptimalMtf(Slice((x, y) => 200 + Gauss(2, 3)()), lower, upper, false);
            Assert.Null(flat.UsedRoi);
        }

        [Fact]
        public void OptimalCnr_OfTwoKnownRegions()
        {
            var noise = Gauss(3, 1);
            // Left half 100 with sd 4, right half 140 with sd 3: CNR = 40 / 5 = 8.
            var slice = Slice((x, y) => x < 50 ? 100 + 4 * noise() : 140 + 3 * noise());

            // The ROIs cover pixels 10 to 29 and 70 to 89, each wholly inside one half. Noise is
            // sqrt(4² + 3²) = 5.
            var cnr = new PhantomDINWrapper().CalcOptimalCnr(slice, new RoiBaseClass(-20, -5, 10, 10), new RoiBaseClass(10, -5, 10, 10), false);

            Assert.InRange(cnr.Contrast, 38.5, 41.5);
            Assert.InRange(cnr.Ratio, 7, 9);
        }

        [Fact]
        public void HomogeneityAndUniformity_OnKnownImage()
        {
            var size = 8;
            var layout = new RegionOfInterestLayout(
                center: new RoiBaseClass(-4, -4, size, size),
                left: new RoiBaseClass(-20, -4, size, size),
                lower: new RoiBaseClass(-4, 12, size, size),
                right: new RoiBaseClass(12, -4, size, size),
                upper: new RoiBaseClass(-4, -20, size, size));
            // Everything 100 except the left region (x < 35 px), which reads 110.
            var slice = Slice((x, y) => x < 35 ? 110 : 100);
            // 8 mm ROIs are 16 pixels. The left ROI spans pixels 10 to 25, inside x < 35; the
            // others read 100.
            var wrapper = new PhantomDINWrapper();

            // The only difference between regions is 10 grey values, so the expected result is the
            // third argument divided by 10: 50 / 10 = 5.
            Assert.Equal(50 / 10.0, wrapper.CalcHomogeneity(slice, layout, 50), 6);
            // The third argument selects the result: 101 yields the left region's 110, 108 yields
            // the 100 of the others.
            Assert.Equal(110, wrapper.CalcUniformity(slice, layout, 101), 6);
            Assert.Equal(100, wrapper.CalcUniformity(slice, layout, 108), 6);
        }

        [Fact]
        public void RoiOutsideTheImage_Throws()
        {
            var slice = Slice((x, y) => 1);

            // An ROI 40 mm from the centre starts at pixel 130, beyond the 100-pixel slice.
            Assert.Throws<ArgumentOutOfRangeException>(() => new PhantomDINWrapper().CalcMean(slice, new RoiBaseClass(40, 40, 5, 5)));
        }
    }
}
