/*
 * Drives several managed plugins through a PluginChain, usually ending in an echo sink, and checks
 * the objects that come out with hand-computed values. The plugins covered are LUT correction and
 * normalization, volume upsampling, pairing of projections by an index offset, STL publishing, and
 * a pass-through logger. Some tests feed more than one object in a run, to show which objects are
 * transformed, which are forwarded untouched and which are dropped. The last test calls the chain
 * builder's start component directly to check how DataComplete is counted across input channels.
 */
using System.Linq;
using System.Xml.Linq;
using Evvovik.DataProcessing.Base.DataTypes;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.Tests.Shared;
using Xunit;

namespace Plugins.Managed1.Tests
{
    public class ManagedPluginTests
    {
        /// <summary>
        /// Uses the fully qualified type name, while several chains below name their components by
        /// short names.
        /// </summary>
        private const string Echo = "Evvovik.DataProcessing.Plugins.Utilities.EchoDataSink";

        [Fact]
        public void LUTCorrector_MapsFloatsThroughTheLinearLut()
        {
            // BitDepth 12 makes the table end 4095, and the range ClipMin 0..ClipMax 1 is spread
            // linearly over 0..4095.
            var parameters = XElement.Parse("<Params><LUTMode>ApplyLut</LUTMode><BitDepth>12</BitDepth><ClipMin>0</ClipMin><ClipMax>1</ClipMax></Params>");
            using var chain = new PluginChain(("lut", "Evvovik.DataProcessing.Plugins.LUTFilter.LUTCorrector", parameters), ("sink", Echo, null));

            // Worked values: 0.25 maps to 1024, 0.5 to 2048 and 1 to 4095. The last three pixels
            // test clipping below, clipping above and the -1 border value.
            var image = new BasicImage<float>(7, 1, new[] { 0f, 0.25f, 0.5f, 1f, -0.1f, 2f, -1f });
            var result = (IImage<ushort>)chain.Run(image).Single().DataObject;

            // below ClipMin and the border value -1 give 0, above ClipMax the table end
            Assert.Equal(new ushort[] { 0, 1024, 2048, 4095, 0, 4095, 0 }, result.Data);
            // The output image carries the configured bit depth, not the float input's.
            Assert.Equal(12, result.BitDepth);
            Assert.Empty(chain.Errors);
        }

        [Fact]
        public void LUTCorrector_NormalizesEveryUshortImageToItsOwnRange()
        {
            // NormalizeOnly takes no clip range; each image is scaled against its own maximum.
            var parameters = XElement.Parse("<Params><LUTMode>NormalizeOnly</LUTMode><BitDepth>12</BitDepth></Params>");
            using var chain = new PluginChain(("lut", "Evvovik.DataProcessing.Plugins.LUTFilter.LUTCorrector", parameters), ("sink", Echo, null));

            // Both images go through one run. The first has maximum 4095 and the second 8190, so
            // each gets its own scale.
            var results = chain.Run(new BasicImage<ushort>(2, 1, new ushort[] { 0, 4095 }), new BasicImage<ushort>(3, 1, new ushort[] { 0, 2048, 8190 }));

            // the second image has twice the maximum of the first, so it is scaled by one half
            var second = results.Select(r => r.DataObject).OfType<IImage<ushort>>().Single(i => i.Width == 3);
            // 2048 * 0.5 = 1024 and 8190 * 0.5 = 4095.
            Assert.Equal(new ushort[] { 0, 1024, 4095 }, second.Data);
        }

        [Fact]
        public void LUTPostfilter_RejectsLimitedNormalize()
        {
            var parameters = XElement.Parse("<Params><LUTMode>LimitedNormalize</LUTMode></Params>");
            // The mode is rejected while the chain is being built, not when data runs. The error
            // arrives wrapped in an AggregateException whose inner message names the mode.
            var error = Assert.Throws<System.AggregateException>(() => new PluginChain(("lut", "LUTPostfilter", parameters), ("sink", Echo, null)));

            Assert.Contains(error.InnerExceptions, e => e.Message.Contains("LimitedNormalize"));
        }

        [Fact]
        public void LUTPostfilter_NormalizeMaxValueClipsAtNormalizeMaximum()
        {
            // With NormalizeMaximum 1, the value 1 already reaches the 12-bit maximum 4095.
            var parameters = XElement.Parse("<Params><LUTMode>NormalizeMaxValue</LUTMode><BitDepth>12</BitDepth><NormalizeMaximum>1</NormalizeMaximum></Params>");
            using var chain = new PluginChain(("lut", "LUTPostfilter", parameters), ("sink", Echo, null));
            // A 3x1x1 volume; voxel 0 is left at its default 0 and must stay 0.
            var volume = new Volume<float>(3, 1, 1);
            volume.Set(1, 0, 0, 1f);
            volume.Set(2, 0, 0, 2f);

            // A float volume comes back as a ushort volume.
            var result = (IVolume<ushort>)chain.Run(volume).Single().DataObject;

            // 2 lies above NormalizeMaximum and is clipped to the 12-bit maximum
            Assert.Equal(new ushort[] { 0, 4095, 4095 }, result.GetSlice(0).Data);
        }

        [Fact]
        public void UpsamplingPostFilter_RepeatsEveryVoxelAndForwardsOthers()
        {
            // Factor 2 doubles every dimension and halves the voxel size.
            using var chain = new PluginChain(("up", "UpsamplingPostFilter", XElement.Parse("<Params><UpsamplingFactor>2</UpsamplingFactor></Params>")),
                ("sink", Echo, null));
            // The voxel size 0.4 is set on all axes, so the halved value 0.2 can be checked.
            var volume = new Volume<float>(2, 1, 1) { VoxelSizeX = 0.4f, VoxelSizeY = 0.4f, VoxelSizeZ = 0.4f };
            volume.Set(0, 0, 0, 1f);
            volume.Set(1, 0, 0, 2f);
            var other = new byte[] { 7 };

            // The byte array is not a volume and must come out unchanged next to the upsampled
            // one.
            var results = chain.Run(volume, other);

            var upsampled = results.Select(r => r.DataObject).OfType<IVolume<float>>().Single();
            // 2x1x1 becomes 4x2x2, and voxel size 0.4 becomes 0.2.
            Assert.Equal((4, 2, 2), (upsampled.VolSizeX, upsampled.VolSizeY, upsampled.VolSizeZ));
            Assert.Equal(0.2f, upsampled.VoxelSizeX, 5);
            for (int z = 0; z < 2; z++)
            {
                // Each x value appears twice in a row (1,1,2,2). Both rows of a slice are equal,
                // and both z slices are equal.
                Assert.Equal(new[] { 1f, 1f, 2f, 2f, 1f, 1f, 2f, 2f }, upsampled.GetSlice(z).Data);
            }
            Assert.Contains(results, r => ReferenceEquals(r.DataObject, other));
        }

        /// <summary>
        /// The height is derived from the data length, so for example width 4 with four values
        /// gives a 4x1 projection.
        /// </summary>
        private static ProjectionImage<float> Projection(int index, int width, params float[] data)
        {
            return new ProjectionImage<float>(width, data.Length / width, data) { Index = index };
        }

        [Fact]
        public void SuperDetruncation_ScalesBorderColumnsFromThePartner()
        {
            // IndexOffset 100 pairs projection n with partner n + 100. Border and Overlap both
            // cover two columns of the 4-wide images.
            var parameters = XElement.Parse("<Params><Border>2</Border><Overlap>2</Overlap><IndexOffset>100</IndexOffset></Params>");
            using var chain = new PluginChain(("sd", "SuperDetruncation", parameters), ("sink", Echo, null));

            var original = Projection(3, 4, 9, 9, 4, 8);
            var partner = Projection(103, 4, 1, 2, 2, 4);
            // The partner is used up in the correction: exactly one result comes out, and it
            // carries the original's index.
            var results = chain.Run(original, partner);

            // factor = mean(4, 8) / mean(2, 4) = 2: the two border columns become 2 * partner
            var output = (IProjectionImage<float>)results.Single().DataObject;
            Assert.Equal(3, output.Index);
            Assert.Equal(new[] { 2f, 4f, 4f, 8f }, output.Data);
        }

        [Fact]
        public void SuperDetruncation_SizeMismatchForwardsTheLowerIndexUnchanged()
        {
            var parameters = XElement.Parse("<Params><Border>1</Border><Overlap>1</Overlap><IndexOffset>100</IndexOffset></Params>");
            using var chain = new PluginChain(("sd", "SuperDetruncation", parameters), ("sink", Echo, null));

            // Projection 5 (2 wide) and its partner 105 (3 wide) differ in size. Projection 7 has
            // no partner 107 in this run.
            var results = chain.Run(Projection(5, 2, 1, 2), Projection(105, 3, 3, 3, 3), Projection(7, 2, 1, 1));

            // Only projection 5 comes out, with its data untouched; neither 105 nor 7 is
            // forwarded.
            var output = (IProjectionImage<float>)results.Single().DataObject;
            Assert.Equal(5, output.Index);
            Assert.Equal(new[] { 1f, 2f }, output.Data);
        }

        [Fact]
        public void SurfaceWriterDataSink_PublishesStlBytesUnderItsBaseName()
        {
            // The writer is the last component, so its own results are what the chain returns.
            using var chain = new PluginChain(("stl", "SurfaceWriterDataSink", XElement.Parse("<Params><ImageBaseName>Jaw</ImageBaseName></Params>")));
            var stl = new byte[] { 1, 2, 3 };

            // The byte array is not a surface and produces no result.
            var results = chain.Run(new StlSurface(stl), new byte[] { 9 });

            var result = Assert.Single(results);
            Assert.Equal(DataObjectResultType.STL_SURFACE, result.DataType);
            // The result UID starts with the configured ImageBaseName.
            Assert.StartsWith("Jaw", result.UID);
            // The published data object holds the surface's STL bytes.
            Assert.Equal(stl, (byte[])result.DataObject);
        }

        [Fact]
        public void PerformanceLogger_ForwardsEveryObject()
        {
            using var chain = new PluginChain(("perf", "PerformanceLogger", null), ("sink", Echo, null));
            var inputs = new object[] { Projection(1, 1, 0f), new byte[] { 1 } };

            var results = chain.Run(inputs);

            // Every object comes out, in input order, as the same instances.
            Assert.Equal(inputs, results.Select(r => r.DataObject));
        }

        [Fact]
        public void PerformanceLogger_ForwardsDataCompleteOnceAllInputsComplete()
        {
            using var chain = new PluginChain(("perf", "PerformanceLogger", null), ("sink", Echo, null));
            chain.Builder.StartComponent.CountInputChannels(); // a second input
            // DataComplete is signalled only once, while the start component now counts two input
            // channels.
            chain.Builder.StartComponent.DataComplete(null);

            // With only one of two inputs complete, the sink must not have received DataComplete
            // yet.
            Assert.False(((Evvovik.DataProcessing.Base.ComponentTypes.BasicDPComponent)chain.Builder.Chain["sink"]).CheckDataCompleteReceived());
            var image = Projection(1, 1, 0f);
            // Data still passes through while completion is pending.
            Assert.Same(image, chain.Run(image).Single().DataObject);
        }
    }
}
