using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Evvovik.DataProcessing.Base.DataTypes;
using Evvovik.DataProcessing.Base.Definitions;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.Tests.Shared;
using Xunit;

namespace Plugins.Corrections1.Tests
{
    public class CorrectionChainTests
    {
        private const string Sink = "EchoDataSink";
        private const string Ns = "Evvovik.DataProcessing.Plugins.";

        /// <summary>
        /// 2x2 frame of the given type, pixels in row-major order.
        /// </summary>
        private static ProjectionImage<ushort> Frame(FRAME_TYPE type, params ushort[] pixels)
        {
            return new ProjectionImage<ushort>(2, 2, pixels) { FrameTypeSi = type };
        }

        private static T[] Pixels<T>(IImage<T> image) => image.DataView.ToArray();

        /// <summary>
        /// The correctors here emit an image stack. Exactly one result holding exactly one slice is
        /// expected.
        /// </summary>
        private static IProjectionImage<T> SingleSlice<T>(List<Evvovik.DataProcessing.Base.ComponentTypes.DataAvailableEventArguments> results)
        {
            var stack = Assert.IsAssignableFrom<IImageStack<T, IProjectionImage<T>>>(Assert.Single(results).DataObject);
            return stack.GetSlices().Single();
        }

        /// <summary>
        /// Metadata stating one X-ray image count.
        /// </summary>
        private static Dictionary<string, object> XRayCount() => new Dictionary<string, object> { { "xrayimagecount", 1 } };

        [Fact]
        public void DarkCurrentCorrectorSubtractsAveragedDarkFrames()
        {
            // the first dark frame is dropped, the next two average to (15, 25, 35, 45); offset 2 is added, below 0 clamps
            var parameters = XElement.Parse("<Params><PreDrop>1</PreDrop><MinDCImageCount>2</MinDCImageCount><Offset>2</Offset></Params>");
            using var chain = new PluginChain(("dc", Ns + "DarkCurrentCorrector.DarkCurrentCorrector", parameters), ("sink", Sink, null));

            var results = chain.Run(
                Frame(FRAME_TYPE.FT_DARK, 1000, 1000, 1000, 1000),
                Frame(FRAME_TYPE.FT_DARK, 10, 20, 30, 40),
                Frame(FRAME_TYPE.FT_DARK, 20, 30, 40, 50),
                Frame(FRAME_TYPE.FT_XRAY, 100, 100, 100, 10));

            Assert.True(chain.Errors.IsEmpty, string.Join("\n", chain.Errors));
            var corrected = SingleSlice<ushort>(results);
            // 100-15+2 = 87, 100-25+2 = 77, 100-35+2 = 67. 10-45+2 is negative and clamps to 0.
            Assert.Equal(new ushort[] { 87, 77, 67, 0 }, Pixels(corrected));
            // The added offset is recorded on the corrected image.
            Assert.Equal((ushort)2, corrected.Offset);
        }

        [Fact]
        public void DarkCurrentCorrectorReportsXRayFramesWithoutEnoughDarkFramesAndDropsFloatImages()
        {
            var parameters = XElement.Parse("<Params><PreDrop>0</PreDrop><MinDCImageCount>2</MinDCImageCount></Params>");
            using var chain = new PluginChain(("dc", Ns + "DarkCurrentCorrector.DarkCurrentCorrector", parameters), ("sink", Sink, null));

            // The float dark frame is dropped, not averaged. Only one dark frame counts, so the
            // X-ray frame is reported and not emitted.
            var results = chain.Run(
                new ProjectionImage<float>(2, 2, new float[4]) { FrameTypeSi = FRAME_TYPE.FT_DARK },
                Frame(FRAME_TYPE.FT_DARK, 10, 20, 30, 40),
                Frame(FRAME_TYPE.FT_XRAY, 100, 100, 100, 100));

            Assert.Empty(results);
            Assert.Contains(chain.Errors, e => e.Contains("1 dark frames averaged, 2 required"));
        }

        [Fact]
        public void SpcsDcCorrectorSubtractsDarkImageIntoFloatFramesOrOnlyConvertsWithoutOffsetFrames()
        {
            // SkipDcImageCount drops the 1000 frame here. The two remaining dark frames average to
            // (15, 25, 35, 45).
            var parameters = XElement.Parse("<Params><SkipDcImageCount>1</SkipDcImageCount><MinDcImageCount>2</MinDcImageCount></Params>");
            using (var chain = new PluginChain(("dc", Ns + "SPCSFrameCorrections.DcCorrector", parameters), ("sink", Sink, null)))
            {
                var results = chain.Run(
                    Frame(FRAME_TYPE.FT_DARK, 1000, 1000, 1000, 1000),
                    Frame(FRAME_TYPE.FT_DARK, 10, 20, 30, 40),
                    Frame(FRAME_TYPE.FT_DARK, 20, 30, 40, 50),
                    Frame(FRAME_TYPE.FT_XRAY, 100, 100, 100, 10));

                Assert.True(chain.Errors.IsEmpty, string.Join("\n", chain.Errors));
                // The output is float, unclamped and without offset, so 10-45 gives -35.
                Assert.Equal(new float[] { 85, 75, 65, -35 }, Pixels(SingleSlice<float>(results)));
            }

            // fallback mode: no offset frames at all
            using (var chain = new PluginChain(("dc", Ns + "SPCSFrameCorrections.DcCorrector", parameters), ("sink", Sink, null)))
            {
                // With no dark frames the X-ray frame is only converted to float and its values
                // stay unchanged.
                var results = chain.Run(Frame(FRAME_TYPE.FT_XRAY, 100, 200, 300, 400));

                Assert.Equal(new float[] { 100, 200, 300, 400 }, Pixels(SingleSlice<float>(results)));
            }
        }

        [Fact]
        public void LogMinMaxRowCorrectorLogarithmisesAndMarksRoiRows()
        {
            // BitDepth 4: I0 = 16; ln(16 / I), I limited to 1..16; the mask value -1 stays
            var parameters = XElement.Parse("<Params><BitDepth>4</BitDepth></Params>");
            using var chain = new PluginChain(XRayCount(), ("log", Ns + "LogMinMaxRowCorrector.LogMinMaxRowCorrector", parameters), ("sink", Sink, null));
            // The ROI starts at row 1 with height 1, so it covers the second row only.
            var image = new ProjectionImage<float>(2, 2, new float[] { 4, 8, 0.5f, -1 }) { Roi = new BasicRoi(0, 1, 2, 1) };

            var results = chain.Run(image, new ProjectionImage<ushort>(2, 2, new ushort[4]));

            var output = Assert.IsAssignableFrom<IImage<float>>(Assert.Single(results).DataObject);
            // 4 gives ln(16/4), 8 gives ln 2, and 0.5 is raised to 1, giving ln 16.
            var expected = new[] { Math.Log(4), Math.Log(2), Math.Log(16), -1 };
            Assert.Equal(expected, Pixels(output).Select(v => (double)v).ToArray(), (a, b) => Math.Abs(a - b) < 1e-5);
            var rowMask = (int[,])chain.MetaData.GetMetaData("RowMask", output.GetMetaDataIndex("RowMask"));
            // Each row gets a pair of first column and exclusive end column. The row outside the
            // ROI gets the empty span {2,0}, the ROI row the full span {0,2}.
            Assert.Equal(new[,] { { 2, 0 }, { 0, 2 } }, rowMask);
        }

        [Fact]
        public void RippleReductionFilterEqualisesRowsOverSamplingWindow()
        {
            // the window is column 0: row means 2 and 4 are brought to their mean 3
            var parameters = XElement.Parse("<Params><SamplingPointLocation>0</SamplingPointLocation><WindowWidth>1</WindowWidth></Params>");
            using var chain = new PluginChain(("ripple", Ns + "RippleReductionFilter.RippleReductionFilter", parameters), ("sink", Sink, null));

            var results = chain.Run(new ProjectionImage<float>(3, 2, new float[] { 2, 4, 6, 4, 8, 12 }));

            var output = Assert.IsAssignableFrom<IImage<float>>(Assert.Single(results).DataObject);
            // Row 0 is scaled by 3/2 and row 1 by 3/4, so 2,4,6 and 4,8,12 both become 3,6,9.
            Assert.Equal(new float[] { 3, 6, 9, 3, 6, 9 }, Pixels(output));
        }

        [Fact]
        public void RectificationKeepsRowMaskPixelsAndSetsRoiFromRowMask()
        {
            using var chain = new PluginChain(XRayCount(), ("rect", Ns + "Rectification.Rectification", null), ("sink", Sink, null));
            var image = new ProjectionImage<float>(3, 3, new float[] { 1, 2, 3, 4, 5, 6, 7, 8, 9 });
            // Pairs are first column and exclusive end column per row: {3,0} keeps nothing, {0,3}
            // keeps the whole row, {1,2} keeps column 1 only.
            image.SetMetaDataIndex("RowMask", chain.MetaData.SetMetaData("RowMask", new[,] { { 3, 0 }, { 0, 3 }, { 1, 2 } }));

            var results = chain.Run(image, new byte[] { 1 });

            var output = Assert.IsAssignableFrom<IImage<float>>(Assert.Single(results).DataObject);
            Assert.Equal(new float[] { 0, 0, 0, 4, 5, 6, 0, 8, 0 }, Pixels(output));
            // The ROI covers rows 1 and 2, the rows whose span keeps at least one pixel.
            Assert.Equal((1, 2), (output.Roi.Y, output.Roi.Height));
            Assert.Equal(true, chain.MetaData.GetMetaData("RectificationDone"));
        }
    }
}
