using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Evvovik.Acquisition.Common.Defines;
using Evvovik.DataProcessing.Base.DataTypes;
using Evvovik.DataProcessing.Base.Definitions;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DataProcessing.Tools.CommonUtils;
using Evvovik.DataProcessing.Tools.SIMHandler;
using Evvovik.Tests.Shared;
using Xunit;

namespace Plugins.Corrections1.Tests
{
    public class ShadingAndFilterChainTests
    {
        private const string Sink = "EchoDataSink";
        private const string Ns = "Evvovik.DataProcessing.Plugins.";

        /// <summary>
        /// Shared by the corrector tests: a CALIB_2D_FP SHADING_B1x1 matrix with dose normalisation
        /// off.
        /// </summary>
        private static readonly XElement ShadingParams = XElement.Parse(
            "<Params><OpMode>CALIB_2D_FP</OpMode><BinningMode>SHADING_B1x1</BinningMode><DoseNormalization>false</DoseNormalization></Params>");

        private static Dictionary<string, object> Recording() => new Dictionary<string, object>
        {
            { "RecordingDataBeginV2Blob", new DPConvertibleBlob<byte[]>(XmlHelper<RecordingBeginV2>.SerializeToBlob(new RecordingBeginV2())) },
            { "FramesPerSecond", 25f },
        };

        /// <summary>
        /// 2x2 X-ray frames with bit depth 16.
        /// </summary>
        private static ProjectionImage<float> Frame(params float[] pixels) =>
            new ProjectionImage<float>(2, 2, pixels) { FrameTypeSi = FRAME_TYPE.FT_XRAY, BitDepth = 16 };

        // the shading matrix stored as the calibration sink stores it: one SIM frame
        private static DeviceCalibrationFile CalibrationFile(IImage<float> shading)
        {
            var global = new List<KeyValuePair<string, object>> { new KeyValuePair<string, object>("BlemishBlob", new byte[0]) };
            var local = new List<KeyValuePair<string, object>> { new KeyValuePair<string, object>("ShadingVersion", 2) };
            int package = 0;
            // Stored as 32-bit floats, not 16-bit, so the corrector reads back the matrix values
            // as written.
            byte[] sim = new SIMWriter().StoreImage(shading, new SIMWriter.SIMWriterParameter { Use16BitFloat = false }, ref package, false,
                null, null, global, local).ReadAllBytesAndRemove();
            return new DeviceCalibrationFile(new XMLInfo(CALIB_MAIN_TYPE.CALIB_2D_FP, CALIB_SUB_TYPE.SHADING_B1x1, VendorDeviceID.AJAT_XS150), sim);
        }

        [Fact]
        public void ShadingExtractorMatrixIsUsedByShadingCorrector()
        {
            IImage<float> matrix;
            var extractorParams = XElement.Parse("<Params><DropFrames>1</DropFrames><UseFrames>2</UseFrames></Params>");
            using (var chain = new PluginChain(Recording(), ("extract", Ns + "ShadingExtractor.ShadingExtractor", extractorParams), ("sink", Sink, null)))
            {
                // the first frame is dropped, the next two average to the matrix, the fourth is beyond UseFrames
                var results = chain.Run(Frame(50, 50, 50, 50), Frame(2, 4, 6, 8), Frame(4, 6, 8, 10), Frame(90, 90, 90, 90));

                Assert.True(chain.Errors.IsEmpty, string.Join("\n", chain.Errors));
                matrix = Assert.IsAssignableFrom<IImage<float>>(Assert.Single(results).DataObject);
                // (2+4)/2 = 3, (4+6)/2 = 5, (6+8)/2 = 7, (8+10)/2 = 9.
                Assert.Equal(new float[] { 3, 5, 7, 9 }, matrix.DataView.ToArray());
            }

            var calibration = new Dictionary<string, object>(Recording())
            {
                { DeviceCalibrationFile.GetMetadataKey(CALIB_MAIN_TYPE.CALIB_2D_FP, CALIB_SUB_TYPE.SHADING_B1x1), CalibrationFile(matrix) },
            };
            using (var chain = new PluginChain(calibration, ("shading", Ns + "ShadingCorrector.ShadingCorrector", ShadingParams), ("sink", Sink, null)))
            {
                // each pixel is scaled by mean shading (6) over its own shading value
                var results = chain.Run(Frame(3, 10, 7, 18));

                Assert.True(chain.Errors.IsEmpty, string.Join("\n", chain.Errors));
                var output = Assert.IsAssignableFrom<IImage<float>>(Assert.Single(results).DataObject);
                // 3*6/3 = 6, 10*6/5 = 12, 7*6/7 = 6, 18*6/9 = 12.
                Assert.Equal(new float[] { 6, 12, 6, 12 }, output.DataView.ToArray());
                // The mean shading value 6 is published as I0NormValue.
                Assert.Equal(6f, chain.MetaData.GetMetaData("I0NormValue"));
            }
        }

        [Fact]
        public void ShadingCorrectorCorrectsBlemishesOfTheCalibrationBlemishFile()
        {
            // A flat matrix of ones leaves the pixels unchanged, so only the defect correction
            // shows in the output.
            var calibration = new Dictionary<string, object>(Recording())
            {
                { DeviceCalibrationFile.GetMetadataKey(CALIB_MAIN_TYPE.CALIB_2D_FP, CALIB_SUB_TYPE.SHADING_B1x1), CalibrationFile(new BasicImage<float>(2, 2, new float[] { 1, 1, 1, 1 })) },
                { DeviceCalibrationFile.GetMetadataKey(CALIB_MAIN_TYPE.CALIB_2D_FP, CALIB_SUB_TYPE.DEFECTIVE_PIXEL_MAP),
                    new DeviceCalibrationFile(new XMLInfo(CALIB_MAIN_TYPE.CALIB_2D_FP, CALIB_SUB_TYPE.DEFECTIVE_PIXEL_MAP, VendorDeviceID.AJAT_XS150), new BlemishMap(2, 2, 0, 0, new[] { 3 }).WriteBlemishMap()) },
            };
            using var chain = new PluginChain(calibration, ("shading", Ns + "ShadingCorrector.ShadingCorrector", ShadingParams), ("sink", Sink, null));

            // Index 3 of the 2x2 defect map is the bottom-right pixel. Its three neighbours give
            // (2+4+6)/3 = 4.
            var output = Assert.IsAssignableFrom<IImage<float>>(Assert.Single(chain.Run(Frame(2, 4, 6, 100))).DataObject);

            // the defect pixel takes the mean of its three neighbours
            Assert.Equal(new float[] { 2, 4, 6, 4 }, output.DataView.ToArray());
        }

        [Fact]
        public void ShadingCorrectorReportsMissingShadingMatrix()
        {
            // both the configured and the default binning key are tried; the chain cannot be built
            var error = Assert.ThrowsAny<System.Exception>(() =>
                new PluginChain(Recording(), ("shading", Ns + "ShadingCorrector.ShadingCorrector", ShadingParams), ("sink", Sink, null)));

            Assert.Contains("Shading Matrix CALIB_2D_FP_SHADING_B1x1 not present", error.ToString());
        }

        [Fact]
        public void ImageFilterCorrectorFlipsAndRotatesInConfiguredOrder()
        {
            var parameters = XElement.Parse("<Params><Operation><ImageFilter Operation=\"FLIPLEFTRIGHT\" /><ImageFilter Operation=\"ROTATE180\" /></Operation></Params>");
            using var chain = new PluginChain(("filter", Ns + "ImageFilterCorrector.ImageFilterCorrector", parameters), ("sink", Sink, null));

            // Three columns by two rows: 1 2 3 over 4 5 6.
            var results = chain.Run(new ProjectionImage<float>(3, 2, new float[] { 1, 2, 3, 4, 5, 6 }));

            // flip left-right gives 3 2 1 / 6 5 4, the 180 degree turn then gives 4 5 6 / 1 2 3
            var output = Assert.IsAssignableFrom<IImage<float>>(Assert.Single(results).DataObject);
            Assert.Equal(new float[] { 4, 5, 6, 1, 2, 3 }, output.DataView.ToArray());
            Assert.True(chain.Errors.IsEmpty, string.Join("\n", chain.Errors));
        }
    }
}
