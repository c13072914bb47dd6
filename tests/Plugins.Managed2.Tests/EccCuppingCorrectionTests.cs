using System.Linq;
using System.Xml.Linq;
using Evvovik.DataProcessing.Base.DataTypes;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.Tests.Shared;
using Xunit;

namespace Plugins.Managed2.Tests
{
    public class EccCuppingCorrectionTests
    {
        [Fact]
        public void CuppingCorrectionAppliesWeightPolynomialAndForwardsOthers()
        {
            var parameters = XElement.Parse("<Params><CuppingCorrectionWeights><float>1</float><float>0</float><float>2</float></CuppingCorrectionWeights></Params>");
            using var chain = new PluginChain(("ecc", "Evvovik.DataProcessing.Plugins.ECC_CuppingCorrection.ECC_CuppingCorrection", parameters),
                ("sink", "EchoDataSink", null));
            var bytes = new byte[] { 7 };

            var results = chain.Run(new ProjectionImage<ushort>(4, 1, new ushort[] { 0, 1, 2, 3 }), bytes);

            var stack = results.Select(r => r.DataObject).OfType<IImageStack<float, IProjectionImage<float>>>().Single();
            // The weights give 1 + 0·x + 2·x²: 0 → 1, 1 → 3, 2 → 9, 3 → 19.
            Assert.Equal(new float[] { 1, 3, 9, 19 }, stack.GetContiguousData());
            // Non-image inputs pass through as the same instance.
            Assert.Contains(results, r => r.DataObject == bytes);
        }
    }
}
