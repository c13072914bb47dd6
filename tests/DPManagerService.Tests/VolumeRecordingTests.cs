using Evvovik.Acquisition.Common.Defines;
using Evvovik.Acquisition.Common.Defines.DataProcessing;
using Evvovik.Acquisition.Common.Defines.Media;
using Evvovik.DataProcessing.Base.DataTypes;
using Evvovik.DataProcessing.DPManagerService;
using Evvovik.DataProcessing.Tools.CommonUtils;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Xunit;
using static DPManagerService.Tests.RecordingTests;

namespace DPManagerService.Tests
{
    [Collection("Service")]
    public class VolumeRecordingTests
    {
        private const int XrayFrames = 20;
        private readonly ServiceFixture _service;

        public VolumeRecordingTests(ServiceFixture service)
        {
            _service = service;
        }

        [Fact]
        public async Task ConeBeamRecording_GivesVolumeSlicesOfItsFrames()
        {
            // the flat-field calibration of the 3D sensor: its shading matrix comes back as a calibration file
            var calibration = new Session(_service.CreateClient());
            Assert.Equal(DataProcessingState.Ready, calibration.Initialize(ServiceFixture.DPConfig(new DataProcessingConfiguration())).DPState);
            await Upload(calibration, "blemish.bin", ProtoFileType.Calibdata, BlemishMapFile(CALIB_MAIN_TYPE.CALIB_3D));
            await Record(calibration, Begin(P2K_EO_FCTID_TYPE.P2K_EO_FCTID_RECORD_KIND_OP_VOLUME, P2K_EO_FCTID_TYPE.XRAY_CEPHSCAN_OFFSETCALIB_PAN),
                Frames(10, (f, x, y) => 4000), 2);
            var shading = Assert.Single(calibration.Results, r => r.Info.FileInfo.Type == ProtoFileType.Calibdata).Data;

            // the default configuration: MAR double reconstruction, 12-bit volume and DICOM
            var volume = await RecordVolume(new DataProcessingConfiguration(), shading);
            AssertBandIsDenser(Dicom(volume), VolumeSize / 2);

            // VolumeOutput set to one axial slice through the middle: the slice alone comes back (TIFF and DICOM)
            var config = new DataProcessingConfiguration();
            config.VolumeOutput.Add(new VolumeInformation
            {
                OutputFormat = VolumeFormat.Default,
                ArtefactReductionMode = new List<ArtefactReductionMode> { ArtefactReductionMode.Default },
                SliceDefinitions = new List<SliceDefinition> { new SliceDefinition { SliceNumber = 192, SliceOrientation = VolumeSliceOrientation.Axial } },
            });
            var slice = await RecordVolume(config, shading);
            AssertBandIsDenser(Dicom(slice), 0);
        }

        // the 5x5 SD volume of the lower jaw: 320 x 320 voxels of 0.16 mm, 384 slices
        private const int VolumeSize = 320, VolumeSlices = 384;

        /// <summary>The 16-bit pixels of the session's DICOM file: its pixel data element closes the file.</summary>
        private static ushort[] Dicom(Session session)
        {
            var data = Assert.Single(session.Results, r => r.Info.FileInfo.Type == ProtoFileType.Dicom).Data;
            int slices = data.Length > VolumeSize * VolumeSize * VolumeSlices * 2 ? VolumeSlices : 1;
            var pixels = new ushort[VolumeSize * VolumeSize * slices];
            Buffer.BlockCopy(data, data.Length - pixels.Length * 2, pixels, 0, pixels.Length * 2);
            return pixels;
        }

        /// <summary>
        /// The band the frames attenuate stands round the rotation axis: it comes back as a denser cylinder, 6.8 mm
        /// in radius, in the middle of the axial slice, brighter than the voxels 16 mm off the axis.
        /// </summary>
        private static void AssertBandIsDenser(ushort[] pixels, int slice)
        {
            double Mean(int cx, int cy) => Enumerable.Range(-5, 10).SelectMany(dy => Enumerable.Range(-5, 10)
                .Select(dx => (double)pixels[(slice * VolumeSize + cy + dy) * VolumeSize + cx + dx])).Average();
            int c = VolumeSize / 2;
            Assert.True(Mean(c, c) > Mean(c + 100, c));
        }

        /// <summary>
        /// A 5x5 cone-beam recording (lower jaw, low dose) with the calibration files uploaded first: in every X-ray
        /// frame a band 20 pixels wide round the detector's middle column lets through a quarter of the dose.
        /// </summary>
        private async Task<Session> RecordVolume(DataProcessingConfiguration config, byte[] shading)
        {
            var session = new Session(_service.CreateClient());
            Assert.Equal(DataProcessingState.Ready, session.Initialize(ServiceFixture.DPConfig(config)).DPState);
            await Upload(session, "blemish.bin", ProtoFileType.Calibdata, BlemishMapFile(CALIB_MAIN_TYPE.CALIB_3D));
            await Upload(session, "shading.bin", ProtoFileType.Calibdata, shading);
            await Upload(session, "geometry.bin", ProtoFileType.Calibdata, GeometryFile(XrayFrames));
            var begin = Begin(P2K_EO_FCTID_TYPE.P2K_EO_FCTID_RECORD_KIND_OP_VOLUME, P2K_EO_FCTID_TYPE.P2K_EO_FCTID_PRG_P1);
            begin.Position.VolumeAreaLong = (long)P2K_EO_FCTID_TYPE.P2K_EO_FCTID_3D_AREA_5X5;
            begin.Image.ResolutionModeLong = (long)P2K_EO_FCTID_TYPE.P2K_EO_FCTID_OP3D_RES_MODE_STD_LOW_DOSE;
            begin.Image.GeoCalibId = 11;
            begin.Position.JawRegionLong = (long)P2K_EO_FCTID_TYPE.P2K_EO_FCTID_JAW_REGION_BOTTOM;
            begin.Image.TakeDate = "2026-12-14";
            begin.Image.TakeTime = "10:00:00";
            await Record(session, begin, Frames(XrayFrames, (f, x, y) => Math.Abs(x - Width / 2) < 10 ? 1000 : 4000), 2 /* DevicePKGProtocol.IMAGE_FILE_3D_SD */);
            return session;
        }

        /// <summary>
        /// A geometry calibration file (GEOMETRY_P17, geo calibration id 11) as the calibration-file sink writes a
        /// projection matrix store: id, header, then per X-ray frame its time stamp (1e-5 units), quality and 3x4 matrix,
        /// row-wise. The source turns once round the vertical axis through the 5x5 volume's centre (0, -25, -50) mm,
        /// 300 mm from it and 500 mm from the detector of 1.2 mm pixels.
        /// </summary>
        private static byte[] GeometryFile(int xrayFrames)
        {
            const double axisX = 0, axisY = -25, axisZ = -50, sourceAxis = 300, focal = 500 / 1.2;
            var ms = new MemoryStream();
            using (var bw = new BinaryWriter(ms))
            {
                bw.Write((ushort)11);
                for (int i = 0; i < 7; i++) bw.Write(0);
                bw.Write(xrayFrames);
                for (int i = 0; i < xrayFrames; i++)
                {
                    double angle = 2 * Math.PI * i / xrayFrames, c = Math.Cos(angle), s = Math.Sin(angle);
                    double[] source = { axisX + sourceAxis * c, axisY + sourceAxis * s, axisZ };
                    double[][] rows =
                    {
                        new[] { -focal * s - (Width - 1) / 2.0 * c, focal * c - (Width - 1) / 2.0 * s, 0 },
                        new[] { -(Height - 1) / 2.0 * c, -(Height - 1) / 2.0 * s, -focal },
                        new[] { -c, -s, 0.0 },
                    };
                    bw.Write((long)(TimeStamp(DarkFrames + i) * 100000.0));
                    bw.Write(1.0);
                    bw.Write(12);
                    foreach (var row in rows)
                    {
                        foreach (var value in row) bw.Write(value);
                        bw.Write(-(row[0] * source[0] + row[1] * source[1] + row[2] * source[2]));
                    }
                }
            }
            var info = new XMLInfo(CALIB_MAIN_TYPE.CALIB_3D, CALIB_SUB_TYPE.GEOMETRY_P17, VendorDeviceID.Rvg3000, "FP-0001");
            return new DeviceCalibrationFile(info, ms.ToArray()).ConvertToByteArray();
        }
    }
}
