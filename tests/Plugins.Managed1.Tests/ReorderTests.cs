using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Evvovik.DataProcessing.Base.DataTypes;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.Tests.Shared;
using Xunit;

namespace Plugins.Managed1.Tests
{
    public class ReorderTests
    {
        private const string Echo = "Evvovik.DataProcessing.Plugins.Utilities.EchoDataSink";
        private const string SPCS = "Evvovik.DataProcessing.Plugins.SPCSReorderComponent.SPCSReorderComponent";
        private const string TelviRio = "Evvovik.DataProcessing.Plugins.TelviRio.TelviRio";
        private const string FlatPanel = "Evvovik.DataProcessing.Plugins.FlatPanelReorderComponent.FlatPanelReorderComponent";
        private const string Diaphragm = "Evvovik.DataProcessing.Plugins.DiaphragmCorrector.DiaphragmCorrector";

        /// <summary>
        /// Writes the value most significant byte first, while BinaryWriter itself writes
        /// little-endian. For example, 0xAFFEBAFF becomes AF FE BA FF.
        /// </summary>
        private static void BE(BinaryWriter w, uint v) => w.Write(new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v });
        /// <summary>
        /// A 64-bit value is written as its high 32-bit half, then its low half, both big-endian.
        /// </summary>
        private static void BE(BinaryWriter w, ulong v) { BE(w, (uint)(v >> 32)); BE(w, (uint)v); }

        // EO2 package: 8-byte header, big-endian extended header, frames of 20-byte frame header + little-endian pixels
        private static byte[] EO2Package(byte vendor, byte protocol, byte revision, int width, int height, uint binning, params (ulong blockId, ushort[] pixels)[] frames)
        {
            var ms = new MemoryStream();
            var w = new BinaryWriter(ms);
            // The frame header is 20 bytes, 4 for the magic and 8 each for the two 64-bit values,
            // plus 2 bytes per pixel. A 2x2 frame is 28 bytes.
            int frameSize = 20 + width * height * 2;
            // The second byte depends on the revision, in step with the extra extended-header
            // words that revision 3 and above add below.
            w.Write(new byte[] { vendor, (byte)(revision >= 3 ? 15 : 10), protocol, revision, 0, 1, 0, 1 });
            // The extended header is eight big-endian words, and the last one is the number of
            // frames that follow.
            foreach (var v in new[] { 0, frameSize, width, height, (int)binning, 2, 3, frames.Length }) BE(w, (uint)v);
            // The SPCS test expects Offset 100, which is the last word written here.
            if (revision >= 3)
            {
                BE(w, 1000000UL);
                foreach (var v in new[] { 0x01100007, 12, 100 }) BE(w, (uint)v);
            }
            foreach (var (blockId, pixels) in frames)
            {
                // Every frame starts with this magic. The drop test zeroes its first byte to
                // corrupt a frame.
                BE(w, 0xAFFEBAFFu);
                BE(w, blockId * 10);
                BE(w, blockId);
                // Pixels are little-endian, unlike the big-endian headers.
                foreach (var p in pixels) w.Write(p);
            }
            return ms.ToArray();
        }

        [Fact]
        public void SPCSReorderComponent_TurnsPacketIntoIndexedFrameStack()
        {
            using var chain = new PluginChain(("spcs", SPCS, null), ("sink", Echo, null));
            var package = EO2Package(0x43, 4, 3, 2, 2, 34, (1000, new ushort[] { 1, 2, 3, 4 }), (1003, new ushort[] { 5, 6, 7, 8 }));

            var stack = (IImageStack<ushort, IProjectionImage<ushort>>)chain.Run(package).Single().DataObject;

            var frames = stack.GetSlices().ToArray();
            Assert.Equal(new ushort[] { 5, 6, 7, 8 }, frames[1].Data);
            // The block ids 1000 and 1003 come out as indices 0 and 3, so the gap between blocks
            // is kept.
            Assert.Equal(new[] { 0, 3 }, frames.Select(f => f.Index));
            Assert.Equal(100, frames[0].Offset);
            Assert.Equal(2e-4f, frames[0].PixelSize.Width, 6);
        }

        [Fact]
        public void FlatPanelReorderComponent_TurnsPanIASPacketIntoPanFrames()
        {
            using var chain = new PluginChain(("flat", FlatPanel, null), ("sink", Echo, null));
            // Revision 2 leaves out the revision-3 header words, so this package checks the
            // shorter layout.
            var package = EO2Package(0x24, 6, 2, 3, 1, 18, (7, new ushort[] { 9, 8, 7 }));

            var stack = (IImageStack<ushort, IProjectionImage<ushort>>)chain.Run(package).Single().DataObject;

            var frame = stack.GetSlice(0);
            Assert.IsAssignableFrom<IPanProjectionImage<ushort>>(frame);
            Assert.Equal(new ushort[] { 9, 8, 7 }, frame.Data);
            Assert.Equal((0.24f, 0.12f), (frame.PixelSize.Width, frame.PixelSize.Height));
        }

        [Fact]
        public void TelviRio_UnpacksMono12PackedBlocksIntoFrames()
        {
            using var chain = new PluginChain(("telvirio", TelviRio, null), ("sink", Echo, null));
            var ms = new MemoryStream();
            var w = new BinaryWriter(ms);
            w.Write(new byte[] { 0x42, 15, 1, 3, 0, 1, 0, 1 });
            // vendor, detector, width, height, binning, paddingX, paddingY, blocks, frames, -, pixel format, exposure, pixel pitch
            foreach (var v in new uint[] { 0x42, 0, 2, 1, 17, 0, 0, 2, 2, 0, 0x010C0006, 12, 100000 }) BE(w, v);
            foreach (var eet in new uint[] { 5, 6 })
            {
                foreach (var v in new uint[] { 0xAFFEBAFF, 0, 1, 0, eet }) BE(w, v);
                // Mono12 packing puts two 12-bit pixels in three bytes. AB CD EF unpacks to 0xABD
                // (AB plus the low nibble D) and 0xEFC (EF plus the high nibble C).
                w.Write(new byte[] { 0xAB, 0xCD, 0xEF });
            }

            // The results are sorted by Index so the assertions do not depend on the order in
            // which the sink emits frames.
            var frames = chain.Run(ms.ToArray()).Select(r => (BasicProjectionImage<ushort>)r.DataObject).OrderBy(f => f.Index).ToArray();

            Assert.Equal(new[] { 0, 1 }, frames.Select(f => f.Index));
            Assert.Equal(new ushort[] { 0xABD, 0xEFC }, frames[0].Data);
            Assert.Equal(0.1f, frames[0].PixelSizeX, 6);
        }

        [Fact]
        public void TelviRio_JoinsTheTwoHalvesOfTheBlockTimeStamp()
        {
            using var chain = new PluginChain(("telvirio", TelviRio, null), ("sink", Echo, null));
            var ms = new MemoryStream();
            var w = new BinaryWriter(ms);
            w.Write(new byte[] { 0x42, 15, 1, 3, 0, 1, 0, 1 });
            // One block and one frame. The block header words after the magic carry the time stamp
            // halves 1 (high) and 2 (low).
            foreach (var v in new uint[] { 0x42, 0, 2, 1, 17, 0, 0, 1, 1, 0, 0x010C0006, 12, 100000, 0xAFFEBAFF, 1, 2, 0, 5 }) BE(w, v);
            w.Write(new byte[] { 0xAB, 0xCD, 0xEF });

            var frame = (BasicProjectionImage<ushort>)chain.Run(ms.ToArray()).Single().DataObject;

            Assert.Equal((1UL << 32) + 2, frame.TimeStamp);
        }

        [Fact]
        public void ReorderComponents_DropPacketsOfOtherDevicesOrCorruptFrames()
        {
            var wrongDevice = EO2Package(0x41, 4, 3, 2, 1, 17, (1, new ushort[] { 1, 2 }));
            var badMagic = EO2Package(0x43, 4, 3, 2, 1, 17, (1, new ushort[] { 1, 2 }));
            // Byte 60 is the first magic byte of the first frame: 8 header bytes, 32
            // extended-header bytes, then 8 + 12 revision-3 bytes.
            badMagic[60] = 0;
            // The header declares a 4x4 frame of 52 bytes, but only two pixels follow, so the
            // package is shorter than its header claims.
            var tooSmall = EO2Package(0x25, 1, 2, 4, 4, 17, (1, new ushort[] { 1, 2 }));

            using (var spcs = new PluginChain(("spcs", SPCS, null), ("sink", Echo, null)))
            {
                // the other device's packet is dropped; the packet whose only frame is corrupt yields no frames
                Assert.Empty(spcs.Run(wrongDevice, badMagic));
            }
            using (var flat = new PluginChain(("flat", FlatPanel, null), ("sink", Echo, null)))
            {
                Assert.Empty(flat.Run(wrongDevice, tooSmall));
            }
            using (var telviRio = new PluginChain(("telvirio", TelviRio, null), ("sink", Echo, null)))
            {
                // Three bytes are too few for any header.
                Assert.Empty(telviRio.Run(wrongDevice, new byte[] { 0x42, 0, 0 }));
            }
        }

        [Fact]
        public void DiaphragmCorrector_DropsObjectsThatAreNoImages()
        {
            using var chain = new PluginChain(("dia", Diaphragm, null), ("sink", Echo, null));

            Assert.Empty(chain.Run(new byte[] { 1, 2, 3 }));
            // Dropping an input that is not an image must not be reported as an error.
            Assert.Empty(chain.Errors);
        }
    }
}
