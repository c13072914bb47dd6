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
            AssertCylinderAtItsPlace(Dicom(volume), VolumeSize / 2);

            // VolumeOutput set to one axial slice through the middle: the slice alone comes back (TIFF and DICOM)
            var config = new DataProcessingConfiguration();
            config.VolumeOutput.Add(new VolumeInformation
            {
                OutputFormat = VolumeFormat.Default,
                ArtefactReductionMode = new List<ArtefactReductionMode> { ArtefactReductionMode.Default },
                SliceDefinitions = new List<SliceDefinition> { new SliceDefinition { SliceNumber = 192, SliceOrientation = VolumeSliceOrientation.Axial } },
            });
            var slice = await RecordVolume(config, shading);
            AssertCylinderAtItsPlace(Dicom(slice), 0);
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
        /// The cylinder comes back at its place in the axial slice: the dense voxels (above half way between the
        /// slice's median and its densest voxel) centre within a voxel of it, and the rotation axis is not dense. The
        /// volume is centred on the rotation axis: voxel (x, y) stands at the axis plus ((x, y) + 0.5 - VolumeSize / 2) * 0.16 mm.
        /// </summary>
        private static void AssertCylinderAtItsPlace(ushort[] pixels, int slice)
        {
            var axial = pixels.Skip(slice * VolumeSize * VolumeSize).Take(VolumeSize * VolumeSize).ToArray();
            var sorted = axial.OrderBy(p => p).ToArray();
            double threshold = (sorted[sorted.Length / 2] + sorted[^1]) / 2.0;
            var dense = Enumerable.Range(0, axial.Length).Where(i => axial[i] > threshold).ToArray();
            double Voxel(double mm) => mm / 0.16 + VolumeSize / 2 - 0.5;
            Assert.InRange(dense.Average(i => i % VolumeSize), Voxel(CylinderX - AxisX) - 1, Voxel(CylinderX - AxisX) + 1);
            Assert.InRange(dense.Average(i => i / VolumeSize), Voxel(CylinderY - AxisY) - 1, Voxel(CylinderY - AxisY) + 1);
            Assert.True(axial[(VolumeSize / 2) * VolumeSize + VolumeSize / 2] < threshold);
        }

        /// <summary>
        /// A 5x5 cone-beam recording (lower jaw, low dose) with the calibration files uploaded first: every X-ray frame
        /// shows the cylinder through its own projection matrix, the dose falling with the path length through it.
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
            var projections = Enumerable.Range(0, XrayFrames).Select(Projection).ToArray();
            await Record(session, begin, Frames(XrayFrames, (f, x, y) => (int)(4000 * Math.Exp(-0.05 * PathInCylinder(projections[f], x, y)))),
                2 /* DevicePKGProtocol.IMAGE_FILE_3D_SD */);
            return session;
        }

        // The source turns once round the vertical axis through the 5x5 volume's centre (0, -25, -50) mm, 300 mm from it
        // and 500 mm from the detector of 1.2 mm pixels; the cylinder, 4 mm in radius, stands upright 12 mm off that axis.
        private const double AxisX = 0, AxisY = -25, AxisZ = -50, CylinderX = 9, CylinderY = -17, CylinderRadius = 4;

        /// <summary>X-ray frame i's source and projection matrix (rows of 4): pixel (u, v) = (row 0, row 1) / row 2.</summary>
        private static (double[] Source, double[][] Rows) Projection(int i)
        {
            const double sourceAxis = 300, focal = 500 / 1.2;
            double angle = 2 * Math.PI * i / XrayFrames, c = Math.Cos(angle), s = Math.Sin(angle);
            double[] source = { AxisX + sourceAxis * c, AxisY + sourceAxis * s, AxisZ };
            double[][] rows =
            {
                new[] { -focal * s - (Width - 1) / 2.0 * c, focal * c - (Width - 1) / 2.0 * s, 0 },
                new[] { -(Height - 1) / 2.0 * c, -(Height - 1) / 2.0 * s, -focal },
                new[] { -c, -s, 0.0 },
            };
            return (source, rows.Select(r => new[] { r[0], r[1], r[2], -(r[0] * source[0] + r[1] * source[1] + r[2] * source[2]) }).ToArray());
        }

        /// <summary>
        /// The path length (mm) through the cylinder of the ray from a frame's source to pixel (x, y): the ray's
        /// direction d lies in the planes (row 0 - x row 2) and (row 1 - y row 2), so it is their cross product.
        /// </summary>
        private static double PathInCylinder((double[] Source, double[][] Rows) projection, int x, int y)
        {
            var (source, m) = projection;
            double[] a = Enumerable.Range(0, 3).Select(k => m[0][k] - x * m[2][k]).ToArray();
            double[] b = Enumerable.Range(0, 3).Select(k => m[1][k] - y * m[2][k]).ToArray();
            double[] d = { a[1] * b[2] - a[2] * b[1], a[2] * b[0] - a[0] * b[2], a[0] * b[1] - a[1] * b[0] };
            double flat = Math.Sqrt(d[0] * d[0] + d[1] * d[1]);
            double off = ((CylinderX - source[0]) * d[1] - (CylinderY - source[1]) * d[0]) / flat;
            return off * off < CylinderRadius * CylinderRadius
                ? 2 * Math.Sqrt(CylinderRadius * CylinderRadius - off * off) * Math.Sqrt(flat * flat + d[2] * d[2]) / flat : 0;
        }

        /// <summary>
        /// A geometry calibration file (GEOMETRY_P17, geo calibration id 11) as the calibration-file sink writes the
        /// geometry calibrator's projection matrix store: id, header, then per X-ray frame the frame's time stamp (its
        /// ticks in seconds, as the track appender reads them, in 1e-5 s units), quality and 3x4 matrix, row-wise.
        /// </summary>
        private static byte[] GeometryFile(int xrayFrames)
        {
            var ms = new MemoryStream();
            using (var bw = new BinaryWriter(ms))
            {
                bw.Write((ushort)11);
                for (int i = 0; i < 7; i++) bw.Write(0);
                bw.Write(xrayFrames);
                for (int i = 0; i < xrayFrames; i++)
                {
                    bw.Write((long)(TimeStamp(DarkFrames + i) * 0.000001 * 100000));
                    bw.Write(1.0);
                    bw.Write(12);
                    foreach (var value in Projection(i).Rows.SelectMany(r => r)) bw.Write(value);
                }
            }
            return CalibrationFile(CALIB_MAIN_TYPE.CALIB_3D, CALIB_SUB_TYPE.GEOMETRY_P17, ms.ToArray());
        }
    }
}
