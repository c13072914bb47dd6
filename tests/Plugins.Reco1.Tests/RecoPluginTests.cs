using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Evvovik.Acquisition.Common.Defines;
using Evvovik.DataProcessing.Base.DataTypes;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DataProcessing.Plugins.MetalArtifactReduction.Common;
using Evvovik.DataProcessing.Tools.CommonUtils;
using Evvovik.Tests.Shared;
using Xunit;

namespace Plugins.Reco1.Tests
{
    public class RecoPluginTests
    {
        private const string Sink = "EchoDataSink";
        private const string Ns = "Evvovik.DataProcessing.Plugins.";

        /// <summary>
        /// Cubic voxels of size 1 with the origin at 0. Origin is homogeneous, so w must be 1. Only
        /// the listed voxels are set.
        /// </summary>
        private static Volume<float> Volume(int size, int slices, params (int x, int y, int z, float v)[] voxels)
        {
            var volume = new Volume<float>(size, size, slices) { VoxelSizeX = 1, VoxelSizeY = 1, VoxelSizeZ = 1 };
            volume.Origin = new[] { 0.0, 0.0, 0.0, 1.0 };
            foreach (var voxel in voxels)
                volume.Set(voxel.x, voxel.y, voxel.z, voxel.v);
            return volume;
        }

        // u = x, v = y: a voxel centre (x + 0.5, y + 0.5, z + 0.5) lands on pixel (x, y)
        private static ProjectionMatrix Parallel() => new ProjectionMatrix(new double[] { 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 0, 1 });

        /// <summary>
        /// A 4x4 projection filled with one value and carrying the parallel matrix, so voxel (x, y)
        /// maps to pixel (x, y).
        /// </summary>
        private static ProjectionImage<float> Projection(int index, float fill)
        {
            var image = new ProjectionImage<float>(4, 4) { Index = index, ProjectionMatrix = Parallel() };
            for (int i = 0; i < image.Data.Length; i++)
                image.Data[i] = fill;
            return image;
        }

        /// <summary>
        /// Keeps only the payloads, in the order the sink received them.
        /// </summary>
        private static object[] Outputs(PluginChain chain, params object[] inputs) => chain.Run(inputs).Select(r => r.DataObject).ToArray();

        [Fact]
        public void GaussianHighPassSubtractsTheSmoothedVolume()
        {
            var volume = Volume(5, 3, (2, 2, 1, 1f));
            var other = new OPGImage<ushort>(2, 2);
            using var chain = new PluginChain(
                ("gauss", Ns + "GaussianHighLowPassPostFilter.GaussianHighLowPassPostFilter", XElement.Parse("<Params><Sigma>1</Sigma><HighPass>true</HighPass></Params>")),
                ("sink", Sink, null));

            // The ushort image is sent alongside the volume to check that non-float data passes
            // through.
            var outputs = Outputs(chain, volume, other);

            // sigma 1 gives kernel size (int)1.5*2+1 = 3: weights b, a, b per axis
            double a = 1 / (1 + 2 * Math.Exp(-0.5)), b = a * Math.Exp(-0.5);
            var result = Assert.IsAssignableFrom<IVolume<float>>(outputs.Single(o => o is IVolume<float>));
            Assert.Equal((5, 5, 3), (result.VolSizeX, result.VolSizeY, result.VolSizeZ));
            // Worked: a = 1 / (1 + 2 * e^-0.5) ≈ 0.452 and b ≈ 0.274, so a + 2b = 1. The smoothed
            // centre is a³ ≈ 0.092, which leaves ≈ 0.908.
            Assert.Equal(1 - a * a * a, result.At(2, 2, 1), 4);
            // The x neighbour receives weight b along x and a along y and z. It was 0, so high
            // pass leaves minus that weight.
            Assert.Equal(-b * a * a, result.At(3, 2, 1), 4);
            // The corner is two voxels from the spike in x and y, beyond the kernel reach of 1, so
            // both terms are 0.
            Assert.Equal(0, result.At(0, 0, 0), 4);
            // anything but a float volume goes on unchanged
            Assert.Contains(other, outputs);
        }

        [Fact]
        public void OmegaFilterTagsVersionAndStoredParameters()
        {
            var image = new OPGImage<ushort>(4, 4);
            image.Set(1, 1, 100);
            using var chain = new PluginChain(("omega", Ns + "OmegaPostFilter.OmegaPostFilter", XElement.Parse("<Params><OmegaType>FP_PAN</OmegaType></Params>")), ("sink", Sink, null));

            // Single: the filter forwards exactly one object per image.
            var result = Assert.IsType<OPGImage<ushort>>(Outputs(chain, image).Single());

            // The filter works in place and forwards the same instance.
            Assert.Same(image, result);
            Assert.True(result.IsPostProcessed);
            // The version must be four dot-separated numbers.
            Assert.Matches(@"^\d+\.\d+\.\d+\.\d+$", (string)chain.MetaData.GetMetaData("OmegaPostFilterVersion", result.GetMetaDataIndex("OmegaPostFilterVersion")));
            var stored = (string)chain.MetaData.GetMetaData("OmegaPostFilterStoredParameter", result.GetMetaDataIndex("OmegaPostFilterStoredParameter"));
            // The stored parameters are XML whose Type attribute echoes the configured OmegaType.
            Assert.Equal("FP_PAN", (string)XElement.Parse(stored).Attribute("Type"));
        }

        [Fact]
        public void OmegaFilterReusesRecordedParametersWithoutStoringThemAgain()
        {
            // Values already present in the recording metadata stand in for the configured
            // parameters.
            var recorded = new Dictionary<string, object>
            {
                { "OmegaPostFilterVersion", "1.0.0.0" },
                { "OmegaPostFilterStoredParameter", "<OmegaParams Type=\"CEPH\" Strength=\"0\" />" }
            };
            var image = new OPGImage<ushort>(4, 4);
            image.Set(1, 1, 100);
            using var chain = new PluginChain(recorded, ("omega", Ns + "OmegaPostFilter.OmegaPostFilter", new XElement("Params")), ("sink", Sink, null));

            var result = Assert.IsType<OPGImage<ushort>>(Outputs(chain, image).Single());

            // The stored parameter came from the recording, so it is not attached to the image
            // again. The version still is.
            Assert.Equal(-1, result.GetMetaDataIndex("OmegaPostFilterStoredParameter"));
            Assert.NotEqual(-1, result.GetMetaDataIndex("OmegaPostFilterVersion"));
            // Strength 0 leaves the marked pixel at 100.
            Assert.Equal(100, result.At(1, 1));
        }

        [Fact]
        public void OmegaFilterErrorPaths()
        {
            // too small for the filter: reported, forwarded untagged
            var small = new OPGImage<ushort>(2, 2);
            using (var chain = new PluginChain(("omega", Ns + "OmegaPostFilter.OmegaPostFilter", new XElement("Params")), ("sink", Sink, null)))
            {
                // The float image yields no output, so the single output is the too-small ushort
                // image.
                var outputs = Outputs(chain, small, new OPGImage<float>(4, 4));
                Assert.Same(small, outputs.Single());
                Assert.Equal(-1, small.GetMetaDataIndex("OmegaPostFilterVersion"));
                Assert.Contains(chain.Errors, e => e.Contains("OMEGA_E_IMAGESIZE"));
            }

            using (var chain = new PluginChain(("omega", Ns + "OmegaPostFilter.OmegaPostFilter", new XElement("Params")), ("sink", Sink, null)))
            {
                // A nonzero Offset is refused with an exception out of Run instead of an error
                // entry.
                Assert.Throws<ArgumentException>(() => chain.Run(new OPGImage<ushort>(4, 4) { Offset = 5 }));
            }
        }

        [Fact]
        public void DenoiserFiltersFloatVolumesOnly()
        {
            var volume = Volume(4, 2, (1, 1, 0, 5f));
            using var chain = new PluginChain(("denoise", Ns + "DenoiserPostFilter.DenoiserPostFilter", XElement.Parse("<Params><Iterations>1</Iterations><Sigma>10</Sigma></Params>")), ("sink", Sink, null));

            // The float image is dropped. Only the volume comes out.
            var outputs = Outputs(chain, volume, new OPGImage<float>(4, 4));

            var result = Assert.IsAssignableFrom<IVolume<float>>(Assert.Single(outputs));
            // Denoising happens in place. The size is unchanged.
            Assert.Same(volume, result);
            Assert.Equal((4, 4, 2), (result.VolSizeX, result.VolSizeY, result.VolSizeZ));
        }

        [Fact]
        public void ForwardProjectorSplitsPacketsOffsetsIndicesAndKeepsOutsideRoi()
        {
            var volume = Volume(4, 1, (1, 1, 0, 2f));
            // A fill of -1 marks pixels the projector never wrote.
            var stack = new BasicImageStack<float, ProjectionImage<float>, IProjectionImage<float>>(
                new IProjectionImage<float>[] { Projection(0, -1), Projection(1, -1), Projection(2, -1) }, false);
            // Worked: packet size 2 splits 3 projections into packets of 2 and 1. Rows 0..0.5 of a
            // 4-row image select rows 0..1, and all columns are kept.
            var parameters = XElement.Parse("<Params><PacketSize>2</PacketSize><FPType>JOSEPH_CPU</FPType>" +
                                            "<RowROINormalizedStart>0</RowROINormalizedStart><RowROINormalizedStop>0.5</RowROINormalizedStop>" +
                                            "<ColROINormalizedStart>0</ColROINormalizedStart><ColROINormalizedStop>1</ColROINormalizedStop></Params>");
            using var chain = new PluginChain(("fp", Ns + "ForwardProjector.ForwardProjector", parameters), ("sink", Sink, null));

            var packets = Outputs(chain, volume, stack).Cast<IImageStack<float, IProjectionImage<float>>>().ToList();

            Assert.Equal(new[] { 2, 1 }, packets.Select(p => p.SliceCount));
            var slices = packets.SelectMany(p => p.GetSlices()).ToList();
            // Output indices are the input indices plus 10000.
            Assert.Equal(new[] { 10000, 10001, 10002 }, slices.Select(s => s.Index));
            foreach (var slice in slices)
            {
                Assert.Equal(2f, slice.At(1, 1));   // the voxel's line integral, inside the roi rows 0..1
                // Column 2 crosses no set voxel, so inside the ROI its integral is 0.
                Assert.Equal(0f, slice.At(2, 0));
                Assert.Equal(-1f, slice.At(1, 2));  // rows 2..3 lie outside the roi and stay as they came
            }
            Assert.Empty(chain.Errors);
        }

        [Fact]
        public void ForwardProjectorReportsMissingVolume()
        {
            var stack = new BasicImageStack<float, ProjectionImage<float>, IProjectionImage<float>>(new IProjectionImage<float>[] { Projection(0, 0) }, false);
            using var chain = new PluginChain(("fp", Ns + "ForwardProjector.ForwardProjector", new XElement("Params")), ("sink", Sink, null));

            // A stack that arrives without a preceding volume yields no output.
            Assert.Empty(chain.Run(stack));
            Assert.Contains(chain.Errors, e => e.Contains("No volume received"));
        }

        /// <summary>
        /// Wraps just the termination state into the end-of-recording blob that the plugin reads.
        /// </summary>
        private static Dictionary<string, object> RecordingEnd(P2K_TAKE_TERMINATION_STATE state)
        {
            var end = new RecordingEnd { Dose = new RecordingEnd.DoseType { TerminationStateLong = (long)state } };
            return new Dictionary<string, object> { { "RecordingDataEndBlob", new DPConvertibleBlob<byte[]>(XmlHelper<RecordingEnd>.SerializeToBlob(end)) } };
        }

        private const string Mar = Ns + "MetalArtifactReduction.DetectionAndCorrection.DetectionAndCorrection";

        [Fact]
        public void MetalArtifactReductionPacksProjectionsAndVoxelMask()
        {
            var volume = Volume(4, 1, (1, 1, 0, 10f));
            volume.SetComplete(1);
            using var chain = new PluginChain(RecordingEnd(P2K_TAKE_TERMINATION_STATE.P2K_TERMINATION_OK), ("mar", Mar, new XElement("Params")), ("sink", Sink, null));

            // The volume must arrive before the projections.
            var outputs = Outputs(chain, volume, Projection(0, 1), Projection(1, 1));

            // Output 0 is the projection stack and output 1 is the voxel mask.
            var stack = Assert.IsAssignableFrom<IImageStack<float, IProjectionImage<float>>>(outputs[0]);
            Assert.Equal(new[] { 0, 1 }, stack.GetSlices().Select(s => s.Index));
            var mask = VoxelMask.Read(Assert.IsType<VoxelMaskData>(outputs[1]).Data);
            Assert.Equal(1u, mask.VmHeader.VoxelMaskSize);
            // Worked: voxel (1, 1, 0) in a 4-wide volume has linear index 1 * 4 + 1 = 5.
            Assert.Equal((uint)(1 * 4 + 1), mask.Entries.Single().Index);
            Assert.Empty(chain.Errors);
        }

        [Fact]
        public void MetalArtifactReductionSkipsCorrectionWithoutNormalEndOrVolume()
        {
            var volume = Volume(4, 1, (1, 1, 0, 10f));
            volume.SetComplete(1);
            using (var chain = new PluginChain(RecordingEnd(P2K_TAKE_TERMINATION_STATE.P2K_TERMINATION_USER_BREAK), ("mar", Mar, new XElement("Params")), ("sink", Sink, null)))
            {
                var outputs = Outputs(chain, volume, Projection(0, 1));
                Assert.Equal(1, Assert.IsAssignableFrom<IImageStack<float, IProjectionImage<float>>>(outputs[0]).SliceCount);
                // Without a normal end the projections still go on, but the mask carries no data.
                Assert.Null(Assert.IsType<VoxelMaskData>(outputs[1]).Data);
                Assert.Contains(chain.Errors, e => e.Contains("Exposure incomplete"));
            }

            using (var chain = new PluginChain(RecordingEnd(P2K_TAKE_TERMINATION_STATE.P2K_TERMINATION_OK), ("mar", Mar, new XElement("Params")), ("sink", Sink, null)))
            {
                // Projections only, with no volume: the correction cannot start.
                chain.Run(Projection(0, 1));
                Assert.Contains(chain.Errors, e => e.Contains("No volume has been received"));
            }
        }
    }
}
