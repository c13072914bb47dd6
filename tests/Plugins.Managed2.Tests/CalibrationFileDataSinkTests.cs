/*
 * Checks the calibration file sink, which turns blemish maps and float images into device
 * calibration files and extra result objects. Recording metadata is passed in as serialized blobs.
 * "RecordingDataBeginV2Blob" supplies device details such as the sensor serial number.
 * "RecordingDataEndBlob" can carry a termination state that stops file creation.
 * "BlemishMapStatistics" asks for a statistics XML next to the blemish list. MemoryOnly is set in
 * every test, and results are told apart by their DataObjectResultType.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Evvovik.Acquisition.Common.Defines;
using Evvovik.DataProcessing.Base.DataTypes;
using Evvovik.DataProcessing.Base.Definitions;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DataProcessing.Tools.CommonUtils;
using Evvovik.Tests.Shared;
using Xunit;

namespace Plugins.Managed2.Tests
{
    public class CalibrationFileDataSinkTests
    {
        private const string Sink = "Evvovik.DataProcessing.Plugins.CalibrationFileDataSink.CalibrationFileDataSink";

        /// <summary>
        /// A one-pixel defect whose Offset is row * 16 + col, matching the 16-wide maps below; for
        /// example (5, 6) gives 86.
        /// </summary>
        private static BlemishMapItem Single(int row, int col)
        {
            return new BlemishMapItem { BlemishType = BlemishMapItem.BlemishTypes.SingleBlemish, Row = row, Col = col, Len = 1, Offset = row * 16 + col };
        }

        [Fact]
        public void BlemishMapBecomesCalibrationFileWithListAndStatistics()
        {
            // Sets the serial number that later shows up as an attribute of the statistics XML.
            var begin = new RecordingBeginV2();
            begin.Device.SensorSerialNo = "S123";
            var meta = new Dictionary<string, object>
            {
                { "RecordingDataBeginV2Blob", new DPConvertibleBlob<byte[]>(XmlHelper<RecordingBeginV2>.SerializeToBlob(begin)) },
                { "BlemishMapStatistics", true },
            };
            // The calibration sink is the only component, so the chain returns its own results.
            using var chain = new PluginChain(meta, ("calib", Sink, XElement.Parse(
                "<Params><MainType>CALIB_TYPE_XRAY</MainType><SubType>CALIB_SUB_TYPE_BLEMISH_MAP_CLASS1</SubType><MemoryOnly>true</MemoryOnly></Params>")));

            // two touching single pixel defects (class 2) and one isolated (class 1)
            var map = new BlemishMap(16, 16, 0, 0, new[] { Single(5, 5), Single(5, 6), Single(10, 10) });
            // A single map yields several results: the calibration file, a log-file blemish list
            // and the statistics XML.
            var results = chain.Run(map);

            var file = Assert.IsType<DeviceCalibrationFile>(results.Single(r => r.DataType == DataObjectResultType.CALIBRATION_DATA).DataObject);
            Assert.Equal(CALIB_MAIN_TYPE.CALIB_TYPE_XRAY, file.Info.CalibType.MainType);
            Assert.Equal(CALIB_SUB_TYPE.CALIB_SUB_TYPE_BLEMISH_MAP_CLASS1, file.Info.CalibType.SubType);
            // Reading the map back out of the file finds all three blemishes.
            Assert.Equal(3, BlemishMap.ReadBlemishMap(file).CountBlemishes());

            var list = Encoding.Default.GetString((byte[])results.Single(r => r.DataType == DataObjectResultType.LOG_FILE).DataObject);
            Assert.Contains("# Found 3 Blemishes in total", list);
            // The statistics are returned as XML bytes and parsed here. There is one isolated
            // defect (class 1) and one touching pair (class 2).
            var stats = XElement.Parse(Encoding.Default.GetString((byte[])results.Single(r => r.DataType == DataObjectResultType.XML_DOCUMENT).DataObject));
            Assert.Equal("S123", (string)stats.Attribute("SensorSerialNo"));
            Assert.Equal(1, (int)stats.Element("Class1Defects"));
            Assert.Equal(2, (int)stats.Element("Class2Defects"));
        }

        [Fact]
        public void ShadingFileKeepsFractionalDefaultFrameRateInHundredths()
        {
            var meta = new Dictionary<string, object>
            {
                { "RecordingDataBeginV2Blob", new DPConvertibleBlob<byte[]>(XmlHelper<RecordingBeginV2>.SerializeToBlob(new RecordingBeginV2())) },
            };
            using var chain = new PluginChain(meta, ("calib", Sink, XElement.Parse(
                "<Params><MainType>CALIB_TYPE_XRAY</MainType><SubType>CALIB_SUB_TYPE_XRAY_FiltPost_p2</SubType><MemoryOnly>true</MemoryOnly></Params>")));

            // A 4x4 float image is enough to produce a shading calibration file.
            var results = chain.Run(new OPGImage<float>(4, 4));

            var file = Assert.IsType<DeviceCalibrationFile>(results.Single(r => r.DataType == DataObjectResultType.CALIBRATION_DATA).DataObject);
            // the frame's metadata block is UTF-8 XML; the rate is in hundredths, the default is 20.43 fps
            Assert.Equal("2043", Regex.Match(Encoding.UTF8.GetString(file.CalibData), "<ShadingFPS[^>]*>([^<]*)<").Groups[1].Value);
        }

        [Fact]
        public void AbnormalTerminationRejectsEveryObject()
        {
            // A user break ends the recording abnormally.
            var end = new RecordingEnd { Dose = new RecordingEnd.DoseType { TerminationStateLong = (long)P2K_TAKE_TERMINATION_STATE.P2K_TERMINATION_USER_BREAK } };
            var meta = new Dictionary<string, object>
            {
                { "RecordingDataBeginV2Blob", new DPConvertibleBlob<byte[]>(XmlHelper<RecordingBeginV2>.SerializeToBlob(new RecordingBeginV2())) },
                { "RecordingDataEndBlob", new DPConvertibleBlob<byte[]>(XmlHelper<RecordingEnd>.SerializeToBlob(end)) },
            };
            using var chain = new PluginChain(meta, ("calib", Sink, XElement.Parse(
                "<Params><MainType>CALIB_TYPE_XRAY</MainType><SubType>CALIB_SUB_TYPE_BLEMISH_MAP_CLASS1</SubType><MemoryOnly>true</MemoryOnly></Params>")));

            // Two maps in one run show that the rejection applies to each object, not just the
            // first.
            var results = chain.Run(new BlemishMap(16, 16, 0, 0, new[] { Single(5, 5) }), new BlemishMap(16, 16, 0, 0, new[] { Single(6, 6) }));

            Assert.DoesNotContain(results, r => r.DataType == DataObjectResultType.CALIBRATION_DATA);
            // Each rejected map reports its own error, so two maps give two messages.
            Assert.Equal(2, chain.Errors.Count(e => e.Contains("Not creating CalibFile")));
        }
    }
}
