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
    public class ProjectionFilterTests
    {
        private const string Sink = "EchoDataSink";

        private static Dictionary<string, object> Matrices()
        {
            var storage = new ProjectionMatrixStorage(Geometry.Scan(8, 2 * Math.PI));
            storage.GenerateMatrices();
            return new Dictionary<string, object> { { "ProjectionMatrixStore", storage } };
        }

        private static ProjectionImage<float> Projection(int width, params float[] pixels)
        {
            // Integer division drops pixels that do not fill a whole row.
            int height = pixels.Length / width;
            return new ProjectionImage<float>(width, height, pixels)
            {
                ProjectionMatrix = Geometry.Matrix(0), Roi = new BasicRoi(0, 0, width, height), PixelSize = new PixelSize(0.1f, 0.1f)
            };
        }

        [Fact]
        public void FilterCorrectorConvolvesRowsWithRamLakKernel()
        {
            var parameters = XElement.Parse("<Params><SmoothingFilterActive>false</SmoothingFilterActive></Params>");
            using var chain = new PluginChain(Matrices(), ("filter", "Evvovik.DataProcessing.Plugins.FilterCorrector.FilterCorrector", parameters), ("sink", Sink, null));
            var impulse = new float[8];
            // A single 8-wide row with an impulse at column 4, so the output row is the kernel
            // centred there.
            impulse[4] = 1;

            var results = chain.Run(Projection(8, impulse));

            // the impulse answer is the kernel scaled by the inverse pixel size: h(0) = 1/4, h(+-1) = -1/pi^2, h(+-2) = 0
            var stack = Assert.IsAssignableFrom<IImageStack<float, IProjectionImage<float>>>(Assert.Single(results).DataObject);
            var row = stack.GetSlice(0).DataView.ToArray();
            Assert.True(row[4] > 0);
            // The ratio cancels the pixel-size scaling: (-1/pi^2) / (1/4) = -4/pi^2, about -0.405.
            Assert.Equal(-4 / (Math.PI * Math.PI), row[5] / row[4], 4);
            // The kernel is symmetric, so both neighbours are equal.
            Assert.Equal(row[3], row[5], 5);
            Assert.Equal(0, row[6] / row[4], 4);
            Assert.Empty(chain.Errors);
        }

        [Fact]
        public void DetruncationPadsRowsToNewWidthWithEdgeValue()
        {
            // Width 4 to 8 adds two columns per side; row 1, 2, 3, 4 becomes 1, 1, 1, 2, 3, 4, 4,
            // 4.
            var parameters = XElement.Parse("<Params><NewWidth>8</NewWidth><PadMode>PaddingModeConstant</PadMode><SlopeLength>1</SlopeLength></Params>");
            using var chain = new PluginChain(Matrices(), ("detrunc", "Evvovik.DataProcessing.Plugins.Detruncation.Detruncation", parameters), ("sink", Sink, null));

            var results = chain.Run(Projection(4, 1, 2, 3, 4, 5, 6, 7, 8));

            var output = Assert.IsAssignableFrom<IImage<float>>(Assert.Single(results).DataObject);
            Assert.Equal(new float[] { 1, 1, 1, 2, 3, 4, 4, 4, 5, 5, 5, 6, 7, 8, 8, 8 }, output.DataView.ToArray());
            Assert.Empty(chain.Errors);
        }

        [Fact]
        public void AjatCalibrationExtractorReportsMissingSensorData()
        {
            var error = Assert.ThrowsAny<Exception>(() => new PluginChain(
                ("calib", "Evvovik.DataProcessing.Plugins.AjatCalibrationExtractor.AjatCalibrationExtractor", null), ("sink", Sink, null)));

            // ToString includes inner exceptions, so the text is found even when it is wrapped.
            Assert.Contains("ajatFactorySensorCalibration == null", error.ToString());
        }
    }
}
