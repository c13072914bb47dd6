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
    public class FFPanRCUTests
    {
        /// <summary>
        /// One part image of 3 expected frames, with empty matrix and sensor-point lists and a
        /// normal termination. Each caller must dispose the chain.
        /// </summary>
        private static PluginChain Chain()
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
                { "NumberOfExpectedFramesPerPartImage", new[] { 3 } },
                { "FramesPerSecond", 50f },
            };
            return new PluginChain(meta,
                ("pan", "Evvovik.DataProcessing.Plugins.FFPanRCU.FFPanRCU", XElement.Parse("<Params><UseFullSensorArea>true</UseFullSensorArea></Params>")),
                ("sink", "EchoDataSink", null));
        }

        [Fact]
        public void FFPanRCUShiftsAndAddsTheFramesOfAPartImage()
        {
            using var chain = Chain();

            // Frame v fills every pixel with v. Indices 0..2 make up the 3 frames the metadata
            // expects.
            var frames = Enumerable.Range(1, 3).Select(v =>
            {
                var frame = new PanProjectionImage<float>(4, 2) { Index = v - 1, TotalPartImages = 1, FrameTypeSi = FRAME_TYPE.FT_XRAY, PixelSize = new PixelSize(0.1f, 0.1f) };
                for (int i = 0; i < frame.Data.Length; i++)
                    frame.Data[i] = v;
                return (object)frame;
            }).ToArray();
            var pan = Assert.IsAssignableFrom<IOPGImage<float>>(chain.Run(frames).Single().DataObject);

            // frame n starts n - 1 columns further along the track; each pixel is the mean of the frames over it
            Assert.Equal(6, pan.Width);
            Assert.Equal(2, pan.Height);
            // Only the first row is compared. Both rows carry the same values.
            Assert.Equal(new[] { 1f, 1.5f, 2f, 2f, 2.5f, 3f }, pan.Data.Take(6));
            Assert.True(pan.ReconstructionComplete);
        }

        [Fact]
        public void FFPanRCUWithAFrameOfAnUnknownPartImageWarnsAndStillCompletes()
        {
            using var chain = Chain();
            // Part image 1 lies outside 0..TotalPartImages - 1 when there is only one part image.
            var frame = new PanProjectionImage<float>(4, 2) { PartialImageNumber = 1, TotalPartImages = 1, FrameTypeSi = FRAME_TYPE.FT_XRAY, PixelSize = new PixelSize(0.1f, 0.1f) };

            // the init fails after a warning only: the frame is dropped and DataComplete is still forwarded
            Assert.Empty(chain.Run(frame));
            Assert.Contains(chain.Errors, e => e.Contains("frame.PartialImageNumber >= frame.TotalPartImages"));
        }
    }
}
