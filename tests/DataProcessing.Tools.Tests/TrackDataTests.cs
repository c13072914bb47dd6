using System;
using System.IO;
using Evvovik.DataProcessing.Tools.TrackDataStorage;
using Evvovik.Tests.Shared;
using Xunit;

namespace DataProcessing.Tools.Tests
{
    public class TrackDataTests
    {
        private const uint Size = 50;

        [Fact]
        public void TrackData_LoadsAndInterpolates()
        {
            // 50 cycles, the sensor moving 0.1 mm per cycle, x-ray (DX6 = 512) from cycle 10 to 39
            using (var track = CTrackData.Decode(TrackBlob.Write(Size, (int)CProgPars.TRACKTYPE.STANDARD, i => i >= 10 && i < 40 ? 512f : 0f)))
            {
                // Times are given as cycle counts times the track's own cycle time, so the asserts
                // do not depend on its value.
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
            // Never decoded, so no interpolator exists yet.
            var track = new CTrackData();
            Assert.Throws<InvalidOperationException>(() => track.GetFocusPoint(0f));
        }
    }
}
