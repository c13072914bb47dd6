/*
 * Runs the evaluation program's entry point in-process on phantom volumes and projections written
 * to disk. It then reads the result XML and TIFF left in a qualityCheckResult folder. Run invokes
 * the entry point with a command verb and options. NewDir gives each test a freshly emptied
 * folder, and ResultValue and ResultPassed read one parameter's Value or Passed element. Most
 * tests compare two runs that differ only in noise or blur, so they check the direction of change
 * rather than exact numbers. Others check values derived from the phantom geometry, coronal
 * slicing, MHD header parsing and failure exit codes.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml.Linq;
using Evvovik.DataProcessing.Base.DataTypes;
using Evvovik.DPEvaluation.CLI;
using Evvovik.DPEvaluation.Shared.InspectionImages;
using Evvovik.DPEvaluation.Shared.IO;
using Xunit;

namespace DPEvaluation.Tests
{
    /// <summary>
    /// Runs the DPEvaluation program (its Main) on phantoms written by <see cref="PhantomWriter"/>.
    /// Set DPEVAL_PHANTOM_DIR to keep the inputs and results in that folder.
    /// </summary>
    public class DPEvaluationTests
    {
        /// <summary>
        /// The entry point is found through the assembly of FileFormatsStartupOptions, and its
        /// return value is cast to int. Reflection wraps any exception it throws in
        /// TargetInvocationException.
        /// </summary>
        private static int Run(params string[] args) =>
            (int)typeof(FileFormatsStartupOptions).Assembly.EntryPoint.Invoke(null, new object[] { args });

        private static string NewDir(string name)
        {
            var root = Environment.GetEnvironmentVariable("DPEVAL_PHANTOM_DIR") ?? Path.Combine(Path.GetTempPath(), "dpeval-tests");
            var dir = Path.Combine(root, name);
            // Deleting first means leftovers from an earlier run can never satisfy the result
            // checks.
            if (Directory.Exists(dir)) Directory.Delete(dir, true);
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>
        /// Asserts that the run wrote both result packages and returns Value of the named parameter.
        /// </summary>
        private static double ResultValue(string outDir, string parameter)
        {
            var folder = Path.Combine(outDir, "qualityCheckResult");
            // Over 1000 bytes counts as a written image, which rules out an empty or header-only
            // file.
            Assert.True(new FileInfo(Path.Combine(folder, "ResultTif.tif")).Length > 1000);
            var xml = XDocument.Load(Path.Combine(folder, "DPEvalResult.xml"));
            // Invariant culture keeps the parse independent of the machine's locale.
            return double.Parse(xml.Root.Element(parameter).Element("Value").Value, CultureInfo.InvariantCulture);
        }

        private static bool ResultPassed(string outDir, string parameter) =>
            (bool)XDocument.Load(Path.Combine(outDir, "qualityCheckResult", "DPEvalResult.xml")).Root.Element(parameter).Element("Passed");

        /// <summary>
        /// Writes a DIN phantom with the given noise and blur into dir, runs the DIN acceptance on it and
        /// returns the output folder.
        /// </summary>
        private static string DinAcceptance(string dir, string name, double noise, double blur)
        {
            // Written with noise 20 as projection.tif. The constancy runs later reuse that file
            // from the same folder.
            var projection = PhantomWriter.WriteProjection(dir, "projection", 20);
            var volume = PhantomWriter.WriteVolume(dir, name, PhantomWriter.Din, noise, blur);
            var output = Path.Combine(dir, "out-" + name);
            // The same volume serves as both -v and -r.
            Assert.Equal(0, Run("develop-din-acceptance", "-s", "Vol_8x8", "-o", output, "-v", volume, "-r", volume, "-p", projection, "-d", "1.0"));
            return output;
        }

        [Fact]
        public void FileFormats_PrintsHelp()
        {
            // The fileformats verb with no further options must still return 0.
            Assert.Equal(0, Run("fileformats"));
        }

        [Fact]
        public void Fda_MoreNoiseGivesLargerNoise()
        {
            var dir = NewDir("fda");
            // Each call writes its own volume and output folder, so the two measurements share
            // only the phantom shape.
            double Noise(string name, double sigma)
            {
                var volume = PhantomWriter.WriteVolume(dir, name, PhantomWriter.Evvovik, sigma);
                var output = Path.Combine(dir, "out-" + name);
                Assert.Equal(0, Run("develop-fda-acceptance", "-s", "Vol_8x8", "-o", output, "-v", volume));
                return ResultValue(output, "NoiseQualityParam");
            }

            // Sigma rises fourfold, from 10 to 40, while the test asks only for more than double
            // the noise.
            Assert.True(Noise("quiet", 10) * 2 < Noise("noisy", 40));
        }

        [Fact]
        public void Evvovik_SharperEdgeGivesLargerMtf50()
        {
            var dir = NewDir("evvovik");
            var projection = PhantomWriter.WriteProjection(dir, "projection", 20);
            double Mtf50(string name, double blur)
            {
                // Noise stays at 10 and float output is used, so only the blur differs between the
                // calls.
                var volume = PhantomWriter.WriteVolume(dir, name, PhantomWriter.Evvovik, 10, blur, asFloat: true);
                var output = Path.Combine(dir, "out-" + name);
                Assert.Equal(0, Run("develop-evvovik-acceptance", "-s", "Vol_8x8", "-o", output, "-v", volume, "-p", projection));
                return ResultValue(output, "Mtf50QualityParam");
            }

            // A 0.6-voxel Gaussian keeps the POM edge steeper than a 1.5-voxel one, so its MTF50
            // must be higher.
            Assert.True(Mtf50("sharp", 0.6) > Mtf50("blurred", 1.5));
        }

        [Fact]
        public void Evvovik_CoronalInspectionSliceIsTakenAtTheFractionOfX()
        {
            // A coronal slice lies at a fixed x; every voxel holds its x index, and x is shorter than y.
            var volume = new Volume<float>(4, 8, 2);
            // Width 4, height 8, depth 2. Each voxel's value is its x index.
            for (int z = 0; z < 2; z++) for (int y = 0; y < 8; y++) for (int x = 0; x < 4; x++) volume.Set(x, y, z, x);

            // A fraction of 0.5 of the x size 4 selects x = 2, so every value in the slice must
            // equal 2.
            var slice = new SlicingAlgorithms().ComputeCoronalSlice(volume, 0.5);

            Assert.All(slice.Data, value => Assert.Equal(2f, value));
        }

        [Fact]
        public void Din_SharperEdgeGivesLargerMtf50()
        {
            var dir = NewDir("din");
            // Noise is 10 for both runs, and only the blur differs.
            double Mtf50(string name, double blur) => ResultValue(DinAcceptance(dir, name, 10, blur), "Mtf50QualityParam");

            Assert.True(Mtf50("sharp", 0.6) > Mtf50("blurred", 1.5));
        }

        [Fact]
        public void Din_KernelLengthGivesTheVoxelSize()
        {
            // The 40 mm kernel spans 80 voxels of 0.5 mm; the tolerance is 1 %.
            var output = DinAcceptance(NewDir("din-kernel"), "sharp", 10, 0.6);

            Assert.InRange(ResultValue(output, "SpatialResolutionQualityParam"), 0.495, 0.505);
        }

        [Fact]
        public void Din_CnrFollowsTheNoiseAndConstancyComparesItWithAcceptance()
        {
            var dir = NewDir("din-cnr");
            // Insert +60 over the kernel; noise 10 per voxel is 10 / sqrt(2) on the 1 mm averaged slice: CNR 6.
            var acceptance = DinAcceptance(dir, "ideal", 10, 0.6);
            double cnr = ResultValue(acceptance, "CNRQualityParam");
            // A range around 6 tolerates the spread of a single noise realisation.
            Assert.InRange(cnr, 5, 7);
            // The same acceptance run must also pass the overall acceptance indicator.
            Assert.True(ResultPassed(acceptance, "AcceptanceIndicatorQualityParam"));

            // Each constancy run is compared with this acceptance run's MTF50 and CNR. These are
            // passed as invariant-culture numbers so that the program parses them the same way in
            // any locale.
            string Constancy(string name, double noise)
            {
                var volume = PhantomWriter.WriteVolume(dir, name, PhantomWriter.Din, noise, 0.6);
                var output = Path.Combine(dir, "constancy-" + name);
                // Points at projection.tif from DinAcceptance in this folder, so it relies on that
                // call having run first.
                Assert.Equal(0, Run("develop-din-constancy", "-s", "Vol_8x8", "-o", output, "-r", volume, "-v", volume,
                    "-p", Path.Combine(dir, "projection.tif"), "-d", "1.0",
                    "--prevMtf50", ResultValue(acceptance, "Mtf50QualityParam").ToString(CultureInfo.InvariantCulture),
                    "--prevCnr", cnr.ToString(CultureInfo.InvariantCulture)));
                return output;
            }

            // Same noise as the acceptance run, so CNR stays close and the check passes.
            Assert.True(ResultPassed(Constancy("ideal", 10), "CNRQualityParam"));
            var noisy = Constancy("noisy", 20);
            // Doubling the noise from 10 to 20 must push CNR below 60 % of the acceptance value
            // and fail the check.
            Assert.True(ResultValue(noisy, "CNRQualityParam") < cnr * 0.6);
            Assert.False(ResultPassed(noisy, "CNRQualityParam"));
        }

        [Fact]
        public void UkAcceptance_MeasuresTheSagittalAndCoronalKernel()
        {
            var dir = NewDir("uk");
            // UK size and spacing (400³ voxels of 0.2 mm) are needed for the kernel search. The
            // constancy test below keeps the defaults.
            var volume = PhantomWriter.WriteVolume(dir, "quiet", PhantomWriter.Uk, 10, size: PhantomWriter.UkSize, spacing: PhantomWriter.UkSpacing);
            var output = Path.Combine(dir, "out-quiet");
            Assert.Equal(0, Run("develop-uk-acceptance", "-s", "Vol_8x8", "-o", output, "-v", volume, "-r", volume));

            // The kernel is 18 mm high: 90 voxels of 0.2 mm.
            Assert.Equal(0.2, ResultValue(output, "SpatialResolutionSagittalQualityParam"), 3);
            // Precision 3 rounds both values to three decimals, so each measurement must round to
            // 0.200.
            Assert.Equal(0.2, ResultValue(output, "SpatialResolutionCoronalQualityParam"), 3);
        }

        [Fact]
        public void UkConstancy_MoreNoiseGivesLargerNoise()
        {
            var dir = NewDir("uk-constancy");
            double Noise(string name, double sigma)
            {
                // Default size and spacing here, unlike the acceptance test above.
                var volume = PhantomWriter.WriteVolume(dir, name, PhantomWriter.Uk, sigma);
                var output = Path.Combine(dir, "out-" + name);
                // Constancy needs every previous reference value. These fixed ones are identical
                // in both runs, so only the noise differs.
                Assert.Equal(0, Run("develop-uk-constancy", "-s", "Vol_8x8", "-o", output, "-v", volume, "-r", volume,
                    "--prevCnr", "10", "--prevMtf50", "0.4", "--prevAir", "50", "--prevPMMA", "1100", "--prevPVC", "1500",
                    "--prevNoiseAboveCenter", "20", "--prevNoiseBelowCenter", "20", "--prevNoiseBottom", "20",
                    "--prevUniAboveCenterMean", "1000", "--prevUniBelowCenterMean", "1000", "--prevUniBottomMean", "1000"));
                // The noise of the region above the centre is the value compared.
                return ResultValue(output, "NoiseAboveCenter");
            }

            // Same fourfold-sigma, more-than-double check as the FDA test.
            Assert.True(Noise("quiet", 10) * 2 < Noise("noisy", 40));
        }

        [Fact]
        public void DataContainer_RunsTheDefinedCheckAndWritesIntoTheContainer()
        {
            var dir = NewDir("container");
            // The returned path is not kept: the datacontainer run finds volume.mhd through the
            // file list written next.
            PhantomWriter.WriteVolume(dir, "volume", PhantomWriter.Evvovik, 20);
            File.WriteAllText(Path.Combine(dir, "qualityCheckDefinition.xml"),
                "<QualityCheckDefinition><QADefinition>QA_21CFR1020</QADefinition><Variant>AcceptanceTest</Variant><VolumeSize>Vol_8x8</VolumeSize></QualityCheckDefinition>");
            // FileType is written as the enum's integer value.
            File.WriteAllText(Path.Combine(dir, "FileList_DP.xml"),
                $"<FileList><File FileName=\"volume.mhd\" Src=\"\" Dest=\"volume.mhd\" Sender=\"DataProcessing\" FileType=\"{(int)Evvovik.Acquisition.Common.Defines.FileType.FILE_TYPE_VOLUMESLICE}\" /></FileList>");

            // The folder is both input and output, so the results land in dir/qualityCheckResult.
            Assert.Equal(0, Run("datacontainer", dir));
            Assert.True(ResultValue(dir, "NoiseQualityParam") > 0);
        }

        [Fact]
        public void MhdHeader_ReadsAWindowsHeaderWithABlankLine()
        {
            // CRLF line ends and an empty line between entries must not stop the parse.
            var header = new MhdHeader(Encoding.UTF8.GetBytes("NDims = 3\r\n\r\nDimSize = 4 3 2\r\n"));

            // Width, height and depth come from DimSize in that order.
            Assert.Equal((4, 3, 2), (header.FrameWidth, header.FrameHeight, header.FrameDepth));
        }

        /// <summary>
        /// Expected low bytes: 255 for a missing data file (what a status of -1 leaves after &amp;
        /// 0xFF), 4 for a float volume, 1 for an unknown volume size.
        /// </summary>
        [Theory]
        [InlineData("missing-input", "MET_USHORT", "Vol_8x8", 255)]
        [InlineData("float-volume-for-fda", "MET_FLOAT", "Vol_8x8", 4)]
        [InlineData("unknown-volume-size", "MET_USHORT", "Vol_9x9", 1)]
        public void Fda_RejectsBadInputWithAFailureExitCode(string name, string elementType, string volumeSize, int exitCode)
        {
            var dir = NewDir(name);
            // Each case writes a complete phantom first, so the failure comes only from the case's
            // own change.
            var volume = PhantomWriter.WriteVolume(dir, "volume", PhantomWriter.Evvovik, 20, asFloat: elementType == "MET_FLOAT");
            // Removing the .raw leaves the header naming a data file that no longer exists.
            if (name == "missing-input") File.Delete(Path.ChangeExtension(volume, ".raw"));
            var output = Path.Combine(dir, "out");

            // The process keeps only the low byte of Main's status code.
            Assert.Equal(exitCode, Run("develop-fda-acceptance", "-s", volumeSize, "-o", output, "-v", volume) & 0xFF);
            // A failed run must not leave a result XML behind.
            Assert.False(File.Exists(Path.Combine(output, "qualityCheckResult", "DPEvalResult.xml")));
        }
    }
}
