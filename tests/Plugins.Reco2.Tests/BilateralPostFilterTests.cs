using System.Linq;
using System.Xml.Linq;
using Evvovik.DataProcessing.Base.DataTypes;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.Tests.Shared;
using Xunit;

namespace Plugins.Reco2.Tests
{
    public class BilateralPostFilterTests
    {
        private const string Bilateral = "Evvovik.DataProcessing.Plugins.BilateralPostFilter.BilateralPostFilter";

        [Fact]
        public void BilateralSmoothsSmallDifferencesAndKeepsEdges()
        {
            // left half 0 with one 0.001 spike, right half 1: the range weight across the edge is exp(-1 / (2 * 0.01^2)) = 0
            var volume = new Volume<float>(8, 8, 2);
            for (int z = 0; z < 2; z++)
                for (int y = 0; y < 8; y++)
                    for (int x = 0; x < 8; x++)
                        volume.Set(x, y, z, x < 4 ? 0f : 1f);
            // The spike sits on slice 0 only. Slice 1 stays 0 at that spot.
            volume.Set(1, 4, 0, 0.001f);
            using var chain = new PluginChain(
                ("bilateral", Bilateral, XElement.Parse("<Params><SigmaRange>0.01</SigmaRange><SigmaSpatial>1</SigmaSpatial><KernelHalfWidth>1</KernelHalfWidth><Implementation>CPU_NAIVE</Implementation></Params>")),
                ("sink", "EchoDataSink", null));

            var result = Assert.IsAssignableFrom<IVolume<float>>(chain.Run(volume).Select(r => r.DataObject).Single());

            Assert.Empty(chain.Errors);
            // Column 3 borders the edge at x = 4, but the range weight to the value 1 is 0, so it
            // stays 0.
            Assert.Equal(0f, result.At(3, 2, 0));
            Assert.Equal(1f, result.At(4, 2, 1), 5);
            // Worked: the 0.001 difference gives a range weight of exp(-0.005) ≈ 1, so the spike
            // spreads across the 3x3x3 kernel, including into slice 1.
            Assert.InRange(result.At(1, 4, 0), 0.00001f, 0.0005f);
            Assert.InRange(result.At(1, 4, 1), 0.00001f, 0.0005f);
        }
    }
}
