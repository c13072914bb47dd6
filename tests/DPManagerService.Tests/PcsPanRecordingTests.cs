using Evvovik.Acquisition.Common.Defines;
using Evvovik.Acquisition.Common.Defines.DataProcessing;
using Evvovik.DataProcessing.Base.DataTypes;
using Evvovik.DataProcessing.Base.Definitions;
using Evvovik.DataProcessing.DPManagerService;
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xunit;
using static DPManagerService.Tests.RecordingTests;

namespace DPManagerService.Tests
{
    /// <summary>
    /// A PCS_IMEC pan recording through the service, sent as the acquisition side sends it: the calibration files
    /// the chain names (CALIBDATA), then recording begin, one SPCS raw package, track data and recording end.
    /// </summary>
    [Collection("Service")]
    public class PcsPanRecordingTests
    {
        private readonly ServiceFixture _service;

        public PcsPanRecordingTests(ServiceFixture service)
        {
            _service = service;
        }

        /// <summary>
        /// The frames are dark-current, response and residual-offset corrected, the defect pixel of the sensor-data
        /// map is corrected, and the shift-and-add of the frames comes back as the pan image of the image container.
        /// </summary>
        [Fact]
        public async Task PcsPanRecording_WithTheCalibrationFilesItsChainNames_GivesThePanImageOfItsCorrectedFrames()
        {
            var session = PanSession(_service);

            // the defect pixel the sensor-data map names is hot in the X-ray frames; no tile seams, gain 1 and offset 0
            // per pixel, no residual offset from the frame before
            const int defect = 60 * Width + 40, area = Width * Height;
            await Upload(session, "sensor.bin", ProtoFileType.Calibdata, CalibrationFile(CALIB_MAIN_TYPE.GEOMETRY_PRIMARY, CALIB_SUB_TYPE.SENSOR_DATA, new BlemishMap(Width, Height, 0, 0, new[] { defect }).WriteBlemishMap()));
            await Upload(session, "tiles.bin", ProtoFileType.Calibdata, CalibrationFile(CALIB_MAIN_TYPE.CM_GEN, CALIB_SUB_TYPE.CS_TILE_MAP, new BlemishMap(Width, Height, 0, 0, new int[0]).WriteBlemishMap()));
            await Upload(session, "response.bin", ProtoFileType.Calibdata, CalibrationFile(CALIB_MAIN_TYPE.CM_GEN, CALIB_SUB_TYPE.LSQG_CALIB_FILES, Floats(Enumerable.Range(0, 2 * area).Select(i => i < area ? 1f : 0f))));
            await Upload(session, "lag.bin", ProtoFileType.Calibdata, CalibrationFile(CALIB_MAIN_TYPE.DEV_INFO_CALIB, CALIB_SUB_TYPE.SENSOR_CHARACTERISTIC_DATA, Floats(new[] { 0f })));
            var frames = PanFramesWithHotPixel(defect);
            var begin = Begin(P2K_EO_FCTID_TYPE.P2K_EO_FCTID_RECORD_KIND_PAN, P2K_EO_FCTID_TYPE.P2K_EO_FCTID_PRG_P1);
            begin.Device.SensorTypeLong = (long)P2K_SENSOR_TYPE.PCS_IMEC;
            begin.Device.SensorSerialNo = "PCS-0001";
            begin.Image.TechnologyLong = (long)DEVICE_TECHNOLOGY_DESCRIPTION.P2K_PAN_TECHNOLOGY_SPCS_TYPE1;
            await Record(session, begin, frames, package: SpcsPackage(frames));

            // rows and columns rise as the frames do, also where the defect pixel's trace lies (its row, the middle);
            // a step along the track is ten steps down, as in the frames
            AssertPanImageFollowsTheFrames(session, 10);
        }

        private static byte[] CalibrationFile(CALIB_MAIN_TYPE mainType, CALIB_SUB_TYPE subType, byte[] data) =>
            RecordingTests.CalibrationFile(mainType, subType, data, VendorDeviceID.OC_CONUS_TWIN, "PCS-0001");

        private static byte[] Floats(IEnumerable<float> values) => values.SelectMany(BitConverter.GetBytes).ToArray();

        /// <summary>
        /// One raw package of the SPCS sensor (revision 3): vendor, header length, protocol, revision, part exposure
        /// and part image counters, the big-endian extended header (file size, frame size, width, height, binning,
        /// offsets, frame count, tick frequency, pixel format, effective bits, pixel width in nm), then per frame its
        /// header (magic tag, time stamp, block id) and the 16-bit pixels.
        /// </summary>
        private static byte[] SpcsPackage(IReadOnlyList<ushort[]> frames)
        {
            const int headerBytes = 60, frameHeaderBytes = 20;
            int frameSize = frameHeaderBytes + Width * Height * 2;
            var data = new byte[headerBytes + frames.Count * frameSize];
            data[0] = (byte)VendorDeviceID.OC_CONUS_TWIN;
            data[1] = headerBytes / 4;
            data[2] = (byte)DevicePKGProtocol.SPCS;
            data[3] = 3;
            data[5] = data[7] = 1;
            var extended = new[] { data.Length, frameSize, Width, Height, 0x11, 0, 0, frames.Count };
            for (int i = 0; i < extended.Length; i++)
                BinaryPrimitives.WriteInt32BigEndian(data.AsSpan(8 + 4 * i), extended[i]);
            BinaryPrimitives.WriteUInt64BigEndian(data.AsSpan(40), 1000000);
            BinaryPrimitives.WriteInt32BigEndian(data.AsSpan(48), (int)GigEVPixelFormat.MONO16);
            BinaryPrimitives.WriteInt32BigEndian(data.AsSpan(52), 16);
            BinaryPrimitives.WriteInt32BigEndian(data.AsSpan(56), 120000);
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
    }
}
