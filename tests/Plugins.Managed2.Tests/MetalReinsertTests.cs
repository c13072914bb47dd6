using System.IO;
using System.Linq;
using Evvovik.DataProcessing.Base.DataTypes;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DataProcessing.Plugins.MetalArtifactReduction.Common;
using Evvovik.Tests.Shared;
using Xunit;

namespace Plugins.Managed2.Tests
{
    public class MetalReinsertTests
    {
        private const string Reinsert = "Evvovik.DataProcessing.Plugins.MetalArtifactReduction.MetalReinsert.MetalReinsert";

        /// <summary>
        /// A voxel mask file: 100-byte header (mask volume size, voxel size and origin in mm), 4 bytes gap,
        /// then (index, value, weight) entries.
        /// </summary>
        private static VoxelMaskData Mask(uint[] size, double[] voxelSize, double[] origin, params (uint index, float value)[] entries)
        {
            var ms = new MemoryStream();
            var bw = new BinaryWriter(ms);
            // BinaryWriter's default UTF-8 encoding writes these ASCII characters as one byte
            // each.
            bw.Write("VMSK".ToCharArray());
            foreach (var n in size)
                bw.Write(n);
            bw.Write(new byte[2 * 4]);
            foreach (var d in voxelSize.Concat(origin))
                bw.Write(d);
            bw.Write(new byte[8 + 8]);
            // The entry count sits at byte 88: 4 + 12 + 8 + 48 + 16.
            bw.Write((uint)entries.Length);
            // These 12 bytes finish the 100-byte header and add the 4-byte gap before the entries.
            bw.Write(new byte[4 + 4 + 4]);
            foreach (var e in entries)
            {
                bw.Write(e.index);
                bw.Write(e.value);
                // Every entry gets weight 1.
                bw.Write(1f);
            }
            return new VoxelMaskData { Data = ms.ToArray() };
        }

        [Fact]
        public void MetalReinsertWritesMaskVoxelsIntoVolume()
        {
            using var chain = new PluginChain(("mr", Reinsert, null), ("sink", "EchoDataSink", null));
            // With the same geometry, the mask index is the linear voxel index x + 2y + 4z, so
            // entries 1 and 6 land at those positions of the data.
            var mask = Mask(new uint[] { 2, 2, 2 }, new[] { 0.25, 0.25, 0.25 }, new[] { 0.0, 0.0, 0.0 }, (1, 3000f), (6, 4000f));

            var results = chain.Run(new Volume<float>(2, 2, 2), mask);

            var volume = Assert.IsAssignableFrom<IVolume<float>>(Assert.Single(results).DataObject);
            Assert.Equal(new float[] { 0, 3000, 0, 0, 0, 0, 4000, 0 }, volume.GetContiguousData());
            // The mask bytes are attached to the volume as metadata, as the same array instance.
            Assert.Same(mask.Data, chain.MetaData.GetMetaData("MAR_Voxelmask", volume.GetMetaDataIndex("MAR_Voxelmask")));
            Assert.Empty(chain.Errors);
        }

        [Fact]
        public void MetalReinsertMapsMaskVoxelOntoTargetGeometry()
        {
            using var chain = new PluginChain(("mr", Reinsert, null), ("sink", "EchoDataSink", null));
            // Target: 6x6x4 voxels of 0.25 mm from (-0.5, 0.25, 0); mask: 3x3x2 voxels of 0.5 mm from (-0.75, 0, 0.25).
            // Mask voxel (2, 1, 0) spans [0.25, 0.75) x [0.5, 1.0) x [0.25, 0.75): target voxels x 3..4, y 1..2, z 1..2.
            var target = new Volume<float>(6, 6, 4) { Origin = new[] { -0.5, 0.25, 0.0, 1.0 } };
            // The index 2 + 3·1 is voxel (2, 1, 0) in a mask 3 voxels wide, by x + 3y + 9z.
            var mask = Mask(new uint[] { 3, 3, 2 }, new[] { 0.5, 0.5, 0.5 }, new[] { -0.75, 0.0, 0.25 }, (2 + 3 * 1, 3000f));

            var volume = Assert.IsAssignableFrom<IVolume<float>>(Assert.Single(chain.Run(target, mask)).DataObject);

            for (int z = 0; z < 4; z++)
                for (int y = 0; y < 6; y++)
                    for (int x = 0; x < 6; x++)
                        Assert.Equal(x is 3 or 4 && y is 1 or 2 && z is 1 or 2 ? 3000f : 0f, volume.At(x, y, z));
            Assert.Empty(chain.Errors);
        }

        [Fact]
        public void MetalReinsertReportsMissingMask()
        {
            using var chain = new PluginChain(("mr", Reinsert, null), ("sink", "EchoDataSink", null));

            // A byte array instead of a mask gives exactly one error and passes no volume on.
            Assert.Empty(chain.Run(new Volume<float>(2, 2, 1), new byte[1]));
            Assert.Single(chain.Errors);
        }

        [Fact]
        public void MarProjectionGateForwardsProjectionsOnly()
        {
            using var chain = new PluginChain(("gate", "MARProjectionGate", null), ("sink", "EchoDataSink", null));
            var projection = new BasicProjectionImage<ushort>(1, 1);

            // The byte array is dropped, and the projection is forwarded as the same instance.
            var result = Assert.Single(chain.Run(projection, new byte[] { 1 }));

            Assert.Same(projection, result.DataObject);
        }
    }
}
