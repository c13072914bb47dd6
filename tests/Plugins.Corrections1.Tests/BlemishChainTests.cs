using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Evvovik.Acquisition.Common.Defines;
using Evvovik.DataProcessing.Base.DataTypes;
using Evvovik.DataProcessing.Base.Definitions;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DataProcessing.Tools.CommonUtils;
using Evvovik.Tests.Shared;
using Xunit;

namespace Plugins.Corrections1.Tests
{
    public class BlemishChainTests
    {
        private const string Sink = "EchoDataSink";
        private const string Corrector = "Evvovik.DataProcessing.Plugins.BlemishCorrector.BlemishCorrector";

        // a panoramic recording whose prerequisite blemish map and CALIBRATION blemish map mark pixel (1,1) of a 3x3 frame
        private static Dictionary<string, object> Calibration()
        {
            var recording = new RecordingBeginV2();
            recording.Image.RecordingKindLong = (uint)P2K_EO_FCTID_TYPE.ACQ_PANO;
            recording.Image.TechnologyLong = (long)DEVICE_TECHNOLOGY_DESCRIPTION.APHELIOS;
            // Index 4 in a row-major 3x3 map is pixel (1,1), the centre. The same map goes under
            // both keys below.
            var map = new DeviceCalibrationFile(new XMLInfo(CALIB_MAIN_TYPE.CALIBRATION, CALIB_SUB_TYPE.BLEMISHMAP, VendorDeviceID.AJAT_XS150),
                new BlemishMap(3, 3, 0, 0, new[] { 4 }).WriteBlemishMap());
            return new Dictionary<string, object>
            {
                { "RecordingDataBeginV2Blob", new DPConvertibleBlob<byte[]>(XmlHelper<RecordingBeginV2>.SerializeToBlob(recording)) },
                { DeviceCalibrationFile.GetMetadataKey(CALIB_MAIN_TYPE.CALIB_2D_FP, CALIB_SUB_TYPE.BLEMISH_B1x1), map },
                { DeviceCalibrationFile.GetMetadataKey(CALIB_MAIN_TYPE.CALIBRATION, CALIB_SUB_TYPE.BLEMISHMAP), map },
            };
        }

        [Fact]
        public void BlemishCorrectorReplacesMarkedPixelByNeighbourMean()
        {
            var parameters = XElement.Parse("<Params><OpMode>CALIBRATION</OpMode></Params>");
            using var chain = new PluginChain(Calibration(), ("blemish", Corrector, parameters), ("sink", Sink, null));
            // The centre 100 is the blemish. Its eight neighbours average to (1+2+3+4+6+7+8+9)/8 =
            // 5.
            var image = new ProjectionImage<float>(3, 3, new float[] { 1, 2, 3, 4, 100, 6, 7, 8, 9 }) { Roi = new BasicRoi(0, 0, 3, 3) };

            var results = chain.Run(image);

            var output = Assert.IsAssignableFrom<IImage<float>>(Assert.Single(results).DataObject);
            Assert.Equal(new float[] { 1, 2, 3, 4, 5, 6, 7, 8, 9 }, output.DataView.ToArray());
            Assert.True(chain.Errors.IsEmpty, string.Join("\n", chain.Errors));
        }

        [Fact]
        public void BlemishCorrectorReportsMissingBlemishMaps()
        {
            // Without the maps in the metadata the chain constructor fails, before any image is
            // run.
            var error = Assert.ThrowsAny<System.Exception>(() => new PluginChain(("blemish", Corrector, new XElement("Params")), ("sink", Sink, null)));

            Assert.Contains("Missing BlemishMaps", error.ToString());
        }

        [Fact]
        public void BlemishExtractorFindsHotPixelInDarkFrames()
        {
            using var chain = new PluginChain(("extract", "Evvovik.DataProcessing.Plugins.BlemishExtractor.BlemishExtractor", null), ("sink", Sink, null));
            // Index 27 of the 8x8 frame is row 3, column 3 (3*8+3). That pixel is 100, every other
            // pixel 10.
            ProjectionImage<ushort> Dark() => new ProjectionImage<ushort>(8, 8, Enumerable.Range(0, 64).Select(i => (ushort)(i == 27 ? 100 : 10)).ToArray())
                { FrameTypeSi = FRAME_TYPE.FT_DARK };

            var results = chain.Run(Dark(), Dark());

            var map = Assert.IsType<BlemishMap>(Assert.Single(results).DataObject);
            var item = Assert.Single(map.GetAllItems());
            Assert.Equal((3, 3, BlemishMapItem.BlemishReason.HotPixel), (item.Row, item.Col, item.Reason));
            // The same map instance is also published as chain metadata under BlemishMap.
            Assert.Same(map, chain.MetaData.GetMetaData("BlemishMap"));
        }
    }
}
