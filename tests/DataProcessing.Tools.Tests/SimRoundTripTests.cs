using System.IO;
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
            Assert.Equal(1, package);
        }

        [Fact]
        public void Sim_ReadingOtherData_IsRejected()
        {
            Assert.Throws<InvalidDataException>(() => new SIMReader(new byte[200]));
        }
    }
}
