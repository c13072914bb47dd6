using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Evvovik.Acquisition.Common.Defines;
using Evvovik.DataProcessing.Base.DataTypes;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DataProcessing.Tools.CommonUtils;
using Evvovik.DataProcessing.Tools.ProjectionMatrixStorage;
using Evvovik.Tests.Shared;
using Xunit;

namespace Plugins.Reco2.Tests
{
    public class FBPRCUTests
    {
        private const string Rcu = "Evvovik.DataProcessing.Plugins.FBPRCU.FBPRCU";
        /// <summary>
        /// 100 x 40 detector pixels, with 36 views 10 degrees apart.
        /// </summary>
        private const int Width = 100, Height = 40, Count = 36;

        /// <summary>
        /// Circular scan about the z axis: source 100 from the axis, detector 200 px from the source, principal point centred.
        /// </summary>
        private static List<ProjectionMatrix> Circle()
        {
            var matrices = new List<ProjectionMatrix>();
            for (int i = 0; i < Count; i++)
            {
                double a = 2 * Math.PI * i / Count, c = Math.Cos(a), s = Math.Sin(a);
                double[] ru = { -s, c, 0 }, rv = { 0, 0, -1 }, rd = { -c, -s, 0 };
                var p = new double[12];
                for (int k = 0; k < 3; k++)
                {
                    p[k] = 200 * ru[k] + Width / 2.0 * rd[k];
                    p[4 + k] = 200 * rv[k] + Height / 2.0 * rd[k];
                    p[8 + k] = rd[k];
                }
                // Worked: at the origin u = 50 * 100 / 100 = 50 and v = 20 * 100 / 100 = 20, the
                // detector centre.
                p[3] = Width / 2.0 * 100;
                p[7] = Height / 2.0 * 100;
                p[11] = 100;
                matrices.Add(new ProjectionMatrix(p));
            }
            return matrices;
        }

        private static Dictionary<string, object> MetaData(ProjectionMatrixStorage storage) => new Dictionary<string, object>
        {
            { "ProjectionMatrixStore", storage },
            { "RecordingDataBeginV2Blob", new DPConvertibleBlob<byte[]>(XmlHelper<RecordingBeginV2>.SerializeToBlob(new RecordingBeginV2())) },
        };

        private static XElement Params(string type) => XElement.Parse(
            $"<Params><FbprcuType>{type}</FbprcuType><VolSizeX>8</VolSizeX><VolSizeY>6</VolSizeY><VolSizeZ>4</VolSizeZ>" +
            "<VoxelSizeX>1</VoxelSizeX><VoxelSizeY>1</VoxelSizeY><VoxelSizeZ>0.5</VoxelSizeZ></Params>");

        /// <summary>
        /// A constant 3 everywhere. Pixel size is 0.5 mm, which sets the detector height in mm.
        /// </summary>
        private static ProjectionImage<float>[] Projections(List<ProjectionMatrix> matrices) => matrices.Select((m, i) =>
            new ProjectionImage<float>(Width, Height, Enumerable.Repeat(3f, Width * Height).ToArray())
            {
                Index = i, ProjectionMatrix = m, PixelSize = new PixelSize(0.5f, 0.5f)
            }).ToArray();

        [Fact]
        public void FBPRCUReconstructsVolumeCentredOnRotationCentreAboveDetectorBottom()
        {
            var matrices = Circle();
            var storage = new ProjectionMatrixStorage(matrices);
            using var chain = new PluginChain(MetaData(storage), ("rcu", Rcu, Params("CPU_REFERENCE")), ("sink", "EchoDataSink", null));

            var volume = Assert.IsAssignableFrom<IVolume<float>>(Assert.Single(chain.Run(Projections(matrices))).DataObject);

            Assert.Empty(chain.Errors);
            Assert.Equal((8, 6, 4), (volume.VolSizeX, volume.VolSizeY, volume.VolSizeZ));
            // rotation centre (0,0,0); no track data: focus-axis 333, focus-sensor 524, collimator shift 2;
            // detector bottom (40 - 20) rows * 0.5 mm = 10 mm
            Assert.Equal(-4.0, volume.Origin[0], 6);
            Assert.Equal(-3.0, volume.Origin[1], 6);
            // Worked: (10 - 2) * 333 / 524 ≈ 5.08, so z starts about 5.08 below the centre.
            Assert.Equal(-(10.0 - 2.0) * 333 / 524, volume.Origin[2], 4);
            // every voxel sees the constant 3 in all projections; normalised by covered angle over projection count
            float expected = 3f * storage.GetCoveredAngleRange(new double[] { 0, 0, 0 });
            Assert.Equal(expected, volume.At(0, 0, 0), 3);
            Assert.Equal(expected, volume.At(7, 5, 3), 3);
        }

        [Fact]
        public void FBPRCUFastCpuWithoutRectificationReportsError()
        {
            var matrices = Circle();
            using var chain = new PluginChain(MetaData(new ProjectionMatrixStorage(matrices)), ("rcu", Rcu, Params("CPU_FAST")), ("sink", "EchoDataSink", null));

            // Feeds the start component directly and returns at once. The error arrives
            // asynchronously, so it is polled for up to 20 s.
            chain.Builder.StartComponent.ProcessDataObject(null, Projections(matrices)[0]);
            chain.Builder.StartComponent.DataComplete(null);
            var watch = System.Diagnostics.Stopwatch.StartNew();
            while (!chain.Errors.Any(e => e.Contains("Rectification not done")) && watch.ElapsedMilliseconds < 20000)
            {
                System.Threading.Thread.Sleep(50);
            }

            Assert.Contains(chain.Errors, e => e.Contains("Rectification not done"));
        }
    }
}
