using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using Evvovik.Acquisition.Common.Defines;
using Evvovik.DataProcessing.Base.DataTypes;
using Evvovik.DataProcessing.Base.Definitions;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DataProcessing.Tools.CalibrationFileHandler;
using Evvovik.DataProcessing.Tools.SIMHandler;
using Xunit;

namespace DataProcessing.Tools.Tests
{
    public class CalibrationFileHandlerTests
    {
        // A shading calibration file as the calibration sink writes it: one SIM frame, acquisition values as frame metadata.
        private static DeviceCalibrationFile WriteShadingFile(CALIB_SUB_TYPE subType, float[] shading, byte[] blemish)
        {
            // 32-bit floats, so the shading values are stored as given.
            var parameters = new SIMWriter.SIMWriterParameter { Use16BitFloat = false };
            // The blemish blob goes in as file-level metadata. ShadingVersion and ShadingAcqKV go
            // in as frame metadata and come back as acq.Version and acq.Energy.
            var global = new List<KeyValuePair<string, object>> { new KeyValuePair<string, object>("BlemishBlob", blemish) };
            var local = new List<KeyValuePair<string, object>>
            {
                new KeyValuePair<string, object>("ShadingVersion", 2),
                new KeyValuePair<string, object>("ShadingAcqKV", 8000),
            };
            int package = 0;
            // A 2x2 image, matching the four shading values the callers pass.
            byte[] sim = new SIMWriter().StoreImage(new BasicImage<float>(2, 2, shading), parameters, ref package, false,
                null, null, global, local).ReadAllBytesAndRemove();
            return new DeviceCalibrationFile(new XMLInfo(CALIB_MAIN_TYPE.CALIB_2D_FP, subType, VendorDeviceID.AJAT_XS150), sim);
        }

        [Fact]
        public void CalibrationFileHandler_ReadsBackShadingFile()
        {
            var shading = new[] { 1.5f, 0.75f, 1.0f, 2.25f };
            var blemish = new byte[] { 9, 8, 7 };

            CalibrationFileHandler.ReadEO2Shading(WriteShadingFile(CALIB_SUB_TYPE.SHADING_B2x2, shading, blemish),
                out IImage<float> image, out byte[] blemishRead, out IImage<float> offset, out var acq);

            Assert.Equal(shading, image.Data);
            Assert.Equal(blemish, blemishRead);
            Assert.Null(offset);
            Assert.Equal(2, acq.Version);
            Assert.Equal(8000, acq.Energy);
            Assert.Equal(700, acq.Current);   // not in the file: default
        }

        [Fact]
        public void CalibrationFileHandler_ReadsShadingFileEndingAfterTheShadingData()
        {
            var file = new MemoryStream();
            using (var bw = new BinaryWriter(file))
            {
                bw.Write("CH01".ToCharArray());
                bw.Write(2u);
                bw.Write((ushort)TagP2K_CB_CALIBRATION_TYPE.P2K_CALIBRATION_SHADING);
                bw.Write("SM10".ToCharArray());
                bw.Write(0L);
                bw.Write(2u);
                bw.Write(1u);
                // The last bytes are the two samples of the 2x1 shading image. Nothing follows, so
                // there is no blemish section.
                bw.Write((ushort)1000);
                bw.Write((ushort)2000);
            }

            // ToArray still works on the MemoryStream after the BinaryWriter has closed it.
            CalibrationFileHandler.ReadShading(file.ToArray(), out float[] shading, out byte[] blemish, out int width, out int height, out _);

            Assert.Equal((2, 1, 2), (width, height, shading.Length));
            Assert.Null(blemish);
        }

        [Fact]
        public void AjatCalibrationFileHandler_ReadsFactoryArchiveWithoutTrailingNewline()
        {
            var archive = new MemoryStream();
            // The inner writer is disposed first, then the zip, so the archive is complete before
            // archive.ToArray().
            using (var zip = new ZipArchive(archive, ZipArchiveMode.Create))
            using (var writer = new StreamWriter(zip.CreateEntry("calib.xml").Open()))
            {
                // Write, not WriteLine, so the XML has no trailing newline.
                writer.Write("<Calibration><sensorInfo><serialNumber>S1</serialNumber></sensorInfo></Calibration>");
            }

            Assert.Equal("S1", AjatCalibrationFileHandler.CalibXML.LoadFromAFC(archive.ToArray()).SensorInfo.SerialNumber);
        }

        [Fact]
        public void CalibrationFileHandler_NonShadingFile_IsRejected()
        {
            // The content is valid shading data; only the NVRAM subtype makes the reader refuse
            // it.
            var file = WriteShadingFile(CALIB_SUB_TYPE.NVRAM, new float[4], new byte[1]);
            Assert.Throws<InvalidDataException>(() =>
                CalibrationFileHandler.ReadEO2Shading(file, out _, out _, out _, out _));
        }
    }
}
