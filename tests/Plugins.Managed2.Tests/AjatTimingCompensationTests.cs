using System.Linq;
using Evvovik.DataProcessing.Base.DataTypes;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.Tests.Shared;
using Xunit;

namespace Plugins.Managed2.Tests
{
    public class AjatTimingCompensationTests
    {
        private static AjatProjectionImage<ushort> Frame(ushort value, int partialImage)
        {
            return new AjatProjectionImage<ushort>(2, 2, Enumerable.Repeat(value, 4).ToArray()) { PartialImageNumber = partialImage };
        }

        [Fact]
        public void TimingCompensationBlendsRowsWithPreviousFrameOfSamePartialImage()
        {
            using var chain = new PluginChain(("atc", "Evvovik.DataProcessing.Plugins.AjatTimingCompensation.AjatTimingCompensation", null),
                ("sink", "EchoDataSink", null));

            // The byte array yields no result, so four inputs give three frames.
            var results = chain.Run(Frame(300, 0), Frame(0, 0), Frame(600, 1), new byte[] { 1 });

            // default sensor rows: the first two rows of a hybrid weigh the current frame 1/3 and 2/3
            var frames = results.Select(r => ((IImage<ushort>)r.DataObject).Data).ToList();
            Assert.Equal(3, frames.Count);
            Assert.Equal(new ushort[] { 300, 300, 300, 300 }, frames[0]);
            // The current frame is 0 and the previous frame of partial image 0 is 300. Row 0 gives
            // 0·1/3 + 300·2/3 = 200, and row 1 gives 0·2/3 + 300·1/3 = 100.
            Assert.Equal(new ushort[] { 200, 200, 100, 100 }, frames[1]);
            // Partial image 1 has no earlier frame, so it passes through unchanged, just like the
            // very first frame.
            Assert.Equal(new ushort[] { 600, 600, 600, 600 }, frames[2]);
            Assert.Empty(chain.Errors);
        }
    }
}
