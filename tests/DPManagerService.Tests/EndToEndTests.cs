using Evvovik.Acquisition.Common.Defines;
using Evvovik.Acquisition.Common.Defines.DataProcessing;
using Evvovik.DataProcessing.DPManagerService;
using Evvovik.DataProcessing.Tools.CommonUtils;
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Xunit;

namespace DPManagerService.Tests
{
    [Collection("Service")]
    public class EndToEndTests
    {
        private readonly ServiceFixture _service;

        public EndToEndTests(ServiceFixture service)
        {
            _service = service;
        }

        /// <summary>
        /// A ceph recording through the service: the chain creator builds the chain from the recording begin,
        /// the raw frame goes through it and the processed image comes back.
        /// </summary>
        [Fact]
        public async Task CephRecording_GoesThroughTheChain_AndTheProcessedImageComesBack()
        {
            const int width = 64, height = 48;
            var session = new Session(_service.CreateClient());
            // with reconstruction, one TDI output without omega filtering: CephImageBuilder, CephPrePro (NGPrePro),
            // then the TIFF writer, image container and metadata sinks
            var config = new DataProcessingConfiguration { ApplyReconstruction = true };
            config.TdiOutput.Add(new TdiInformation { OmegaMode = OmegaMode.LinearSample });
            Assert.Equal(DataProcessingState.Ready, session.Initialize(ServiceFixture.DPConfig(config)).DPState);

            var begin = new RecordingBeginV2();
            begin.Device.SensorTypeLong = (long)P2K_SENSOR_TYPE.CEPH;
            begin.Image.RecordingKindLong = (uint)P2K_EO_FCTID_TYPE.P2K_EO_FCTID_RECORD_KIND_CEPH;
            begin.Image.ProgramNrLong = (uint)P2K_EO_FCTID_TYPE.P2K_EO_FCT_CEPH_LATERAL_HA;
            begin.Image.KV = 8000;
            begin.Image.MA = 1400;
            var end = new RecordingEnd
            {
                Dose = new RecordingEnd.DoseType { TerminationStateLong = (long)P2K_TAKE_TERMINATION_STATE.P2K_TERMINATION_OK },
                Image = new RecordingEnd.ImageSize { NoOfColums = width, NoOfRows = height },
            };

            // one raw frame in IMG layout: "IM", columns, rows, pixel size, part image no, part images, pre-dark images, time stamp, pixels
            var frame = new MemoryStream();
            using (var writer = new BinaryWriter(frame, Encoding.ASCII, true))
            {
                writer.Write(Encoding.ASCII.GetBytes("IM"));
                foreach (ushort value in new ushort[] { width, height, 100, 0, 1, 0 })
                    writer.Write(value);
                writer.Write(0u);
                for (int y = 0; y < height; y++)
                    for (int x = 0; x < width; x++)
                        writer.Write((ushort)(1000 + 20 * x + 10 * y));
            }
            var track = Enumerable.Range(0, 64).Select(i => (byte)i).ToArray();

            Assert.True((await ServiceFixture.Upload(session.Client, session.Auth, "begin.xml", ProtoFileType.RecordingdataBeginv2, XmlHelper<RecordingBeginV2>.SerializeToBlob(begin))).FileInfo.Size > 0);
            await ServiceFixture.Upload(session.Client, session.Auth, "frame0001.img", ProtoFileType.Rawimagedata, frame.ToArray());
            await ServiceFixture.Upload(session.Client, session.Auth, "track.bin", ProtoFileType.Trackdata, track);
            await ServiceFixture.Upload(session.Client, session.Auth, "end.xml", ProtoFileType.RecordingdataEnd, XmlHelper<RecordingEnd>.SerializeToBlob(end));

            Assert.Equal(DataProcessingState.Datacomplete, session.Client.DataComplete(new DataCompleteRequest(), session.Auth, DateTime.UtcNow.AddMinutes(2)).State.DPState);
            await session.ReleaseAsync();

            // the chain the creator built from the recording begin, then the processed image (TIFF) from its end
            Assert.Contains(session.Results, r => Encoding.UTF8.GetString(r.Data).Contains("CephPrePro"));
            var image = Assert.Single(session.Results, r => r.Info.FileInfo.Type == ProtoFileType.Processedimagedata);
            Assert.Equal(image.Info.FileInfo.Size, image.Data.Length);
            Assert.Equal("II*", Encoding.ASCII.GetString(image.Data, 0, 3));
            Assert.Contains(session.States, s => s.DPState == DataProcessingState.Datacomplete);
        }
    }
}
