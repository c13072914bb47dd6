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
        /// A voxel mask file: 100-byte header, 4 bytes gap, then (index, value, weight) entries.
        /// </summary>
        private static VoxelMaskData Mask(params (uint index, float value)[] entries)
        {
            var ms = new MemoryStream();
            var bw = new BinaryWriter(ms);
            bw.Write("VMSK".ToCharArray());
            bw.Write(new byte[5 * 4 + 6 * 8 + 8 + 8]);
            bw.Write((uint)entries.Length);
            bw.Write(new byte[4 + 4 + 4]);
            foreach (var e in entries)
            {
                bw.Write(e.index);
                bw.Write(e.value);
                bw.Write(1f);
            }
            return new VoxelMaskData { Data = ms.ToArray() };
        }

        [Fact]
        public void MetalReinsertWritesMaskVoxelsIntoVolume()
        {
            using var chain = new PluginChain(("mr", Reinsert, null), ("sink", "EchoDataSink", null));
            var mask = Mask((1, 3000f), (6, 4000f));

            var results = chain.Run(new Volume<float>(2, 2, 2), mask);

            var volume = Assert.IsAssignableFrom<IVolume<float>>(Assert.Single(results).DataObject);
            Assert.Equal(new float[] { 0, 3000, 0, 0, 0, 0, 4000, 0 }, volume.GetContiguousData());
            Assert.Same(mask.Data, chain.MetaData.GetMetaData("MAR_Voxelmask", volume.GetMetaDataIndex("MAR_Voxelmask")));
            Assert.Empty(chain.Errors);
        }

        [Fact]
        public void MetalReinsertReportsMissingMask()
        {
            using var chain = new PluginChain(("mr", Reinsert, null), ("sink", "EchoDataSink", null));

            Assert.Empty(chain.Run(new Volume<float>(2, 2, 1), new byte[1]));
            Assert.Single(chain.Errors);
        }

        [Fact]
        public void MarProjectionGateForwardsProjectionsOnly()
        {
            using var chain = new PluginChain(("gate", "MARProjectionGate", null), ("sink", "EchoDataSink", null));
            var projection = new BasicProjectionImage<ushort>(1, 1);

            var result = Assert.Single(chain.Run(projection, new byte[] { 1 }));

            Assert.Same(projection, result.DataObject);
        }
    }
}
