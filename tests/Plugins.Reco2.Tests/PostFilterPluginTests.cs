using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Evvovik.DataProcessing.Base.DataTypes;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DataProcessing.Tools.ProjectionMatrixStorage;
using Evvovik.DataProcessing.Tools.SIMHandler;
using Evvovik.Tests.Shared;
using NLog.Targets;
using Xunit;

namespace Plugins.Reco2.Tests
{
    public class PostFilterPluginTests
    {
        private const string Sink = "EchoDataSink";
        private const string Ns = "Evvovik.DataProcessing.Plugins.";
        private const string Crop = Ns + "VolumeCropPostFilter.VolumeCropPostFilter";

        /// <summary>
        /// Cubic voxels of size voxel, every voxel set to fill, origin (originXY, originXY,
        /// originZ).
        /// </summary>
        private static Volume<float> Volume(int size, int slices, float fill, float voxel = 1, double originXY = 0, double originZ = 0)
        {
            var volume = new Volume<float>(size, size, slices) { VoxelSizeX = voxel, VoxelSizeY = voxel, VoxelSizeZ = voxel };
            volume.Origin = new[] { originXY, originXY, originZ, 1.0 };
            for (int z = 0; z < slices; z++)
                for (int y = 0; y < size; y++)
                    for (int x = 0; x < size; x++)
                        volume.Set(x, y, z, fill);
            return volume;
        }

        private static object[] Outputs(PluginChain chain, params object[] inputs) => chain.Run(inputs).Select(r => r.DataObject).ToArray();

        /// <summary>
        /// Circular cone-beam scan about the z axis: source at distance sod, detector at sdd, centred principal point.
        /// </summary>
        private static ProjectionMatrixStorage Circle(double sod, double sdd, int width, int height, int count = 36)
        {
            var matrices = new List<ProjectionMatrix>();
            for (int i = 0; i < count; i++)
            {
                double a = 2 * Math.PI * i / count, c = Math.Cos(a), s = Math.Sin(a);
                double[] ru = { -s, c, 0 }, rv = { 0, 0, -1 }, rd = { -c, -s, 0 };
                double u0 = width / 2.0, v0 = height / 2.0;
                var p = new double[12];
                for (int k = 0; k < 3; k++)
                {
                    p[k] = sdd * ru[k] + u0 * rd[k];
                    p[4 + k] = sdd * rv[k] + v0 * rd[k];
                    p[8 + k] = rd[k];
                }
                p[3] = u0 * sod;
                p[7] = v0 * sod;
                p[11] = sod;
                matrices.Add(new ProjectionMatrix(p));
            }
            return new ProjectionMatrixStorage(matrices);
        }

        /// <summary>
        /// Detector 100 x 40 at source distance 100 and detector distance 200. The ROI covers the
        /// whole detector.
        /// </summary>
        private static Dictionary<string, object> CropMetaData(bool withRoi = true)
        {
            var meta = new Dictionary<string, object> { { "ProjectionMatrixStore", Circle(100, 200, 100, 40) } };
            if (withRoi)
                meta.Add("FirstImageROI", new BasicRoi(0, 0, 100, 40));
            return meta;
        }

        [Fact]
        public void VolumeCropCylinderScalesVoxelsOutsideTheFieldOfView()
        {
            // FoV radius: 100 * sin(atan(50 / 200)) = 24.25 mm about the z axis; voxel centres are origin + (i + 0.5) mm
            var volume = Volume(64, 2, 2f, 1, -32, -1);
            using var chain = new PluginChain(CropMetaData(),
                ("crop", Crop, XElement.Parse("<Params><CropMode>CROP_CYL</CropMode><CropFactor>0.25</CropFactor></Params>")), ("sink", Sink, null));

            var result = Assert.IsAssignableFrom<IVolume<float>>(Outputs(chain, volume).Single());

            Assert.Equal((64, 64, 2), (result.VolSizeX, result.VolSizeY, result.VolSizeZ));
            Assert.Equal(2f, result.At(32, 32, 0));
            // Worked: the centre of voxel 55 is -32 + 55.5 = 23.5, inside 24.25. Voxel 56 is at
            // 24.5, outside, so 2 * 0.25 = 0.5.
            Assert.Equal(2f, result.At(55, 32, 1));   // r = 23.5
            Assert.Equal(0.5f, result.At(56, 32, 1)); // r = 24.5
            // The corner centre (-31.5, -31.5) lies about 44.5 mm out, so it is scaled as well.
            Assert.Equal(0.5f, result.At(0, 0, 0));
            // y index 8 gives -32 + 8.5 = -23.5, still inside.
            Assert.Equal(2f, result.At(32, 8, 0));    // r = 23.5 along y
            Assert.Empty(chain.Errors);
        }

        [Fact]
        public void VolumeCropMaskMultipliesByTheNearestMaskVoxel()
        {
            // 2x2 mask of 16 mm voxels over [-16, 16]; the data voxels are 8 mm, so each mask voxel covers 2x2 of them
            var mask = new Volume<ushort>(new Evvovik.Acquisition.Common.Defines.Media.VolumeParameter
            {
                VolSizeX = 2, VolSizeY = 2, VolSizeZ = 1, VoxelSizeX = 16, VoxelSizeY = 16, VoxelSizeZ = 16, Origin = new[] { -16.0, -16.0, -10.0, 1.0 }
            });
            // Unset mask voxels are not assigned, so data under them is multiplied to 0 in the
            // checks below.
            mask.Set(0, 0, 0, 1);
            mask.Set(1, 1, 0, 3);
            // Package counter that the writer advances. One package is expected for a volume this
            // small.
            int package = 0;
            var dir = Directory.CreateTempSubdirectory();
            try
            {
                var maskFile = Path.Combine(dir.FullName, "mask.sim");
                File.WriteAllBytes(maskFile, new SIMWriterHelper().StoreVolumeToByteArray(mask, new SIMWriterHelper.SIMWriterParameter(), ref package,
                    null, null, null, (IEnumerable<KeyValuePair<string, object>>)null, null).Single());
                var volume = Volume(4, 2, 2f, 8, -16, -8);
                var parameters = new XElement("Params", new XElement("CropMode", "CROP_MASK"), new XElement("MaskFileName", maskFile));
                using var chain = new PluginChain(CropMetaData(), ("crop", Crop, parameters), ("sink", Sink, null));

                var result = Assert.IsAssignableFrom<IVolume<float>>(Outputs(chain, volume).Single());

                for (int z = 0; z < 2; z++)   // the second slice lies beyond the one mask slice and is clamped onto it
                {
                    // Worked: the data centres at x = -12 and -4 fall in mask column 0. At y row 0
                    // that gives 2 * 1 = 2, and at x = 4 and 12 it gives 2 * 0 = 0.
                    Assert.Equal(new[] { 2f, 2f, 0f, 0f }, Enumerable.Range(0, 4).Select(x => result.At(x, 0, z)));
                    // Row 3 (y = 12) with x = 4 and 12 falls on mask voxel (1, 1): 2 * 3 = 6.
                    Assert.Equal(new[] { 0f, 0f, 6f, 6f }, Enumerable.Range(0, 4).Select(x => result.At(x, 3, z)));
                }
            }
            finally
            {
                // Runs in finally, so the mask file is removed even when an assertion fails.
                dir.Delete(true);
            }
        }

        [Fact]
        public void VolumeCropErrorPaths()
        {
            // no FirstImageROI: every volume goes on uncropped
            using (var chain = new PluginChain(CropMetaData(withRoi: false), ("crop", Crop, XElement.Parse("<Params><CropMode>CROP_CYL</CropMode></Params>")), ("sink", Sink, null)))
            {
                var result = Assert.IsAssignableFrom<IVolume<float>>(Outputs(chain, Volume(64, 1, 2f, 1, -32)).Single());
                Assert.Equal(2f, result.At(0, 0, 0));
            }

            // unreadable mask file: the volume goes on unmodified
            var missing = new XElement("Params", new XElement("CropMode", "CROP_MASK"), new XElement("MaskFileName", Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".sim")));
            using (var chain = new PluginChain(CropMetaData(), ("crop", Crop, missing), ("sink", Sink, null)))
            {
                var result = Assert.IsAssignableFrom<IVolume<float>>(Outputs(chain, Volume(4, 1, 2f)).Single());
                Assert.Equal(2f, result.At(1, 1, 0));
                // A mask that cannot be read is not reported as an error.
                Assert.Empty(chain.Errors);
            }

            // crop share outside 0..1 is refused when the parameters are read
            var refused = Assert.ThrowsAny<Exception>(() => new PluginChain(("crop", Crop, XElement.Parse("<Params><CropPercentage>1.5</CropPercentage></Params>")), ("sink", Sink, null)));
            Assert.Contains("Value must be >= 0 and <= 1", refused.ToString());
        }

        private const string Blender = Ns + "VolumeBlender.VolumeBlender";

        [Fact]
        public void VolumeBlenderRampsFromInnerToOuterVolume()
        {
            // centre 2 mm, width 2 mm: weight 1 of the inner volume below r = 1, (3 - r) / 2 up to r = 3, 0 beyond
            var outer = Volume(5, 2, 2f);
            var inner = Volume(5, 2, 10f);
            using var chain = new PluginChain(("blend", Blender, XElement.Parse("<Params><Width>2</Width><Center>2</Center><OperationMode>RadialBlending</OperationMode></Params>")), ("sink", Sink, null));

            // the first volume carries no InnerVolume flag, so the second is taken as the inner one
            var result = Assert.IsAssignableFrom<IVolume<float>>(Outputs(chain, outer, inner).Single());

            Assert.Equal((5, 5, 2), (result.VolSizeX, result.VolSizeY, result.VolSizeZ));
            for (int z = 0; z < 2; z++)
            {
                Assert.Equal(10f, result.At(2, 2, z), 4);
                // Worked: voxel (0, 2) is 2 mm from the centre, so the weight is (3 - 2) / 2 =
                // 0.5, giving 0.5 * 10 + 0.5 * 2 = 6.
                Assert.Equal(6f, result.At(0, 2, z), 4);
                // Worked: r = √8 ≈ 2.83, so the weight is ≈ 0.086 and the result is ≈ 2.69.
                Assert.Equal(2 + 8 * (3 - Math.Sqrt(8)) / 2, result.At(0, 0, z), 4);
                // r = 1 is still inside the full-weight zone.
                Assert.Equal(10f, result.At(2, 3, z), 4);
            }
            Assert.Empty(chain.Errors);
        }

        [Fact]
        public void VolumeBlenderAddsPairsAndHoldsMismatchedSizes()
        {
            using (var chain = new PluginChain(("blend", Blender, new XElement("Params")), ("sink", Sink, null)))
            {
                var sum = Assert.IsAssignableFrom<IVolume<float>>(Outputs(chain, Volume(3, 2, 1.5f), Volume(3, 2, 2f)).Single());
                // Worked: 1.5 + 2 = 3.5 in each of the 3 * 3 * 2 voxels. i is split into x, y and
                // z.
                Assert.All(Enumerable.Range(0, 9 * 2), i => Assert.Equal(3.5f, sum.At(i % 3, i / 3 % 3, i / 9)));
            }

            using (var chain = new PluginChain(("blend", Blender, new XElement("Params")), ("sink", Sink, null)))
            {
                // Sizes 3 and 4 differ, so no blended volume comes out, and the 2D image is not a
                // volume either.
                Assert.DoesNotContain(chain.Run(Volume(3, 2, 1f), Volume(4, 2, 1f), new OPGImage<float>(2, 2)), r => r.DataObject is IVolume<float>);
            }
        }

        private const string Segmentation = Ns + "Segmentation.Segmentation";

        /// <summary>
        /// Replaces the global NLog configuration. The logger named "Segmentation" logs from Info
        /// up into memory.
        /// </summary>
        private static MemoryTarget SegmentationLog()
        {
            var target = new MemoryTarget { Layout = "${message}" };
            var config = new NLog.Config.LoggingConfiguration();
            config.AddRule(NLog.LogLevel.Info, NLog.LogLevel.Fatal, target, "Segmentation");
            NLog.LogManager.Configuration = config;
            return target;
        }

        /// <summary>
        /// Row 0 is 0 (4 voxels), row 1 is 100 (4 voxels), and rows 2..3 are 256 (8 voxels).
        /// </summary>
        private static Volume<float> ThreeLevels()
        {
            var volume = Volume(4, 1, 0f);
            for (int i = 4; i < 8; i++)
                volume.Set(i % 4, i / 4, 0, 100f);
            for (int i = 8; i < 16; i++)
                volume.Set(i % 4, i / 4, 0, 256f);
            return volume;
        }

        [Fact]
        public void SegmentationLogsOtsuThresholdsAndForwardsTheData()
        {
            // values 0, 100 and 256 over a 256-bin histogram of width 1: the upper classes start at bins 1 and 101
            var volume = ThreeLevels();
            var log = SegmentationLog();
            using var chain = new PluginChain(("seg", Segmentation, XElement.Parse("<Params><ApplyGauss>false</ApplyGauss><Cluster>3</Cluster></Params>")), ("sink", Sink, null));

            var outputs = Outputs(chain, volume);

            Assert.Same(volume, Assert.Single(outputs));
            // The input keeps its values. Segmentation only logs.
            Assert.Equal(100f, volume.At(0, 1, 0));
            // The text must match the plugin's log message character for character.
            Assert.Contains(string.Format("Seperated data with thresholds:{0}:{1}", 1f, 101f), log.Logs);
            Assert.Empty(chain.Errors);
        }

        [Fact]
        public void SegmentationErrorPaths()
        {
            var image = new OPGImage<ushort>(2, 2);
            image.Set(1, 1, 50);

            // a single cluster cannot be split: reported, the data still goes on
            using (var chain = new PluginChain(("seg", Segmentation, XElement.Parse("<Params><Cluster>1</Cluster></Params>")), ("sink", Sink, null)))
            {
                Assert.Same(image, Assert.Single(Outputs(chain, image)));
                Assert.Contains(chain.Errors, e => e.Contains("Segmentation failed"));
            }

            // unreadable parameters fall back to the defaults (three clusters: two thresholds); other data types pass by
            var log = SegmentationLog();
            // A byte array stands for a type the plugin does not handle.
            var bytes = new byte[] { 1 };
            using (var chain = new PluginChain(("seg", Segmentation, XElement.Parse("<Params><Cluster>three</Cluster></Params>")), ("sink", Sink, null)))
            {
                var outputs = Outputs(chain, ThreeLevels(), bytes);
                Assert.Contains(bytes, outputs);
                Assert.Contains(log.Logs, l => System.Text.RegularExpressions.Regex.IsMatch(l, "^Seperated data with thresholds:[^:]+:[^:]+$"));
                Assert.Empty(chain.Errors);
            }
        }

        private const string Surface = Ns + "SurfaceExtraction.SurfaceExtraction";

        [Fact]
        public void SurfaceExtractionForwardsSurfaceThenRescaledVolume()
        {
            // mu -0.015..0.120 is mapped onto 0..4096, clipped to 0 below and 4095 above
            var volume = Volume(4, 2, 0f, 1, -2, -1);
            volume.Set(1, 1, 0, 0.2f);
            volume.Set(2, 1, 0, -0.05f);
            volume.Set(3, 1, 0, 0.06f);
            using var chain = new PluginChain(("surf", Surface, new XElement("Params")), ("sink", Sink, null));

            // The ushort volume produces no output. Only the float volume is processed.
            var outputs = Outputs(chain, volume, new Volume<ushort>(2, 2, 1));

            Assert.Equal(2, outputs.Length);
            var stl = Assert.IsType<StlSurface>(outputs[0]).Data;
            // Binary STL: an 80-byte header, a 4-byte triangle count, then 50 bytes per triangle.
            Assert.Equal(84 + 50 * BitConverter.ToInt32(stl, 80), stl.Length);
            var result = Assert.IsType<Volume<float>>(outputs[1]);
            // Rescaling yields a new volume. The input keeps its mu values.
            Assert.NotSame(volume, result);
            Assert.Equal((4, 4, 2), (result.VolSizeX, result.VolSizeY, result.VolSizeZ));
            Assert.Equal(new[] { -2.0, -2.0, -1.0 }, result.Origin.Take(3));
            // 0.2 lies above 0.120 and is clipped to 4095.
            Assert.Equal(4095f, result.At(1, 1, 0));
            Assert.Equal(0f, result.At(2, 1, 0));
            // Worked: (0.06 + 0.015) / 0.135 * 4096 ≈ 2275.6.
            Assert.Equal(0.075f / 0.135f * 4096f, result.At(3, 1, 0), 2);
            // An untouched voxel at mu 0 maps to 0.015 / 0.135 * 4096 ≈ 455.1.
            Assert.Equal(0.015f / 0.135f * 4096f, result.At(0, 0, 1), 2);
            Assert.Empty(chain.Errors);
        }
    }
}
