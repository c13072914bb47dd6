using System;
using System.IO;
using System.Linq;
using Evvovik.DataProcessing.Tools.IMGHandler;
using Evvovik.DataProcessing.Tools.ResourceMonitor;
using Xunit;

namespace DataProcessing.Utilities.Tests
{
    public sealed class ToolsTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance per test, so each test gets its own folder, removed
        /// recursively in Dispose.
        /// </summary>
        private readonly string _dir = Directory.CreateTempSubdirectory("utilities-tests").FullName;

        public void Dispose()
        {
            Directory.Delete(_dir, true);
        }

        [Fact]
        public void IMGImageLoadsFileAndSkipsPreDarkFrames()
        {
            var path = Path.Combine(_dir, "frame.img");
            using (var writer = new BinaryWriter(File.Create(path)))
            {
                writer.Write((byte)'I');
                writer.Write((byte)'M');
                foreach (ushort value in new ushort[] { 3, 2, 12, 15, 410, 10 })   // columns, rows, bits, part no, parts, pre-darks
                    writer.Write(value);
                writer.Write(1000u);
                // Six pixel values for 3 columns by 2 rows: 0, 100, ..., 500.
                for (ushort i = 0; i < 6; i++)
                    writer.Write((ushort)(i * 100));
            }

            var image = new IMGImage(path);
            image.LoadImage();

            Assert.Equal(3, image.Width);
            Assert.Equal(2, image.Height);
            // 410 parts less 10 pre-darks give 400 projections; part 15 less 10 gives index 5.
            Assert.Equal(400, image.TotalProjections);
            Assert.Equal(5, image.Index);
            Assert.Equal(12, image.BitDepth);
            Assert.Equal(500, image.Data[5]);
        }

        [Fact]
        public void LogEvaluationJoinsMemoryAndProgressLinesIntoCsv()
        {
            var log = Path.Combine(_dir, "dp.log");
            File.WriteAllLines(log, new[]
            {
                "2024-01-01 10:00:00.000 7 DEBUG ResourceMonitor - total cnt 0 total 400",
                "2024-01-01 10:00:00.000 7 DEBUG ResourceMonitor - component cnt 0 fwd 0,5",
                "2024-01-01 10:00:00.500 7 DEBUG ResourceMonitor - total cnt 1 total 800",
                "2024-01-01 10:00:00.500 7 DEBUG ResourceMonitor - component cnt 1 sink 1",
                "2024-01-01 10:00:00.500 7 INFO ResourceMonitor - total cnt 2 total 9999",
            });

            var evaluation = new LogEvaluation();
            evaluation.Evaluate(log);
            // The out folder does not exist yet, so WriteCsv has to create it.
            var csv = Path.Combine(_dir, "out", "dp.csv");
            evaluation.WriteCsv(csv);

            // "0,5" is read as 0.5, and a component absent in a row gives 0. In both rows the
            // third field is the sum of the component values. The INFO line is left out.
            Assert.Equal(new[] { "0 400 0.5 0.5 0", "1 800 1 0 1" }, File.ReadAllLines(csv));
        }
    }
}
