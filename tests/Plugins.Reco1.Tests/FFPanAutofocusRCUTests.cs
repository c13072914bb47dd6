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
    public class FFPanAutofocusRCUTests
    {
        [Fact]
        public void FFPanAutofocusRCUTakesTheSharpestLayerInsideTheAfRegion()
        {
            var begin = new RecordingBeginV2();
            begin.Image.ProgramNrLong = (long)P2K_EO_FCTID_TYPE.FctidPrgBw1p;
            var end = new RecordingEnd { Dose = new RecordingEnd.DoseType { TerminationStateLong = (long)P2K_TAKE_TERMINATION_STATE.P2K_TERMINATION_OK } };
            var meta = new Dictionary<string, object>
            {
                { "RecordingDataBeginV2Blob", new DPConvertibleBlob<byte[]>(XmlHelper<RecordingBeginV2>.SerializeToBlob(begin)) },
                { "RecordingDataEndBlob", new DPConvertibleBlob<byte[]>(XmlHelper<RecordingEnd>.SerializeToBlob(end)) },
                { "TrackDataBlob", new DPConvertibleBlob<byte[]>(TrackBlob.Write(50, 0, i => 0f)) },
                { "ProjectionMatrices", new[] { new List<ProjectionMatrix>() } },
                { "SensorPoints", new[] { new List<float[]>() } },
                { "NumberOfExpectedFramesPerPartImage", new[] { 20 } },
                { "FramesPerSecond", 50f },
            };
            using var chain = new PluginChain(meta,
                ("afpan", "Evvovik.DataProcessing.Plugins.FFPanAutofocusRCU.FFPanAutofocusRCU", XElement.Parse(
                    "<Params><RecoParameter><UseFullSensorArea>true</UseFullSensorArea></RecoParameter><PatchSizeX>10</PatchSizeX><PatchSizeY>10</PatchSizeY></Params>")),
                ("sink", "EchoDataSink", null));

            // 20 frames of 20x16 px with a bright column that stands still on the sensor (sensor column 8): sharp only in a
            // layer with no shift between frames (pixel size 0.5 mm, layer -2 mm), smeared at the plain shift of 1 px
            var frames = Enumerable.Range(0, 20).Select(n =>
            {
                var frame = new PanProjectionImage<float>(20, 16) { Index = n, TotalPartImages = 1, FrameTypeSi = FRAME_TYPE.FT_XRAY, PixelSize = new PixelSize(0.5f, 0.5f) };
                for (int y = 0; y < 16; y++)
                    frame.Data[y * 20 + 8] = 100f;
                return (object)frame;
            }).ToArray();
            var pan = Assert.IsAssignableFrom<IOPGImage<float>>(chain.Run(frames).Single().DataObject);

            // plain reconstruction: 39 px wide, column 18 is reached by frames 0..18 and gets the column only from frame 10
            Assert.Equal(39, pan.Width);
            Assert.Equal(100f / 19, pan.Data[1 * 39 + 18], 3);
            // inside the AF region (X 10..29, Y 3..12, patch 10..19 refocused): all frames at offset 10, the column at 18
            Assert.Equal(100f, pan.Data[5 * 39 + 18], 3);
            Assert.Equal(0f, pan.Data[5 * 39 + 17], 3);
        }
    }
}
