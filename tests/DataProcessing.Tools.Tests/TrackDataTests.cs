using System;
using System.IO;
using Evvovik.DataProcessing.Tools.TrackDataStorage;
using Xunit;

namespace DataProcessing.Tools.Tests
{
    public class TrackDataTests
    {
        private const uint Size = 50;

        // Track blob: 50 cycles, the sensor moving 0.1 mm per cycle, x-ray (DX6 = 512) from cycle 10 to 39.
        private static byte[] WriteTrackBlob()
        {
            var ms = new MemoryStream();
            using (var bw = new BinaryWriter(ms))
            {
                bw.Write(1); bw.Write(3u); bw.Write(Size);                        // header: generation, version, size
                bw.Write((int)CProgPars.TRACKTYPE.STANDARD);
                bw.Write(60000u); bw.Write(90000u); bw.Write(1000u); bw.Write(0u); // kV, upper kV, mA, pulses
                bw.Write(false); bw.Write(false);
                for (int i = 0; i < 8; i++) bw.Write(0);                          // dX, dY, dAlpha, geo id, offsets
                bw.Write(1.0f);                                                   // pixel binning
                for (int channel = 0; channel < 5; channel++)
                {
                    for (uint i = 0; i <= Size; i++)
                    {
                        float value = channel == 3 ? i * 0.1f : channel == 4 ? (i >= 10 && i < 40 ? 512f : 0f) : 0f;
                        bw.Write(value);
                    }
                }
                bw.Write(1u); bw.Write(0.0f); bw.Write(0u);                       // one part image
            }
            return ms.ToArray();
        }

        [Fact]
        public void TrackData_LoadsAndInterpolates()
        {
            using (var track = CTrackData.Decode(WriteTrackBlob()))
            {
                float cycle = track.GetConstants().GetTrackCycleTime();

                Assert.Equal(1u, track.GetPartImageCount());
                Assert.Equal(1u, track.GetTrackPartCount());
                Assert.True(track.CheckTrackDataVersion(3u));
                Assert.False(track.IsXRay(5 * cycle));
                Assert.True(track.IsXRay(25 * cycle));
                Assert.Equal(90f, track.GetKvValue(25 * cycle), 3);
                Assert.Equal(0f, track.GetKvValue(5 * cycle));
                Assert.Equal(10f, track.GetMaValue(25 * cycle), 3);
                // the image position follows the sensor track: 0.1 mm per cycle, interpolated between samples
                Assert.Equal(1.05f, track.GetImagePos(30.5f * cycle) - track.GetImagePos(20 * cycle), 3);
            }
        }

        [Fact]
        public void TrackData_InterpolatorBeforeLoad_Throws()
        {
            var track = new CTrackData();
            Assert.Throws<InvalidOperationException>(() => track.GetFocusPoint(0f));
        }
    }
}
