using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Evvovik.Acquisition.Common.Defines;
using Evvovik.DataProcessing.Base.DataTypes;
using Evvovik.DataProcessing.Base.Definitions;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DataProcessing.Tools.CommonUtils;
using Evvovik.Tests.Shared;
using Xunit;

namespace Plugins.Reco1.Tests
{
    public class ShiftAndAdd2DRCUTests
    {
        private const string ShiftAndAdd = "Evvovik.DataProcessing.Plugins.ShiftAndAdd2DRCU.ShiftAndAdd2DRCU";

        /// <summary>
        /// A pan program, and optionally track data of 50 cycles with type 0 and kV 0 throughout.
        /// </summary>
        private static Dictionary<string, object> Meta(bool withTrackData)
        {
            var begin = new RecordingBeginV2();
            begin.Image.ProgramNrLong = (long)P2K_EO_FCTID_TYPE.FCT_PAN;
            var meta = new Dictionary<string, object>
            {
                { "RecordingDataBeginV2Blob", new DPConvertibleBlob<byte[]>(XmlHelper<RecordingBeginV2>.SerializeToBlob(begin)) },
            };
            if (withTrackData)
            {
                meta.Add("TrackDataBlob", new DPConvertibleBlob<byte[]>(TrackBlob.Write(50, 0, i => 0f)));
            }
            return meta;
        }

        // 3x3 frame number v (index v - 1): pixel (x, y) = 100 v + 10 y + x
        private static object[] Frames()
        {
            return Enumerable.Range(1, 3).Select(v =>
            {
                var frame = new PanProjectionImage<float>(3, 3) { Index = v - 1, TotalPartImages = 1, FrameTypeSi = FRAME_TYPE.FT_XRAY, PixelSize = new PixelSize(0.1f, 0.1f) };
                for (int y = 0; y < 3; y++)
                    for (int x = 0; x < 3; x++)
                        frame.Data[y * 3 + x] = 100 * v + 10 * y + x;
                return (object)frame;
            }).ToArray();
        }

        /// <summary>
        /// Shift 3 equals the frame height, so frame rows do not overlap. Nearest neighbour and RAW
        /// keep the sums exact.
        /// </summary>
        private static XElement Params() => XElement.Parse(
            "<Params><UseSequenceID>false</UseSequenceID><ShiftValue>3</ShiftValue>" +
            "<InterpolationMode>NEAREST_NEIGHBOUR</InterpolationMode><PostProcessingType>RAW</PostProcessingType></Params>");

        [Fact]
        public void ShiftAndAdd2DRCUStitchesTheFramesAlongTheSweepAndRotatesTheResult()
        {
            using var chain = new PluginChain(Meta(true), ("saa", ShiftAndAdd, Params()), ("sink", "EchoDataSink", null));
            var pan = Assert.IsAssignableFrom<IOPGImage<float>>(chain.Run(Frames()).Single().DataObject);

            // frame rows land on buffer rows Index * 3 + y; transpose + rotate 180 put the sweep along the
            // width, last frame first, frame column 2 in the top row
            Assert.Equal(9, pan.Width);
            Assert.Equal(3, pan.Height);
            // Worked: pixel 0 is frame 3, column 2, row 2, which is 300 + 20 + 2 = 322. Rows step
            // down by 10 within a frame, then the next earlier frame follows.
            Assert.Equal(new[] { 322f, 312f, 302f, 222f, 212f, 202f, 122f, 112f, 102f }, pan.Data.Take(9));
            // Data[18] is the first pixel of the last row: frame 3, column 0, row 2, which is 320.
            Assert.Equal(320f, pan.Data[18]);
            // The pixel width carries over from the frames.
            Assert.Equal(0.1f, pan.PixelSize.Width);
            Assert.Empty(chain.Errors);
        }

        [Fact]
        public void ShiftAndAdd2DRCUForwardsTheLastFullChunkOfFramesToAdd()
        {
            var parameters = Params();
            parameters.Add(new XElement("FramesToAdd", 3));
            using var chain = new PluginChain(Meta(true), ("saa", ShiftAndAdd, parameters), ("sink", "EchoDataSink", null));

            // 3 frames in chunks of 3: the one full chunk is sent when the input ends
            Assert.IsAssignableFrom<IOPGImage<float>>(chain.Run(Frames()).Single().DataObject);
        }

        [Fact]
        public void ShiftAndAdd2DRCUReportsMissingTrackData()
        {
            using var chain = new PluginChain(Meta(false), ("saa", ShiftAndAdd, Params()), ("sink", "EchoDataSink", null));
            // Without TrackDataBlob the settings step fails and is reported.
            chain.Run(Frames());

            Assert.Contains(chain.Errors, e => e.Contains("SetTrackDataSettings failed"));
        }
    }
}
