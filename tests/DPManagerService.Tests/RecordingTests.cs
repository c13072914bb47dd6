using Evvovik.Acquisition.Common.Defines;
using Evvovik.Acquisition.Common.Defines.DataProcessing;
using Evvovik.Acquisition.Common.Defines.Media;
using Evvovik.DataProcessing.Base.DataTypes;
using Evvovik.DataProcessing.DPManagerService;
using Evvovik.DataProcessing.Tools.CommonUtils;
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Evvovik.Tests.Shared;
using Xunit;

namespace DPManagerService.Tests
{
    /// <summary>
    /// Flat-panel recordings through the service as the acquisition side sends them: calibration files first
    /// (CALIBDATA), then recording begin, one raw package of frames, track data, recording end, DataComplete and
    /// Release. The chain creator builds each chain from the recording begin.
    /// </summary>
    [Collection("Service")]
    public class RecordingTests
    {
        internal const int Width = 80, Height = 120, DarkFrames = 15;
        private readonly ServiceFixture _service;

        public RecordingTests(ServiceFixture service)
        {
            _service = service;
        }

        /// <summary>
        /// A pan recording of a flat-panel sensor with its blemish map uploaded first: the frames are dark-current
        /// corrected, the map's defect pixel is corrected, and the shift-and-add of the frames comes back as the pan
        /// image of the image container.
        /// </summary>
        [Fact]
        public async Task PanRecording_WithItsBlemishMapUploaded_GivesThePanImageOfItsCorrectedFrames()
        {
            var session = PanSession(_service);

            // the defect pixel the map names is hot in the X-ray frames
            const int defect = 60 * Width + 40;
            await Upload(session, "blemish.bin", ProtoFileType.Calibdata, BlemishMapFile(CALIB_MAIN_TYPE.CALIB_2D_FP, defect));
            var frames = PanFramesWithHotPixel(defect);
            await Record(session, Begin(P2K_EO_FCTID_TYPE.P2K_EO_FCTID_RECORD_KIND_PAN, P2K_EO_FCTID_TYPE.P2K_EO_FCTID_PRG_P1), frames);

            // rows and columns rise as the frames do, also where the defect pixel's trace lies (its row, the middle);
            // a step along the track is ten steps down, as in the frames
            AssertPanImageFollowsTheFrames(session, 10);
        }

        /// <summary>
        /// A calibration recording of a flat-panel sensor (an offset-calibration program): the chain extracts the
        /// blemish table and the shading matrix of the dark-current corrected frames and ends in the calibration-file
        /// sink, whose file comes back to the client as calibration data.
        /// </summary>
        [Fact]
        public async Task CalibrationRecording_EndsInTheCalibrationFileSink_AndTheCalibrationFileComesBack()
        {
            var session = new Session(_service.CreateClient());
            Assert.Equal(DataProcessingState.Ready, session.Initialize(ServiceFixture.DPConfig(new DataProcessingConfiguration())).DPState);

            await Upload(session, "blemish.bin", ProtoFileType.Calibdata, BlemishMapFile(CALIB_MAIN_TYPE.CALIB_2D_FP, 60 * Width + 40));
            await Record(session, Begin(P2K_EO_FCTID_TYPE.P2K_EO_FCTID_RECORD_KIND_PAN, P2K_EO_FCTID_TYPE.XRAY_CEPHSCAN_OFFSETCALIB_PAN),
                Frames(10, (f, x, y) => 1000 + 10 * x + y));

            var result = Assert.Single(session.Results, r => r.Info.FileInfo.Type == ProtoFileType.Calibdata);
            var file = DeviceCalibrationFile.ConvertFromByteArray(result.Data);
            Assert.Equal((CALIB_MAIN_TYPE.CALIB_2D_FP, CALIB_SUB_TYPE.SHADING_B1x1), (file.Info.CalibType.MainType, file.Info.CalibType.SubType));
            Assert.Equal("FP-0001", file.Info.DevInfo.Sensor.EvvovikSerialNumber);
            // the shading matrix (the mean of the corrected X-ray frames) is stored in the file: here its row 10
            var row = Enumerable.Range(0, Width).SelectMany(x => BitConverter.GetBytes(1000f + 10 * x + 10)).ToArray();
            Assert.True(file.CalibData.AsSpan().IndexOf(row) >= 0);
        }

        /// <summary>A session initialised for pan recordings whose image comes back without the Omega filter.</summary>
        internal static Session PanSession(ServiceFixture service)
        {
            var session = new Session(service.CreateClient());
            var config = new DataProcessingConfiguration();
            config.PanOutput.Add(new PanInformation { OmegaMode = OmegaMode.Off });
            Assert.Equal(DataProcessingState.Ready, session.Initialize(ServiceFixture.DPConfig(config)).DPState);
            return session;
        }

        internal static RecordingBeginV2 Begin(P2K_EO_FCTID_TYPE recordingKind, P2K_EO_FCTID_TYPE program)
        {
            var begin = new RecordingBeginV2();
            begin.Device.SensorTypeLong = (long)P2K_SENSOR_TYPE.Hamamatsu_New;
            begin.Device.SensorSerialNo = "FP-0001";
            begin.Image.RecordingKindLong = (uint)recordingKind;
            begin.Image.ProgramNrLong = (uint)program;
            begin.Image.PreselProgramNrLong = (uint)program;
            begin.Image.PixelBinningLong = (uint)P2K_EO_FCTID_TYPE.P2K_EO_FCTID_BINNING_1X1;
            begin.Image.TechnologyLong = (long)DEVICE_TECHNOLOGY_DESCRIPTION.APHELIOS;
            begin.Image.KV = 7000;
            begin.Image.MA = 1000;
            return begin;
        }

        internal static async Task Record(Session session, RecordingBeginV2 begin, IReadOnlyList<ushort[]> frames, byte protocol = 6 /* DevicePKGProtocol.PanIAS */,
            byte[] package = null, byte[] track = null, int rows = Height)
        {
            var end = new RecordingEnd
            {
                Dose = new RecordingEnd.DoseType { TerminationStateLong = (long)P2K_TAKE_TERMINATION_STATE.P2K_TERMINATION_OK },
                Image = new RecordingEnd.ImageSize { NoOfColums = Width, NoOfRows = rows },
            };
            await Upload(session, "begin.xml", ProtoFileType.RecordingdataBeginv2, XmlHelper<RecordingBeginV2>.SerializeToBlob(begin));
            await Upload(session, "frames.raw", ProtoFileType.Rawimagedata, package ?? Package(frames, protocol));
            await Upload(session, "track.bin", ProtoFileType.Trackdata, track ?? Track(frames.Count - DarkFrames));
            await Upload(session, "end.xml", ProtoFileType.RecordingdataEnd, XmlHelper<RecordingEnd>.SerializeToBlob(end));

            Assert.Equal(DataProcessingState.Datacomplete, session.Client.DataComplete(new DataCompleteRequest(), session.Auth, DateTime.UtcNow.AddMinutes(5)).State.DPState);
            await session.ReleaseAsync();
        }

        internal static Task<DataResponse> Upload(Session session, string name, ProtoFileType type, byte[] data) =>
            ServiceFixture.Upload(session.Client, session.Auth, name, type, data);

        /// <summary>
        /// The dark frames (the dark current corrector drops 5 and averages 10), then the X-ray frames: the dark
        /// level plus xray(frame, x, y).
        /// </summary>
        internal static ushort[][] Frames(int xrayFrames, Func<int, int, int, int> xray, int rows = Height, int darkFrames = DarkFrames)
        {
            return Enumerable.Range(0, darkFrames + xrayFrames).Select(f =>
            {
                var frame = new ushort[Width * rows];
                for (int y = 0; y < rows; y++)
                    for (int x = 0; x < Width; x++)
                        frame[y * Width + x] = (ushort)(200 + x + (f < darkFrames ? 0 : xray(f - darkFrames, x, y)));
                return frame;
            }).ToArray();
        }

        /// <summary>
        /// Five pan X-ray frames whose rows and columns rise (a step along the track is ten steps down), with the pixel
        /// <paramref name="defect"/> hot in every X-ray frame.
        /// </summary>
        internal static ushort[][] PanFramesWithHotPixel(int defect)
        {
            var frames = Frames(5, (f, x, y) => 1000 + 100 * f + 10 * x + y);
            foreach (var frame in frames.Skip(DarkFrames))
                frame[defect] = 60000;
            return frames;
        }

        /// <summary>
        /// The pan image's rows and columns rise as the frames do; in the middle, where every frame adds to the pan pixel,
        /// a step along the track is <paramref name="columnStepPerRowStep"/> steps down, as in the frames.
        /// </summary>
        internal static void AssertPanImageFollowsTheFrames(Session session, double columnStepPerRowStep)
        {
            var (width, height, pixels) = PanImage(session);
            int P(int x, int y) => pixels[y * width + x];
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                {
                    Assert.True(x + 1 == width || P(x + 1, y) > P(x, y));
                    Assert.True(y + 1 == height || P(x, y + 1) > P(x, y));
                }
            int cx = width / 2, cy = height / 2;
            Assert.InRange((P(cx + 1, cy) - P(cx, cy)) / (double)(P(cx, cy + 1) - P(cx, cy)), 0.95 * columnStepPerRowStep, 1.05 * columnStepPerRowStep);
        }

        /// <summary>The pan image of the image container the client got: width, height, 16-bit pixels.</summary>
        private static (int Width, int Height, ushort[] Pixels) PanImage(Session session)
        {
            var container = Assert.Single(session.Results.Select(r => r.Data).Where(d => Encoding.UTF8.GetString(d).Contains("<ImageContainer")));
            var image = XmlHelper<ImageContainer>.DeserializeFromBlob(container);
            var meta = XmlHelper<ImageMetaData>.DeserializeFromBlob(image.MetaData.Single(m => m.Key == MetaDataKind.GeneralImageMetaData).Value);
            var pixels = new ushort[meta.PixelWidth * meta.PixelHeight];
            Buffer.BlockCopy(image.PixelData, 0, pixels, 0, pixels.Length * 2);
            return (meta.PixelWidth, meta.PixelHeight, pixels);
        }

        /// <summary>
        /// A calibration file as the calibration-file sink writes it for a blemish map: the map's blob with the
        /// calibration info (main type, per-binning blemish sub type, sensor) in front.
        /// </summary>
        internal static byte[] BlemishMapFile(CALIB_MAIN_TYPE mainType, params int[] defects) =>
            CalibrationFile(mainType, CALIB_SUB_TYPE.BLEMISH_B1x1, new BlemishMap(Width, Height, 0, 0, defects).WriteBlemishMap());

        /// <summary>A calibration file of a sensor: the calibration info (type, sensor, serials) in front of the data.</summary>
        internal static byte[] CalibrationFile(CALIB_MAIN_TYPE mainType, CALIB_SUB_TYPE subType, byte[] data,
            VendorDeviceID sensor = VendorDeviceID.Rvg3000, string serial = "FP-0001", string vendorSerial = null)
        {
            var info = new XMLInfo(mainType, subType, sensor, serial);
            if (vendorSerial != null)
                info.DevInfo.Sensor.VendorSerialNumber = vendorSerial;
            return new DeviceCalibrationFile(info, data).ConvertToByteArray();
        }

        // The track appender reads a frame at its time stamp (1 tick = 1 µs) less 1 s plus the clock offset of this
        // sensor (0.215187 s), and takes the frame rate from the frames before the first pause. Frames lie in the
        // middle of 4 ms track cycles: the dark frames in cycles 0 to 14, after a pause the X-ray frames in cycles 50 on.
        internal static ulong TimeStamp(int frame) => (ulong)(1000000 - 215187 + 2000 + 4000 * (frame < DarkFrames ? frame : frame - DarkFrames + 50));

        /// <summary>
        /// One raw package of a flat-panel sensor (revision 1): vendor, header length, protocol, revision, the
        /// big-endian extended header (file size, frame size, width, height, binning, offsets, frame count), then
        /// per frame its header (magic tag, time stamp, block id) and the 16-bit pixels.
        /// </summary>
        private static byte[] Package(IReadOnlyList<ushort[]> frames, byte protocol)
        {
            const int headerBytes = 36, frameHeaderBytes = 20;
            int frameSize = frameHeaderBytes + Width * Height * 2;
            var data = new byte[headerBytes + frames.Count * frameSize];
            data[0] = (byte)VendorDeviceID.Rvg3000;
            data[1] = headerBytes / 4;
            data[2] = protocol;
            data[3] = 1;
            var extended = new[] { data.Length, frameSize, Width, Height, 0x11, 0, 0, frames.Count };
            for (int i = 0; i < extended.Length; i++)
                BinaryPrimitives.WriteInt32BigEndian(data.AsSpan(4 + 4 * i), extended[i]);
            for (int f = 0; f < frames.Count; f++)
            {
                var at = headerBytes + f * frameSize;
                BinaryPrimitives.WriteUInt32BigEndian(data.AsSpan(at), 0xAFFEBAFF);
                BinaryPrimitives.WriteUInt64BigEndian(data.AsSpan(at + 4), TimeStamp(f));
                BinaryPrimitives.WriteUInt64BigEndian(data.AsSpan(at + 12), (ulong)f);
                Buffer.BlockCopy(frames[f], 0, data, at + frameHeaderBytes, Width * Height * 2);
            }
            return data;
        }

        /// <summary>Track data of 4 ms cycles, the X-ray signal on from cycle 50 for the X-ray frames.</summary>
        private static byte[] Track(int xrayFrames) =>
            TrackBlob.Write((uint)(55 + xrayFrames), 0, i => i >= 50 && i < 50 + xrayFrames ? 2f : 0f);
    }
}
