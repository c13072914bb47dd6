/*
 * Checks the attenuation corrector in a chain ending in an echo sink. The corrector turns ushort
 * projections and stacks into float output by multiplying by Factor, adding Offset and optionally
 * clipping. Objects of other types give no result.
 */
using System.Linq;
using System.Xml.Linq;
using Evvovik.DataProcessing.Base.DataTypes;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.Tests.Shared;
using Xunit;

namespace Plugins.Managed2.Tests
{
    public class AttenuationCorrectorTests
    {
        private const string Corrector = "Evvovik.DataProcessing.Plugins.AttenuationCorrector.AttenuationCorrector";
        private const string Sink = "EchoDataSink";

        [Fact]
        public void AttenuationCorrectorAppliesFactorOffsetAndClip()
        {
            // Worked values: 0 gives -1, clipped to 0; 1 gives 1; 2 gives 3; 9 gives 17, clipped
            // to 5.
            var parameters = XElement.Parse("<Params><Factor>2</Factor><Offset>-1</Offset><ClipLowerBound>true</ClipLowerBound>" +
                "<LowerBound>0</LowerBound><ClipUpperBound>true</ClipUpperBound><UpperBound>5</UpperBound></Params>");
            using var chain = new PluginChain(("att", Corrector, parameters), ("sink", Sink, null));

            var results = chain.Run(new ProjectionImage<ushort>(4, 1, new ushort[] { 0, 1, 2, 9 }));

            // The output is a float image even though the input was ushort.
            var image = Assert.IsAssignableFrom<IImage<float>>(Assert.Single(results).DataObject);
            Assert.Equal(new float[] { 0, 1, 3, 5 }, image.DataView.ToArray());
            Assert.Empty(chain.Errors);
        }

        [Fact]
        public void AttenuationCorrectorTurnsUshortStackIntoCorrectedFloatStack()
        {
            // With only Factor set, 1,2,3,4 simply double to 2,4,6,8.
            using var chain = new PluginChain(("att", Corrector, XElement.Parse("<Params><Factor>2</Factor></Params>")), ("sink", Sink, null));
            var stack = new BasicImageStack<ushort, ProjectionImage<ushort>, IProjectionImage<ushort>>(new IProjectionImage<ushort>[]
                { new ProjectionImage<ushort>(2, 1, new ushort[] { 1, 2 }), new ProjectionImage<ushort>(2, 1, new ushort[] { 3, 4 }) }, false);

            var result = Assert.IsAssignableFrom<IImageStack<float, IProjectionImage<float>>>(Assert.Single(chain.Run(stack)).DataObject);
            // The two slices' data are read back as one sequence in slice order.
            Assert.Equal(new float[] { 2, 4, 6, 8 }, result.GetContiguousData());
            Assert.Empty(chain.Errors);
        }

        [Fact]
        public void AttenuationCorrectorDropsOtherTypes()
        {
            using var chain = new PluginChain(("att", Corrector, null), ("sink", Sink, null));

            // The byte array does not come out at all; it is dropped, not forwarded.
            Assert.Empty(chain.Run(new byte[] { 1 }));
        }
    }
}
