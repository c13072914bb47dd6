/*
 * Tests the calibration-file container and the light SIM reader against bytes built in memory.
 * NewCalibrationFile supplies a five-byte calibration record. The calibration tests serialise it
 * and read it back, with the hash check on or off. WriteSimFile lays out a one-frame SIM image and
 * computes each offset from the header sizes and XML lengths. The reader tests pass its output
 * through a temporary file or straight as a byte array, then decode the metadata blobs of the
 * returned part.
 */
using System;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Evvovik.Acquisition.Common.Defines;
using Evvovik.Acquisition.Common.Defines.Media;
using Evvovik.Acquisition.Common.Utils;
using Xunit;

namespace Acquisition.Tests
{
    public class UtilsTests
    {
        /// <summary>
        /// Both calibration tests share this record. Its data ends in 5, which the corruption test
        /// turns into 0xFA (0x05 ^ 0xFF).
        /// </summary>
        private static DeviceCalibrationFile NewCalibrationFile()
        {
            var info = new XMLInfo(CALIB_MAIN_TYPE.CALIB_2D_FP, CALIB_SUB_TYPE.SHADING_B1x1, VendorDeviceID.SENSOR_NONE, "SN123");
            return new DeviceCalibrationFile(info, new byte[] { 1, 2, 3, 4, 5 });
        }

        [Fact]
        public void DeviceCalibrationFile_RoundTrip_KeepsInfoAndData()
        {
            byte[] bytes = NewCalibrationFile().ConvertToByteArray();

            var read = DeviceCalibrationFile.ConvertFromByteArray(bytes);

            Assert.Equal(new byte[] { 1, 2, 3, 4, 5 }, read.CalibData);
            Assert.Equal(CALIB_SUB_TYPE.SHADING_B1x1, read.Info.CalibType.SubType);
            Assert.Equal("SN123", read.Info.DevInfo.Sensor.EvvovikSerialNumber);
            // The expected key is the main calibration type and the sub type joined by an
            // underscore.
            Assert.Equal("CALIB_2D_FP_SHADING_B1x1", read.GetMetadataKey());
        }

        [Fact]
        public void DeviceCalibrationFile_CorruptedData_FailsHashCheck()
        {
            byte[] bytes = NewCalibrationFile().ConvertToByteArray();
            // Flips the last byte of the serialised file. The final assertion shows that this byte
            // is the last calibration data byte, so 5 becomes 0xFA while the stored hash stays
            // unchanged.
            bytes[bytes.Length - 1] ^= 0xFF;

            var ex = Assert.Throws<FileFormatException>(() => DeviceCalibrationFile.ConvertFromByteArray(bytes));
            Assert.Equal("Incorrect hash code", ex.Message);
            // With false the hash comparison is skipped, so the same corrupted bytes still parse
            // and the flipped value reaches CalibData.
            Assert.Equal(new byte[] { 1, 2, 3, 4, 0xFA }, DeviceCalibrationFile.ConvertFromByteArray(bytes, false).CalibData);
        }

        /// <summary>
        /// Writes a one-frame SIM file: 128-byte file header, frame offset table, frame
        /// (128-byte frame header, frame XML, pixels), then the global XML.
        /// </summary>
        private static byte[] WriteSimFile(ushort[] pixels, int width, int height, bool volParamAsText = false, SIMFormat bitDepth = SIMFormat.BIT_16)
        {
            // A width x height x 4 volume with Origin {10, 20, 30, 2}. The file-based reader test
            // expects OriginX 5.0 from these values.
            var volParam = XmlHelper<VolumeParameter>.SerializeToXml(new VolumeParameter { VolSizeX = width, VolSizeY = height, VolSizeZ = 4, Origin = new double[] { 10, 20, 30, 2 } });
            // With volParamAsText the serialised VolumeParameter is stored as escaped text inside
            // VolParam rather than as child elements, so both forms reach the reader.
            byte[] frameXml = Encoding.UTF8.GetBytes(new XElement("Frame",
                new XElement("SliceNumber", 3),
                new XElement("VolParam", volParamAsText ? (object)volParam.OuterXml : XElement.Parse(volParam.OuterXml)),
                new XElement("RotationCenter", new XAttribute("Count", 3), new XAttribute("DataType", "System.Double"),
                    new XElement("RotationCenter_0", 9), new XElement("RotationCenter_1", 9), new XElement("RotationCenter_2", 9))).ToString());
            // The global rotation center (1.5, 2, 3) differs from the frame's 9s, so a test can
            // tell which one the reader reports.
            byte[] globalXml = Encoding.UTF8.GetBytes(new XElement("Global",
                new XElement("RotationCenter", new XAttribute("Count", 3), new XAttribute("DataType", "System.Double"),
                    new XElement("RotationCenter_0", 1.5), new XElement("RotationCenter_1", 2), new XElement("RotationCenter_2", 3))).ToString());

            var frameHeader = new SIMFrameHeader(width, height) { BitDepth = bitDepth, MetaDataLength = frameXml.Length };
            // DataPos counts from the start of the frame: past the fixed frame-header reserve and
            // then the frame XML.
            frameHeader.DataPos = SIMFrameHeader.ReservedSize + frameXml.Length;
            // Two bytes per pixel whatever BitDepth says. The float test passes twice as many
            // ushorts so that the length still covers four bytes per pixel.
            frameHeader.DataLength = pixels.Length * 2;

            var header = new SIMHeader(ImageStorageMode.SINGLEFRAME);
            // The global XML directly follows the pixels. For 3 x 2 pixels it starts at
            // FirstFramePos + ReservedSize + frame XML length + 12.
            header.MetaDataOffset = header.FirstFramePos + frameHeader.DataPos + frameHeader.DataLength;
            header.MetaDataLen = globalXml.Length;

            using (var ms = new MemoryStream())
            {
                header.Write(ms);
                // One-entry frame offset table. The frame header is written immediately after it.
                ms.Write(BitConverter.GetBytes(header.FirstFramePos));
                frameHeader.Write(ms);
                ms.Write(frameXml);
                var pixelBytes = new byte[frameHeader.DataLength];
                // BlockCopy takes the raw ushort bytes in machine byte order. The reader test
                // builds its expected bytes the same way.
                Buffer.BlockCopy(pixels, 0, pixelBytes, 0, pixelBytes.Length);
                ms.Write(pixelBytes);
                ms.Write(globalXml);
                return ms.ToArray();
            }
        }

        [Fact]
        public void SIMReaderLight_ReadsVolumeSliceFromFile()
        {
            var pixels = new ushort[] { 1, 2, 300, 40000, 5, 6 };
            // A unique name keeps concurrent runs apart, and the finally block removes the file.
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".sim");
            File.WriteAllBytes(path, WriteSimFile(pixels, 3, 2));
            try
            {
                var reader = new SIMReaderLight(path);
                Assert.Equal(1, reader.GetPartCount());

                ImageContainer part = reader.GetPart(0);

                // The six ushorts give 12 raw bytes, which matches Stride 6 (3 pixels x 2 bytes)
                // checked below.
                var expected = new byte[12];
                Buffer.BlockCopy(pixels, 0, expected, 0, 12);
                Assert.Equal(expected, part.PixelData);
                var image = XmlHelper<ImageMetaData>.DeserializeFromBlob(part.MetaData.Single(m => m.Key == MetaDataKind.GeneralImageMetaData).Value);
                Assert.Equal(3, image.PixelWidth);
                Assert.Equal(6, image.Stride);
                var slice = XmlHelper<VolumeSliceMetaData>.DeserializeFromBlob(part.MetaData.Single(m => m.Key == MetaDataKind.VolumeSliceMetaData).Value);
                Assert.Equal(3, slice.VolumeSliceNumber);
                // 5.0 comes from the Origin {10, 20, 30, 2} that WriteSimFile stores.
                Assert.Equal(5.0, slice.OriginX);
                // The global rotation center wins over the frame's.
                Assert.Equal(1.5, slice.RotationCenterX);
                // An index past the single part yields null rather than throwing.
                Assert.Null(reader.GetPart(1));
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void SIMReaderLight_ReadsVolParamWrittenAsText()
        {
            // The byte-array constructor reads the same layout without a temporary file.
            var reader = new SIMReaderLight(WriteSimFile(new ushort[] { 1, 2, 3, 4 }, 2, 2, volParamAsText: true));

            var slice = XmlHelper<VolumeSliceMetaData>.DeserializeFromBlob(reader.GetPart(0).MetaData.Single(m => m.Key == MetaDataKind.VolumeSliceMetaData).Value);
            Assert.Equal(5.0, slice.OriginX);
        }

        [Fact]
        public void SIMReaderLight_FloatFrame_IsDescribedWithFourBytesPerPixel()
        {
            // 2 x 2 float pixels are 16 bytes, i.e. 8 ushorts.
            var reader = new SIMReaderLight(WriteSimFile(new ushort[8], 2, 2, bitDepth: SIMFormat.FLOAT_FORMAT));

            var image = XmlHelper<ImageMetaData>.DeserializeFromBlob(reader.GetPart(0).MetaData.Single(m => m.Key == MetaDataKind.GeneralImageMetaData).Value);
            // 8 is 2 pixels x 4 bytes, so the stride follows the float BitDepth.
            Assert.Equal(8, image.Stride);
            Assert.NotEqual(PixelFormat.Format16bppGrayScale, image.PixelFormat);
        }

        [Fact]
        public void SIMReaderLight_TruncatedData_IsRejected()
        {
            byte[] data = WriteSimFile(new ushort[] { 1, 2, 3, 4 }, 2, 2);
            // 300 bytes is less than the file header, the frame header and the frame XML take
            // together, so offsets in the header point past the end of the data.
            Array.Resize(ref data, 300);

            Assert.Throws<FileFormatException>(() => new SIMReaderLight(data));
        }
    }
}
