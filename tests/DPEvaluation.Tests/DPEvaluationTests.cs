using System;
using System.Globalization;
using System.IO;
using System.Xml.Linq;
using Evvovik.DPEvaluation.CLI;
using Xunit;

namespace DPEvaluation.Tests
{
    /// <summary>
    /// Runs the DPEvaluation program (its Main) on phantoms written by <see cref="PhantomWriter"/>.
    /// Set DPEVAL_PHANTOM_DIR to keep the inputs and results in that folder.
    /// </summary>
    public class DPEvaluationTests
    {
        private static int Run(params string[] args) =>
            (int)typeof(FileFormatsStartupOptions).Assembly.EntryPoint.Invoke(null, new object[] { args });

        private static string NewDir(string name)
        {
            var root = Environment.GetEnvironmentVariable("DPEVAL_PHANTOM_DIR") ?? Path.Combine(Path.GetTempPath(), "dpeval-tests");
            var dir = Path.Combine(root, name);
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
            Assert.True(new FileInfo(Path.Combine(folder, "ResultTif.tif")).Length > 1000);
            var xml = XDocument.Load(Path.Combine(folder, "DPEvalResult.xml"));
            return double.Parse(xml.Root.Element(parameter).Element("Value").Value, CultureInfo.InvariantCulture);
        }

        [Fact]
        public void FileFormats_PrintsHelp()
        {
            Assert.Equal(0, Run("fileformats"));
        }

        [Fact]
        public void Fda_MoreNoiseGivesLargerNoise()
        {
            var dir = NewDir("fda");
            double Noise(string name, double sigma)
            {
                var volume = PhantomWriter.WriteVolume(dir, name, PhantomWriter.Evvovik, sigma);
                var output = Path.Combine(dir, "out-" + name);
                Assert.Equal(0, Run("develop-fda-acceptance", "-s", "Vol_8x8", "-o", output, "-v", volume));
                return ResultValue(output, "NoiseQualityParam");
            }

            Assert.True(Noise("quiet", 10) * 2 < Noise("noisy", 40));
        }

        [Fact]
        public void Evvovik_SharperEdgeGivesLargerMtf50()
        {
            var dir = NewDir("evvovik");
            var projection = PhantomWriter.WriteProjection(dir, "projection", 20);
            double Mtf50(string name, double blur)
            {
                var volume = PhantomWriter.WriteVolume(dir, name, PhantomWriter.Evvovik, 10, blur, asFloat: true);
                var output = Path.Combine(dir, "out-" + name);
                Assert.Equal(0, Run("develop-evvovik-acceptance", "-s", "Vol_8x8", "-o", output, "-v", volume, "-p", projection));
                return ResultValue(output, "Mtf50QualityParam");
            }

            Assert.True(Mtf50("sharp", 0.6) > Mtf50("blurred", 1.5));
        }

        [Fact]
        public void Din_SharperEdgeGivesLargerMtf50()
        {
            var dir = NewDir("din");
            var projection = PhantomWriter.WriteProjection(dir, "projection", 20);
            double Mtf50(string name, double blur)
            {
                var volume = PhantomWriter.WriteVolume(dir, name, PhantomWriter.Din, 10, blur);
                var output = Path.Combine(dir, "out-" + name);
                Assert.Equal(0, Run("develop-din-acceptance", "-s", "Vol_8x8", "-o", output, "-v", volume, "-r", volume, "-p", projection, "-d", "1.0"));
                return ResultValue(output, "Mtf50QualityParam");
            }

            Assert.True(Mtf50("sharp", 0.6) > Mtf50("blurred", 1.5));
        }

        [Fact]
        public void UkConstancy_MoreNoiseGivesLargerNoise()
        {
            var dir = NewDir("uk");
            double Noise(string name, double sigma)
            {
                var volume = PhantomWriter.WriteVolume(dir, name, PhantomWriter.Uk, sigma);
                var output = Path.Combine(dir, "out-" + name);
                Assert.Equal(0, Run("develop-uk-constancy", "-s", "Vol_8x8", "-o", output, "-v", volume, "-r", volume,
                    "--prevCnr", "10", "--prevMtf50", "0.4", "--prevAir", "50", "--prevPMMA", "1100", "--prevPVC", "1500",
                    "--prevNoiseAboveCenter", "20", "--prevNoiseBelowCenter", "20", "--prevNoiseBottom", "20",
                    "--prevUniAboveCenterMean", "1000", "--prevUniBelowCenterMean", "1000", "--prevUniBottomMean", "1000"));
                return ResultValue(output, "NoiseAboveCenter");
            }

            Assert.True(Noise("quiet", 10) * 2 < Noise("noisy", 40));
        }

        [Fact]
        public void DataContainer_RunsTheDefinedCheckAndWritesIntoTheContainer()
        {
            var dir = NewDir("container");
            PhantomWriter.WriteVolume(dir, "volume", PhantomWriter.Evvovik, 20);
            File.WriteAllText(Path.Combine(dir, "qualityCheckDefinition.xml"),
                "<QualityCheckDefinition><QADefinition>QA_21CFR1020</QADefinition><Variant>AcceptanceTest</Variant><VolumeSize>Vol_8x8</VolumeSize></QualityCheckDefinition>");
            File.WriteAllText(Path.Combine(dir, "FileList_DP.xml"),
                $"<FileList><File FileName=\"volume.mhd\" Src=\"\" Dest=\"volume.mhd\" Sender=\"DataProcessing\" FileType=\"{(int)Evvovik.Acquisition.Common.Defines.FileType.FILE_TYPE_VOLUMESLICE}\" /></FileList>");

            Assert.Equal(0, Run("datacontainer", dir));
            Assert.True(ResultValue(dir, "NoiseQualityParam") > 0);
        }

        [Theory]
        [InlineData("missing-input", "MET_USHORT", "Vol_8x8", 255)]
        [InlineData("float-volume-for-fda", "MET_FLOAT", "Vol_8x8", 4)]
        [InlineData("unknown-volume-size", "MET_USHORT", "Vol_9x9", 1)]
        public void Fda_RejectsBadInputWithAFailureExitCode(string name, string elementType, string volumeSize, int exitCode)
        {
            var dir = NewDir(name);
            var volume = PhantomWriter.WriteVolume(dir, "volume", PhantomWriter.Evvovik, 20, asFloat: elementType == "MET_FLOAT");
            if (name == "missing-input") File.Delete(Path.ChangeExtension(volume, ".raw"));
            var output = Path.Combine(dir, "out");

            // The process keeps only the low byte of Main's status code.
            Assert.Equal(exitCode, Run("develop-fda-acceptance", "-s", volumeSize, "-o", output, "-v", volume) & 0xFF);
            Assert.False(File.Exists(Path.Combine(output, "qualityCheckResult", "DPEvalResult.xml")));
        }
    }
}
