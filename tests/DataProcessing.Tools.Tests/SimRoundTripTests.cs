using System;
using System.IO;
using Evvovik.Acquisition.Common.Defines.Media;
using Evvovik.DataProcessing.Base.DataTypes;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DataProcessing.Tools.SIMHandler;
using Xunit;

namespace DataProcessing.Tools.Tests
{
    public class SimRoundTripTests
    {
        [Fact]
        public void Sim_WriteThenRead_ReturnsTheImage()
        {
            // Zero and powers of two are exact in half precision, so the read-back compare holds
            // with the default half floats.
            var pixels = new float[] { 0f, 0.5f, 1f, 2f, 4f, 1024f };
            var image = new BasicImage<float>(3, 2, pixels) { PixelSizeX = 0.25f, PixelSizeY = 0.5f };
            var parameters = new SIMWriter.SIMWriterParameter();   // one image per file, half floats
            int package = 0;

            byte[] sim = new SIMWriter().StoreImage(image, parameters, ref package, false).ReadAllBytesAndRemove();

            var reader = new SIMReader(sim);
            Assert.Equal(1, reader.GetPartCount());
            var read = Assert.IsAssignableFrom<IImage<float>>(reader.GetPart(0));
            Assert.Equal(3, read.Width);
            Assert.Equal(2, read.Height);
            Assert.Equal(0.25f, read.PixelSizeX);
            Assert.Equal(pixels, read.Data);
            // One stored file advances the package counter from 0 to 1.
            Assert.Equal(1, package);
        }

        [Fact]
        public void Sim_ImageViewingIntoALargerArray_WritesTheViewedPixels()
        {
            var image = new BasicImage<ushort>(2, 1, new ushort[2]);
            // The image's own array holds zeros. The view covers elements 2 and 3 of a larger
            // array, so only 3 and 4 may be written.
            image.DataView = new ArraySegment<ushort>(new ushort[] { 1, 2, 3, 4 }, 2, 2);
            int package = 0;

            byte[] sim = new SIMWriter().StoreImage(image, new SIMWriter.SIMWriterParameter(), ref package, false).ReadAllBytesAndRemove();

            Assert.Equal(new ushort[] { 3, 4 }, Assert.IsAssignableFrom<IImage<ushort>>(new SIMReader(sim).GetPart(0)).Data);
        }

        [Fact]
        public void Sim_FinalizingANewPackageAfterAFullOne_ClosesIt()
        {
            var parameters = new SIMWriter.SIMWriterParameter { StorageMode = ImageStorageMode.PACKAGE, FrameCount = 2 };
            var writer = new SIMWriter();
            int package = 0;
            writer.StoreImage(new BasicImage<ushort>(1, 1, new ushort[] { 1 }), parameters, ref package, false);
            // The second frame fills the two-frame package, which is then returned.
            Assert.NotNull(writer.StoreImage(new BasicImage<ushort>(1, 1, new ushort[] { 2 }), parameters, ref package, false));

            // The third frame opens a new package, and finalize closes it with just this one
            // frame.
            var last = writer.StoreImage(new BasicImage<ushort>(1, 1, new ushort[] { 3 }), parameters, ref package, false, finalize: true);

            Assert.NotNull(last);
            Assert.Equal(1, new SIMReader(last.ReadAllBytesAndRemove()).GetPartCount());
        }

        [Fact]
        public void Sim_ReadingOtherData_IsRejected()
        {
            Assert.Throws<InvalidDataException>(() => new SIMReader(new byte[200]));
        }
    }
}
