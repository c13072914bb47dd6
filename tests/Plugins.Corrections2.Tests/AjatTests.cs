/*
 * Runs Ajat plugins inside a PluginChain and checks what the echo sink hands back. Sensor geometry
 * reaches each component through the "AjatSensorParams" metadata entry. The reorder test cuts one
 * raw byte packet into a stack of frames. The gap tests check that a gap row is refilled by linear
 * interpolation, and that a missing geometry entry gives an error while the image passes through
 * uncorrected.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Evvovik.DataProcessing.Base.DataTypes;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DataProcessing.Plugins.AjatCorrections.Interop.Parameter;
using Evvovik.Tests.Shared;
using Xunit;

namespace Plugins.Corrections2.Tests
{
    public class AjatTests
    {
        /// <summary>
        /// Last component of every chain here; the results the tests read are the objects this sink
        /// received.
        /// </summary>
        private const string Sink = "EchoDataSink";
        private const string GapCorrector = "Evvovik.DataProcessing.Plugins.AjatGapCorrector.AjatGapCorrector";

        /// <summary>
        /// Selects the linear image type in the normalization settings; both gap-corrector tests
        /// share this parameter block.
        /// </summary>
        private static readonly XElement LinearGaps =
            XElement.Parse("<Params><NormalizationSettings><ImageType>AJAT_IT_LINEAR</ImageType></NormalizationSettings></Params>");

        [Fact]
        public void AjatReorderComponentCutsPacketIntoFrames()
        {
            // A 2x2 frame holds 4 ushort pixels, so each frame takes 8 bytes of the packet.
            var sensor = new FFPAjatWrapperSensorParams { FrameWidth = 2, FrameHeight = 2 };
            using var chain = new PluginChain(new Dictionary<string, object> { { "AjatSensorParams", sensor } },
                ("reorder", "Evvovik.DataProcessing.Plugins.AjatReorderComponent.AjatReorderComponent", null), ("sink", Sink, null));
            // revision-0 Ajat header (4 bytes), then two 2x2 frames of little-endian ushort pixels
            var packet = new byte[] { 0x10, 1, 0, 0 }.Concat(Enumerable.Range(1, 8).SelectMany(v => new byte[] { (byte)v, 0 })).ToArray();

            // The packet is 4 header bytes plus 16 pixel bytes, which is exactly two 8-byte
            // frames; each pair (v, 0) reads as the value v.
            var results = chain.Run(packet);

            var stack = Assert.IsAssignableFrom<IImageStack<ushort, IAjatProjectionImage<ushort>>>(Assert.Single(results).DataObject);
            // Pixels go into slices in packet order: slice 0 gets values 1..4 and slice 1 gets
            // 5..8.
            Assert.Equal(new ushort[] { 1, 2, 3, 4 }, stack.GetSlice(0).DataView.ToArray());
            Assert.Equal(new ushort[] { 5, 6, 7, 8 }, stack.GetSlice(1).DataView.ToArray());
            Assert.Empty(chain.Errors);
        }

        [Fact]
        public void AjatGapCorrectorInterpolatesGapRows()
        {
            // FrameHeight 11 % HybridHeight 5 = one gap of height 1: line over rows 4..6, row 5 is refilled
            var sensor = new FFPAjatWrapperSensorParams { FrameWidth = 2, FrameHeight = 11, HybridHeight = 5, GapHeight = 1 };
            using var chain = new PluginChain(new Dictionary<string, object> { { "AjatSensorParams", sensor } },
                ("gap", GapCorrector, LinearGaps), ("sink", Sink, null));
            // With width 2, pixel i lies in row i / 2. Every row r holds 10 * r, except row 5,
            // which holds 999 to mark the gap. So row 4 is 40 and row 6 is 60.
            var image = new OPGImage<ushort>(2, 11, Enumerable.Range(0, 22).Select(i => (ushort)(i / 2 == 5 ? 999 : 10 * (i / 2))).ToArray());

            var results = chain.Run(image);

            var output = Assert.IsAssignableFrom<IOPGImage<ushort>>(Assert.Single(results).DataObject);
            // Interpolating between row 4 (40) and row 6 (60) gives 50 in both columns, and the
            // 999 is gone.
            Assert.Equal(new ushort[] { 50, 50 }, new[] { output.At(0, 5), output.At(1, 5) });
            // A row next to the gap keeps its own value.
            Assert.Equal((ushort)60, output.At(0, 6));
            Assert.Empty(chain.Errors);
        }

        [Fact]
        public void AjatGapCorrectorReportsMissingSensorParametersAndForwardsTheUncorrectedImage()
        {
            // No metadata dictionary is passed, so "AjatSensorParams" is absent when the corrector
            // initializes.
            using var chain = new PluginChain(("gap", GapCorrector, LinearGaps), ("sink", Sink, null));
            var image = new OPGImage<ushort>(2, 11);

            var results = chain.Run(image);

            // Assert.Same requires that the very instance passed in comes out, not an equal image.
            Assert.Same(image, Assert.Single(results).DataObject);
            Assert.Contains(chain.Errors, e => e.Contains("Gap correction initialization failed"));
        }
    }
}
