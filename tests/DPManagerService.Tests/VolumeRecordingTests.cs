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
            var shading = await Shading();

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

        /// <summary>
        /// A dense cylinder (0.6 /mm, dense enough for the MAR detection's MetalThreshold, 0.13) from z -52 to -46 mm,
        /// seen by a detector of 0.2 mm rows, so that a voxel of the MAR pass (0.32 mm) spans about three rows. With the
        /// default configuration (MAR double reconstruction) the cylinder comes back at its place, with no more saturated
        /// voxels away from it than with ArtefactReductionMode Off, and its streaks (the deviation in a ring 2 to 6 mm
        /// round it, in the slice through its middle) are below a quarter of those with Off.
        /// </summary>
        [Fact]
        public async Task DenseObject_WithTheDefaultMar_ComesBackAtItsPlace_WithoutMetalAwayFromIt_AndFewerStreaksThanWithOff()
        {
            var shading = await Shading();
            const double bottom = -52, top = -46, attenuation = 0.6, rowPitch = 0.2;
            var mar = Dicom(await RecordVolume(new DataProcessingConfiguration(), shading, attenuation, bottom, top, rowPitch));
            var off = Dicom(await RecordVolume(Volume(ArtefactReductionMode.Off), shading, attenuation, bottom, top, rowPitch));

            Assert.InRange(SaturatedAway(mar, bottom, top), 0, SaturatedAway(off, bottom, top));
            int middle = (int)(((bottom + top) / 2 - VolumeBottom) / 0.16);
            AssertCylinderAtItsPlace(mar, middle);
            Assert.InRange(Streaks(mar, middle), 0, Streaks(off, middle) / 4);
        }

        /// <summary>
        /// With the service's shipped setting GPUReconEnabled false, a recording with ArtefactReductionMode CBAR (whose
        /// forward projector then runs on the CPU) reaches DataComplete and gives the cylinder at its place.
        /// </summary>
        [Fact]
        public async Task CbarRecording_WithTheGpuDisabled_ReachesDataComplete_AndGivesTheCylinderAtItsPlace()
        {
            var volume = await RecordVolume(Volume(ArtefactReductionMode.CBAR), await Shading());
            AssertCylinderAtItsPlace(Dicom(volume), VolumeSize / 2);
        }

        /// <summary>The flat-field calibration of the 3D sensor: its shading matrix comes back as a calibration file.</summary>
        private async Task<byte[]> Shading()
        {
            var calibration = new Session(_service.CreateClient());
            Assert.Equal(DataProcessingState.Ready, calibration.Initialize(ServiceFixture.DPConfig(new DataProcessingConfiguration())).DPState);
            await Upload(calibration, "blemish.bin", ProtoFileType.Calibdata, BlemishMapFile(CALIB_MAIN_TYPE.CALIB_3D));
            await Record(calibration, Begin(P2K_EO_FCTID_TYPE.P2K_EO_FCTID_RECORD_KIND_OP_VOLUME, P2K_EO_FCTID_TYPE.XRAY_CEPHSCAN_OFFSETCALIB_PAN),
                Frames(10, (f, x, y) => 4000), 2);
            return Assert.Single(calibration.Results, r => r.Info.FileInfo.Type == ProtoFileType.Calibdata).Data;
        }

        /// <summary>A configuration of one whole volume with the artefact reduction <paramref name="mode"/>.</summary>
        private static DataProcessingConfiguration Volume(ArtefactReductionMode mode)
        {
            var config = new DataProcessingConfiguration();
            config.VolumeOutput.Add(new VolumeInformation
            {
                OutputFormat = VolumeFormat.Default,
                ArtefactReductionMode = new List<ArtefactReductionMode> { mode },
                SliceDefinitions = new List<SliceDefinition>(),
            });
            return config;
        }

        // the 5x5 SD volume of the lower jaw: 320 x 320 voxels of 0.16 mm, 384 slices; the reconstruction sets its lowest
        // slice's bottom 4.356 mm below the source (from the detector's bottom row)
        private const int VolumeSize = 320, VolumeSlices = 384;
        private const double VolumeBottom = AxisZ - 4.356;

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

        /// <summary>The distance (mm) of voxel i of an axial slice from the cylinder's axis.</summary>
        private static double FromCylinder(int i) =>
            Math.Sqrt(Math.Pow(AxisX + (i % VolumeSize + 0.5 - VolumeSize / 2) * 0.16 - CylinderX, 2)
                + Math.Pow(AxisY + (i / VolumeSize + 0.5 - VolumeSize / 2) * 0.16 - CylinderY, 2));

        /// <summary>The saturated voxels (4095, the top of the 12-bit volume) more than 1 mm outside the cylinder.</summary>
        private static int SaturatedAway(ushort[] pixels, double bottom, double top) =>
            Enumerable.Range(0, pixels.Length).Count(i => pixels[i] == 4095
                && (FromCylinder(i % (VolumeSize * VolumeSize)) > CylinderRadius + 1
                    || VolumeBottom + (i / (VolumeSize * VolumeSize) + 0.5) * 0.16 is var z && (z < bottom - 1 || z > top + 1)));

        /// <summary>The streaks round the cylinder: the standard deviation of an axial slice's voxels 2 to 6 mm outside it.</summary>
        private static double Streaks(ushort[] pixels, int slice)
        {
            var ring = Enumerable.Range(0, VolumeSize * VolumeSize).Where(i => FromCylinder(i) is var r && r >= CylinderRadius + 2 && r <= CylinderRadius + 6)
                .Select(i => (double)pixels[slice * VolumeSize * VolumeSize + i]).ToArray();
            double mean = ring.Average();
            return Math.Sqrt(ring.Average(p => (p - mean) * (p - mean)));
        }

        /// <summary>
        /// A 5x5 cone-beam recording (lower jaw, low dose) with the calibration files uploaded first: every X-ray frame
        /// shows the cylinder (between heights bottom and top, in mm) through its own projection matrix (the detector's
        /// rows rowPitch mm apart), the dose falling with the path length through it times attenuation (/mm).
        /// </summary>
        private async Task<Session> RecordVolume(DataProcessingConfiguration config, byte[] shading, double attenuation = 0.05,
            double bottom = double.NegativeInfinity, double top = double.PositiveInfinity, double rowPitch = 1.2)
        {
            var session = new Session(_service.CreateClient());
            Assert.Equal(DataProcessingState.Ready, session.Initialize(ServiceFixture.DPConfig(config)).DPState);
            await Upload(session, "blemish.bin", ProtoFileType.Calibdata, BlemishMapFile(CALIB_MAIN_TYPE.CALIB_3D));
            await Upload(session, "shading.bin", ProtoFileType.Calibdata, shading);
            await Upload(session, "geometry.bin", ProtoFileType.Calibdata, GeometryFile(XrayFrames, rowPitch));
            var begin = Begin(P2K_EO_FCTID_TYPE.P2K_EO_FCTID_RECORD_KIND_OP_VOLUME, P2K_EO_FCTID_TYPE.P2K_EO_FCTID_PRG_P1);
            begin.Position.VolumeAreaLong = (long)P2K_EO_FCTID_TYPE.P2K_EO_FCTID_3D_AREA_5X5;
            begin.Image.ResolutionModeLong = (long)P2K_EO_FCTID_TYPE.P2K_EO_FCTID_OP3D_RES_MODE_STD_LOW_DOSE;
            begin.Image.GeoCalibId = 11;
            begin.Position.JawRegionLong = (long)P2K_EO_FCTID_TYPE.P2K_EO_FCTID_JAW_REGION_BOTTOM;
            begin.Image.TakeDate = "2026-12-14";
            begin.Image.TakeTime = "10:00:00";
            var projections = Enumerable.Range(0, XrayFrames).Select(i => Projection(i, rowPitch)).ToArray();
            await Record(session, begin, Frames(XrayFrames, (f, x, y) => (int)(4000 * Math.Exp(-attenuation * PathInCylinder(projections[f], x, y, bottom, top)))),
                2 /* DevicePKGProtocol.IMAGE_FILE_3D_SD */);
            return session;
        }

        // The source turns once round the vertical axis through the 5x5 volume's centre (0, -25, -50) mm, 300 mm from it
        // and 500 mm from the detector of 1.2 mm columns (and rows, unless finer); the cylinder, 4 mm in radius, stands
        // upright 12 mm off that axis.
        private const double AxisX = 0, AxisY = -25, AxisZ = -50, CylinderX = 9, CylinderY = -17, CylinderRadius = 4;

        /// <summary>
        /// X-ray frame i's source and projection matrix (rows of 4), the detector's rows rowPitch mm apart: pixel (u, v) =
        /// (row 0, row 1) / row 2.
        /// </summary>
        private static (double[] Source, double[][] Rows) Projection(int i, double rowPitch)
        {
            const double sourceAxis = 300, focal = 500 / 1.2;
            double angle = 2 * Math.PI * i / XrayFrames, c = Math.Cos(angle), s = Math.Sin(angle);
            double[] source = { AxisX + sourceAxis * c, AxisY + sourceAxis * s, AxisZ };
            double[][] rows =
            {
                new[] { -focal * s - (Width - 1) / 2.0 * c, focal * c - (Width - 1) / 2.0 * s, 0 },
                new[] { -(Height - 1) / 2.0 * c, -(Height - 1) / 2.0 * s, -500 / rowPitch },
                new[] { -c, -s, 0.0 },
            };
            return (source, rows.Select(r => new[] { r[0], r[1], r[2], -(r[0] * source[0] + r[1] * source[1] + r[2] * source[2]) }).ToArray());
        }

        /// <summary>
        /// The path length (mm) through the cylinder, between heights bottom and top (mm), of the ray from a frame's
        /// source to pixel (x, y): the ray's direction d lies in the planes (row 0 - x row 2) and (row 1 - y row 2), so
        /// it is their cross product; the ray is source + t d, and the path is the stretch of t inside both.
        /// </summary>
        private static double PathInCylinder((double[] Source, double[][] Rows) projection, int x, int y, double bottom, double top)
        {
            var (source, m) = projection;
            double[] a = Enumerable.Range(0, 3).Select(k => m[0][k] - x * m[2][k]).ToArray();
            double[] b = Enumerable.Range(0, 3).Select(k => m[1][k] - y * m[2][k]).ToArray();
            double[] d = { a[1] * b[2] - a[2] * b[1], a[2] * b[0] - a[0] * b[2], a[0] * b[1] - a[1] * b[0] };
            double flat = Math.Sqrt(d[0] * d[0] + d[1] * d[1]);
            double off = ((CylinderX - source[0]) * d[1] - (CylinderY - source[1]) * d[0]) / flat;
            if (off * off >= CylinderRadius * CylinderRadius)
                return 0;
            double along = ((CylinderX - source[0]) * d[0] + (CylinderY - source[1]) * d[1]) / (flat * flat);
            double half = Math.Sqrt(CylinderRadius * CylinderRadius - off * off) / flat;
            double low = (bottom - source[2]) / d[2], high = (top - source[2]) / d[2];
            double inside = Math.Min(along + half, Math.Max(low, high)) - Math.Max(along - half, Math.Min(low, high));
            return Math.Max(inside, 0) * Math.Sqrt(flat * flat + d[2] * d[2]);
        }

        /// <summary>
        /// A geometry calibration file (GEOMETRY_P17, geo calibration id 11) as the calibration-file sink writes the
        /// geometry calibrator's projection matrix store: id, header, then per X-ray frame the frame's time stamp (its
        /// ticks in seconds, as the track appender reads them, in 1e-5 s units), quality and 3x4 matrix, row-wise.
        /// </summary>
        private static byte[] GeometryFile(int xrayFrames, double rowPitch)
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
                    foreach (var value in Projection(i, rowPitch).Rows.SelectMany(r => r)) bw.Write(value);
                }
            }
            return CalibrationFile(CALIB_MAIN_TYPE.CALIB_3D, CALIB_SUB_TYPE.GEOMETRY_P17, ms.ToArray());
        }
    }
}
