using Evvovik.Acquisition.Common.Defines;
using Evvovik.Acquisition.Common.Defines.DataProcessing;
using Evvovik.DataProcessing.Base.DataTypes;
using Evvovik.DataProcessing.DPManagerService;
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Evvovik.Tests.Shared;
using Xunit;
using static DPManagerService.Tests.RecordingTests;

namespace DPManagerService.Tests
{
    /// <summary>
    /// A pan recording of the DCS line sensor (Ajat) through the service, with the sensor's NVRAM blob and its
    /// on-site frame calibration uploaded first as CALIBDATA.
    /// </summary>
    [Collection("Service")]
    public class DcsPanRecordingTests
    {
        // frames of 80 x 240 pixels (0.1 mm) at 25 frames per second: 20 dark frames, then the X-ray frames
        private const int Rows = 240, FrameRate = 25, Dark = 20, Xray = 40;
        private const string Serial = "DCS-0001", VendorSerial = "AJ-0001";
        private readonly ServiceFixture _service;

        public DcsPanRecordingTests(ServiceFixture service)
        {
            _service = service;
        }

        /// <summary>
        /// The reorder step cuts the package into frames stamped at the sensor's frame rate, the track data tells dark
        /// from X-ray frames, the frame corrector takes off the dark level, and the shift-and-add of the X-ray frames
        /// comes back as the pan image of the image container.
        /// </summary>
        [Fact]
        public async Task DcsPanRecording_WithItsNvramAndFrameCalibrationUploaded_GivesThePanImageOfItsFrames()
        {
            var session = PanSession(_service);

            var nvram = $"<FFPAjatWrapperSensorParams><FrameHeight>{Rows}</FrameHeight><FrameRate>{FrameRate}</FrameRate><FrameWidth>{Width}</FrameWidth>" +
                $"<GapHeight>0</GapHeight><HybridHeight>{Rows / 2}</HybridHeight><PixelDepth>16</PixelDepth><SerialNumber>{VendorSerial}</SerialNumber></FFPAjatWrapperSensorParams>";
            await Upload(session, "nvram.bin", ProtoFileType.Calibdata, CalibrationFile(CALIB_MAIN_TYPE.CALIB_2D_FP, CALIB_SUB_TYPE.NVRAM, Encoding.UTF8.GetBytes(nvram)));
            await Upload(session, "dcs.bin", ProtoFileType.Calibdata, CalibrationFile(CALIB_MAIN_TYPE.CALIB_2D_DCS, CALIB_SUB_TYPE.DCS_BLEMISH, FrameCalibration()));

            // dark level 200 + x; in the X-ray frames an object the sensor passes one column per frame, 10 up per column
            // and 20 per row
            var frames = Frames(Xray, (f, x, y) => 1000 + 10 * (f + x) + 20 * y, Rows, Dark);
            await Record(session, Begin(), frames, package: Package(frames), track: Track(), rows: Rows);

            // rows and columns rise as in the frames; in the middle a step along the track is half a step down
            AssertPanImageFollowsTheFrames(session, 0.5);
        }

        private static RecordingBeginV2 Begin()
        {
            var begin = RecordingTests.Begin(P2K_EO_FCTID_TYPE.P2K_EO_FCTID_RECORD_KIND_PAN, P2K_EO_FCTID_TYPE.P2K_EO_FCTID_PRG_P1);
            begin.Device.SensorTypeLong = (long)P2K_SENSOR_TYPE.DCS_IMEC;
            begin.Device.SensorSerialNo = Serial;
            return begin;
        }

        /// <summary>A calibration file of the sensor, with the Ajat serial.</summary>
        private static byte[] CalibrationFile(CALIB_MAIN_TYPE mainType, CALIB_SUB_TYPE subType, byte[] data) =>
            RecordingTests.CalibrationFile(mainType, subType, data, VendorDeviceID.AJAT_XS150, Serial, VendorSerial);

        /// <summary>
        /// The on-site frame calibration: the vendor's archive, calib.xml with the sensor's serial (ending in a line
        /// break, which its reader drops) and the offset/gain blob (one exposure: a dark frame of 0, the same signal in
        /// every pixel).
        /// </summary>
        private static byte[] FrameCalibration()
        {
            var blob = new MemoryStream();
            using (var writer = new BinaryWriter(blob))
            {
                writer.Write(1); writer.Write(Width); writer.Write(Rows); writer.Write(60f); writer.Write(8f);
                for (int i = 0; i < Width * Rows; i++) writer.Write(0f);
                for (int i = 0; i < Width * Rows; i++) writer.Write(1000f);
            }
            var archive = new MemoryStream();
            using (var zip = new ZipArchive(archive, ZipArchiveMode.Create))
            {
                using (var xml = new StreamWriter(zip.CreateEntry("calib.xml").Open()))
                    xml.Write($"<Calibration><sensorInfo><serialNumber>{VendorSerial}</serialNumber></sensorInfo></Calibration>\r\n");
                using (var data = zip.CreateEntry("calibration.bin").Open())
                    data.Write(blob.ToArray());
            }
            return archive.ToArray();
        }

        /// <summary>One Ajat package (revision 2: vendor/device, header length, protocol, revision, part counters), then the frames' pixels.</summary>
        private static byte[] Package(ushort[][] frames)
        {
            var header = new byte[] { (byte)VendorDeviceID.AJAT_XS150, 2, 6, 2, 0, 1, 0, 1 };
            return header.Concat(frames.SelectMany(f => f.SelectMany(BitConverter.GetBytes))).ToArray();
        }

        // The track appender reads frame k at k / FrameRate less 1 s plus the clock offset of this sensor (0.215187 s):
        // the dark frames before the track's start, the X-ray frames 40 ms (10 track cycles) apart from 15.187 ms on.
        // The X-ray signal is on from cycle 2 to past the last X-ray frame.
        private static byte[] Track() => TrackBlob.Write(10 * Xray + 10, 0, i => i >= 2 && i < 10 * Xray + 4 ? 2f : 0f);
    }
}
