using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Evvovik.Acquisition.Common.Defines;
using Evvovik.DataProcessing.Base.DataTypes;
using Evvovik.DataProcessing.Base.Definitions;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DataProcessing.Tools.CommonUtils;
using Evvovik.DataProcessing.Tools.TrackDataStorage;
using Evvovik.Tests.Shared;
using Xunit;

namespace Plugins.Managed2.Tests
{
    public class TrackDataAppenderTests
    {
        private const string Appender = "Evvovik.DataProcessing.Plugins.TrackDataAppender.TrackDataAppender";

        [Fact]
        public void TrackDataAppenderClassifiesAndNumbersFramesByTrackData()
        {
            // The x-ray window runs from cycle 10 to cycle 39 at 512; every other cycle is 0.
            var blob = TrackBlob.Write(50, (int)CProgPars.TRACKTYPE.STANDARD, i => i >= 10 && i < 40 ? 512f : 0f); // x-ray from cycle 10 to 39
            var begin = new RecordingBeginV2();
            begin.Image.ProgramNrLong = (long)P2K_EO_FCTID_TYPE.P2K_EO_FCT_1E;
            var meta = new Dictionary<string, object>
            {
                { "RecordingDataBeginV2Blob", new DPConvertibleBlob<byte[]>(XmlHelper<RecordingBeginV2>.SerializeToBlob(begin)) },
                { "TrackDataBlob", new DPConvertibleBlob<byte[]>(blob) },
            };
            using var chain = new PluginChain(meta,
                ("track", Appender, XElement.Parse("<Params><TimeOffset>0</TimeOffset><ToSecConversionFactor>1</ToSecConversionFactor><MaxLBCorrectionAngle>1.5</MaxLBCorrectionAngle></Params>")),
                ("sink", "EchoDataSink", null));

            // The same blob is decoded here so that expected time stamps and kV come from the
            // track data itself and not from the plugin.
            using var track = CTrackData.Decode(blob);
            float cycle = track.GetConstants().GetTrackCycleTime();
            // frame time stamps count from the signal begin of the part image
            double signalBegin = track.GetPartImage(0u).rSignalBeginTime;
            // Cycle 5 lies before the x-ray window, and cycles 20, 25 and 30 lie inside it.
            var frames = new[] { 5, 20, 25, 30 }.Select(n => (object)new PanProjectionImage<ushort>(4, 2)
            {
                TimeStamp = n * cycle - signalBegin, TotalPartImages = 1, FrameTypeSi = FRAME_TYPE.FT_EMPTY, PixelSize = new PixelSize(0.1f, 0.1f),
            }).ToArray();
            // Sorting by time stamp keeps the checks below independent of the order in which the
            // sink receives frames.
            var output = chain.Run(frames).Select(r => Assert.IsAssignableFrom<IPanProjectionImage<ushort>>(r.DataObject)).OrderBy(f => f.TimeStamp).ToList();

            // the frame before the x-ray window is dark and keeps the running index; x-ray frames are numbered 0, 1, 2
            Assert.Equal(new[] { FRAME_TYPE.FT_DARK, FRAME_TYPE.FT_XRAY, FRAME_TYPE.FT_XRAY, FRAME_TYPE.FT_XRAY }, output.Select(f => f.FrameTypeSi));
            Assert.Equal(new[] { 0, 0, 1, 2 }, output.Select(f => f.Index));
            // After sorting, output[2] is the cycle-25 frame, so its kV must match the track at 25
            // cycles, to 3 decimals.
            Assert.Equal(track.GetKvValue(25 * cycle), output[2].ExposurekV, 3);
            Assert.All(output, f => Assert.NotNull(f.ProjectionMatrix));
            // Only the three frames inside the window count as x-ray images.
            Assert.Equal(3, chain.MetaData.GetMetaData("xrayimagecount"));
            Assert.Equal(true, chain.MetaData.GetMetaData("xraycountvalid"));
        }
    }
}
