using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Evvovik.DataProcessing.Base.DataTypes;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DataProcessing.Tools.ProjectionMatrixStorage;
using Evvovik.Tests.Shared;
using Xunit;

namespace Plugins.Corrections2.Tests
{
    public class CorrectionTests
    {
        private const string Sink = "EchoDataSink";

        /// <summary>
        /// Pixel values come from the flat index; Index is what the blender uses to pair
        /// projections.
        /// </summary>
        private static ProjectionImage<float> Projection(int index, int width, int height, Func<int, float> value)
        {
            var image = new ProjectionImage<float>(width, height, Enumerable.Range(0, width * height).Select(value).ToArray());
            image.Index = index;
            return image;
        }

        [Fact]
        public void ImageBlenderSubtractsPartnerProjection()
        {
            using var chain = new PluginChain(("blend", "Evvovik.DataProcessing.Plugins.ImageBlender.ImageBlender", null), ("sink", Sink, null));

            // Index 10000 pairs with index 0, so each pixel becomes 10 * i - i = 9 * i; pixel 5
            // gives 50 - 5 = 45.
            var results = chain.Run(Projection(10000, 3, 2, i => i), Projection(0, 3, 2, i => 10 * i));

            var image = Assert.IsAssignableFrom<IProjectionImage<float>>(Assert.Single(results).DataObject);
            // The result carries the lower index of the pair.
            Assert.Equal(0, image.Index);
            Assert.Equal(new float[] { 0, 9, 18, 27, 36, 45 }, image.DataView.ToArray());
            Assert.Empty(chain.Errors);
        }

        [Fact]
        public void ImageBlenderForwardsOtherPixelTypeUnchanged()
        {
            using var chain = new PluginChain(("blend", "Evvovik.DataProcessing.Plugins.ImageBlender.ImageBlender", null), ("sink", Sink, null));
            var input = new ProjectionImage<ushort>(2, 1, new ushort[] { 7, 8 });

            var results = chain.Run(input);

            // Non-float projections come back as the very same object.
            Assert.Same(input, Assert.Single(results).DataObject);
        }

        [Fact]
        public void WeightingCorrectorAppliesConeBeamCosineWeights()
        {
            var parameters = XElement.Parse("<Params><Operation><ConeBeamWeightingMode>WEIGHT_XG</ConeBeamWeightingMode>" +
                "<ConeBeamWeightingMode>WEIGHT_COSB</ConeBeamWeightingMode></Operation></Params>");
            var storage = new ProjectionMatrixStorage(Geometry.Scan(8, 2 * Math.PI));
            storage.GenerateMatrices();
            var metaData = new Dictionary<string, object> { { "ProjectionMatrixStore", storage } };
            using var chain = new PluginChain(metaData, ("weight", "Evvovik.DataProcessing.Plugins.WeightingCorrector.WeightingCorrector", parameters), ("sink", Sink, null));
            var projection = Projection(0, 8, 6, i => 100f);
            // The angle-0 matrix equals the first matrix in the storage.
            projection.ProjectionMatrix = Geometry.Matrix(0);

            var results = chain.Run(projection);

            var stack = Assert.IsAssignableFrom<IImageStack<float, IProjectionImage<float>>>(Assert.Single(results).DataObject);
            var output = stack.GetSlice(0);
            for (int v = 0; v < 6; v++)
            {
                for (int u = 0; u < 8; u++)
                {
                    double du = u - Geometry.Cx, dv = v - Geometry.Cy;
                    // Cosine weight F / sqrt(F^2 + du^2 + dv^2); pixel (0, 0) has du = -3.5, dv =
                    // -2.5, so 100 * 10 / sqrt(118.5) = 91.86.
                    double expected = 100 * Geometry.F / Math.Sqrt(Geometry.F * Geometry.F + du * du + dv * dv);
                    // Checked to three decimals, because the plugin works in float.
                    Assert.Equal(expected, output.At(u, v), 3);
                }
            }
            Assert.Empty(chain.Errors);
        }

        [Fact]
        public void WeightingCorrectorReportsMissingProjectionMatrices()
        {
            var parameters = XElement.Parse("<Params><Operation><ConeBeamWeightingMode>WEIGHT_COSB</ConeBeamWeightingMode></Operation></Params>");
            using var chain = new PluginChain(("weight", "Evvovik.DataProcessing.Plugins.WeightingCorrector.WeightingCorrector", parameters), ("sink", Sink, null));

            // the failed init drops the projection, and the chain still completes
            Assert.Empty(chain.Run(Projection(0, 4, 4, i => 1f)));
            // Matches a substring, so any wording around the field name is allowed.
            Assert.Contains(chain.Errors, e => e.Contains("_matrixStorage is null"));
        }
    }
}
