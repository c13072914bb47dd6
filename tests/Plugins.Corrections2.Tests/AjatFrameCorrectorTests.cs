using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml.Linq;
using Evvovik.Acquisition.Common.Defines;
using Evvovik.DataProcessing.Base.DataTypes;
using Evvovik.DataProcessing.Base.Definitions;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DataProcessing.Plugins.AjatCorrections.Interop.Parameter;
using Evvovik.DataProcessing.Tools.CommonUtils;
using Evvovik.Tests.Shared;
using Xunit;

namespace Plugins.Corrections2.Tests
{
    public class AjatFrameCorrectorTests
    {
        private const int W = 4;
        private const int H = 52;

        [Fact]
        public void AjatFrameCorrectorAppliesOffsetAndGainToXRayFrames()
        {
            // adjustment program: the factory calibration blob is used as it is
            var recording = new RecordingBeginV2();
            recording.Image.ProgramNrLong = 0x03000002;
            // calibration archive as AjatCalibrationWrapper writes it, its blob one exposure: dark 0, signal 100 / 300 alternating (mean 200)
            var blob = new MemoryStream();
            // Disposing the writer closes the MemoryStream, but ToArray still works on a closed
            // MemoryStream.
            using (var writer = new BinaryWriter(blob))
            {
                // The reader expects this order: exposure count, width, height, two float fields,
                // then a dark frame and a signal frame of W * H floats each.
                writer.Write(1); writer.Write(W); writer.Write(H); writer.Write(60f); writer.Write(8f);
                for (int i = 0; i < W * H; i++) writer.Write(0f);
                for (int i = 0; i < W * H; i++) writer.Write(i % 2 == 0 ? 100f : 300f);
            }
            var archive = new MemoryStream();
            // The zip must be disposed before archive.ToArray(), or the archive bytes are
            // incomplete.
            using (var zip = new ZipArchive(archive, ZipArchiveMode.Create))
            using (var entry = zip.CreateEntry("calibration.bin").Open())
                entry.Write(blob.ToArray());
            // The serial "SN1" is not checked, because CheckVendorSerialNumber is false in the
            // plugin parameters.
            var calib = new DeviceCalibrationFile(new XMLInfo(CALIB_MAIN_TYPE.CALIB_2D_DCS, CALIB_SUB_TYPE.FACTORY_CALIB_DCS_BLEMISH, VendorDeviceID.AJAT_XS150, "SN1"), archive.ToArray());
            var metaData = new Dictionary<string, object>
            {
                { "RecordingDataBeginV2Blob", new DPConvertibleBlob<byte[]>(XmlHelper<RecordingBeginV2>.SerializeToBlob(recording)) },
                { DeviceCalibrationFile.GetMetadataKey(CALIB_MAIN_TYPE.CALIB_2D_DCS, CALIB_SUB_TYPE.FACTORY_CALIB_DCS_BLEMISH), calib },
                { "AjatSensorParams", new FFPAjatWrapperSensorParams { FrameWidth = W, FrameHeight = H } },
            };
            using var chain = new PluginChain(metaData,
                ("frame", "Evvovik.DataProcessing.Plugins.AjatFrameCorrector.AjatFrameCorrector", XElement.Parse("<Params><CheckVendorSerialNumber>false</CheckVendorSerialNumber></Params>")),
                ("sink", "EchoDataSink", null));
            // dark frame 10, x-ray frame 10 + signal: offset and gain make it flat at the mean signal 200; pixel 0 at the
            // dark level, pixel 1 one below it
            var dark = new AjatProjectionImage<ushort>(W, H, Enumerable.Repeat((ushort)10, W * H).ToArray()) { FrameTypeSi = FRAME_TYPE.FT_DARK };
            var xray = new AjatProjectionImage<ushort>(W, H, Enumerable.Range(0, W * H).Select(i => (ushort)(i == 0 ? 10 : i == 1 ? 9 : i % 2 == 0 ? 110 : 310)).ToArray()) { FrameTypeSi = FRAME_TYPE.FT_XRAY };

            var results = chain.Run(dark, xray);

            Assert.Empty(chain.Errors);
            var stack = Assert.IsAssignableFrom<IImageStack<ushort, IAjatProjectionImage<ushort>>>(Assert.Single(results).DataObject);
            // stored value = corrected value + the declared Offset 50
            var data = stack.GetSlice(0).DataView.ToArray();
            // 10 - dark 10 = 0 and 9 - 10 = -1, plus the offset 50, give 50 and 49.
            Assert.Equal(new ushort[] { 50, 49 }, data.Take(2));
            // 110 - 10 = 100 and 310 - 10 = 300 both scale to the mean 200, and 200 + 50 = 250.
            Assert.All(data.Skip(2), v => Assert.Equal((ushort)250, v));
            Assert.Equal((ushort)50, stack.GetSlice(0).Offset);
        }
    }
}
