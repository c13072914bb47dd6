/*
 * Turns the text log written by the resource monitor back into a table and exports it. Evaluate
 * reads every line, and ParseLine keeps only lines whose level and monitor name match the
 * properties, filing them as system samples (memory) or component samples (progress). MakeTable
 * then joins them by their counter value into one CompleteLine per system sample, with memory also
 * scaled to the run's maximum. WriteCsv and WriteGnuplot only read that table, so they must follow
 * Evaluate; the lists are never cleared, so each further Evaluate adds to the rows already held.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;

namespace Evvovik.DataProcessing.Tools.ResourceMonitor
{
    /// <summary>
    /// Reads resource monitor log file and parses data.
    /// </summary>
    public class LogEvaluation
    {
        /// <summary>
        /// One memory sample: Time holds the integer read from column 8 of a "total" line, and
        /// MemoryBytes the integer from column 10.
        /// </summary>
        public struct TSystemLine
        {
            public long Time;
            public long MemoryBytes;
        }

        /// <summary>
        /// One progress sample of a named component, keyed by the same column-8 value as the system
        /// sample it is joined with.
        /// </summary>
        public struct TComponentLine
        {
            public long Time;
            public string Name;
            public double Progress;
        }

        /// <summary>
        /// One output row: a system sample plus the progress of every component seen anywhere in
        /// the log, with MemoryRelative and MaxMemoryBytes filled in by MakeTable after all rows
        /// exist.
        /// </summary>
        public class CompleteLine
        {
            public CompleteLine(long time, Dictionary<string, double> componentProgress,
                                long memoryBytes)
            {
                Time = time;
                ComponentProgress = componentProgress;
                MemoryBytes = memoryBytes;
            }

            public Dictionary<string, double> ComponentProgress { get; set; }
            public long MaxMemoryBytes { get; set; }
            public long MemoryBytes { get; set; }
            public double MemoryRelative { get; set; }
            public long Time { get; set; }
        }

        public LogEvaluation()
        {
            // MonitorName's default equals the name ResourceMonitor passes to its Logger;
            // ParseLine compares LogLevel with column 3 and MonitorName with column 4.
            LogLevel = "DEBUG";
            MonitorName = "ResourceMonitor";
            CsvSeparator = " ";
            _systemLines = new List<TSystemLine>();
            _componentLines = new List<TComponentLine>();
            _completeLines = new List<CompleteLine>();

            // unify the thread cultures, otherwise we are confronted with dot or comma
            Thread.CurrentThread.CurrentCulture = CultureInfo.CreateSpecificCulture("en-US");
            // The culture stays set on the calling thread after this object is gone; it makes
            // double.Parse and the doubles written to the CSV use a period as decimal mark.
            Thread.CurrentThread.CurrentUICulture = CultureInfo.CreateSpecificCulture("en-US");
        }

        #region Public Properties

        public string CsvSeparator { get; set; }
        public string LogLevel { get; set; }
        public string MonitorName { get; set; }

        #endregion

        #region Public Methods

        public void Evaluate(string path)
        {
            Console.WriteLine("Reading file '{0}'", path);
            // The whole file is read into memory at once; lines failing the filters in ParseLine
            // are skipped, but a matching line with a non-numeric column 8 or 10 throws out of
            // Evaluate.
            var data = File.ReadAllLines(path);
            Console.WriteLine("Parsing...");
            foreach (var line in data)
            {
                ParseLine(line);
            }
            Console.WriteLine("Parsing Done");
            // The table is built only after every line is parsed, because each row needs the full
            // set of component names.
            MakeTable();
        }

        public void EvaluateLastLogFile(string logDir)
        {
            // Takes the last folder in logDir matching the six-'?' pattern in sorted order, then
            // the last *.log file in it; Last throws InvalidOperationException when either search
            // finds nothing.
            var lastDir =
                Directory.GetDirectories(logDir, "??????")
                         .OrderBy(x => x)
                         .Last();
            var lastFile =
                Directory.GetFiles(lastDir, "*.log")
                         .OrderBy(x => x)
                         .Last();

            Evaluate(lastFile);
        }

        public void WriteCsv(string path)
        {
            var directory = Path.GetDirectoryName(path);
            // A bare file name yields an empty directory, so nothing is created and the file is
            // written relative to the working directory.
            if (!string.IsNullOrEmpty(directory))
            {
                Directory.CreateDirectory(directory);
            }
            var file = new StreamWriter(path);
            // Rows follow the order of _systemLines, i.e. file order; each holds time, bytes,
            // relative memory, then one value per component.
            foreach (var line in _completeLines)
            {
                WriteCsvLine(file, line);
            }

            file.Close();
            Console.WriteLine("Writing csv file to {0}", path);
        }

        public void WriteGnuplot(string outputDirectory, string prefix)
        {
            Directory.CreateDirectory(outputDirectory);
            var filename = Path.Combine(outputDirectory, $"{prefix}.gnuplot");
            var file = new StreamWriter(filename);
            var csvFilename = Path.Combine(outputDirectory, $"{prefix}.csv");
            file.WriteLine("set yrange[0:2.0]");
            // Column 3 of the CSV is MemoryRelative. Index 0 is read for the title, so at least
            // one row must exist; MaxMemoryBytes is the same on every row, e.g. 1500000000 bytes
            // shows as 1.5 GB.
            file.WriteLine("plot '{0}' us 1:3 w lines title \"Relative memory usage, maximum {1} GB\"", csvFilename,
                           _completeLines[0].MaxMemoryBytes * 1e-9);
            var replot = false;
            // Component columns start at 4, after time, bytes and relative memory; Keys enumerate
            // in the same order as the Values WriteCsvLine writes, so column 4 is the first name
            // in sorted order.
            var column = 4;
            foreach (var name in _completeLines[0].ComponentProgress.Keys)
            {
                file.WriteLine("{0} '{1}' us 1:{2} w lines title \"{3}\"", replot ? "plot" : "replot", csvFilename,
                               column, name);
                replot = false;
                column++;
            }

            file.Close();
            Console.WriteLine("Writing gnuplot file to {0}", filename);
            // The CSV goes to the same path the script references, written after the script file
            // is closed.
            WriteCsv(csvFilename);
        }

        #endregion

        #region Private Properties

        private List<CompleteLine> _completeLines;
        private List<TComponentLine> _componentLines;
        private List<TSystemLine> _systemLines;

        #endregion

        #region Private Methods

        /// <summary>
        /// Every row gets a fresh dictionary with all names at 0.0, so a component without a sample
        /// at that counter value shows 0 and all rows have the same columns; duplicate names would
        /// make Add throw, which Distinct in MakeTable prevents.
        /// </summary>
        private Dictionary<string, double> CreateEmptyDict(IEnumerable<string> componentNames)
        {
            var dict = new Dictionary<string, double>();
            foreach (var name in componentNames)
            {
                dict.Add(name, 0.0);
            }

            return dict;
        }

        private void MakeTable()
        {
            var allNames = from x in _componentLines select x.Name;
            // The names are collected over the whole log, made distinct and sorted; the deferred
            // query is evaluated again for each row.
            var names = allNames.Distinct().OrderBy(x => x);

            foreach (var system in _systemLines)
            {
                var compProgress = CreateEmptyDict(names);
                // Rows are joined by equal counter value, and each row scans every component
                // sample. If one counter value has two samples for a name, the later one in file
                // order wins.
                var thisComponentLines = from x in _componentLines where x.Time == system.Time select x;
                foreach (var comp in thisComponentLines)
                {
                    compProgress[comp.Name] = comp.Progress;
                }

                _completeLines.Add(new CompleteLine(system.Time, compProgress, system.MemoryBytes));
            }

            // The maximum is taken over all rows; e.g. 200 bytes with a maximum of 400 gives
            // MemoryRelative 0.5, and the peak row gets 1.0.
            var maxBytes = _completeLines.Count > 0 ? _completeLines.Max(x => x.MemoryBytes) : 0;
            if (_completeLines.Count > 0)
            {
                foreach (var line in _completeLines)
                {
                    line.MemoryRelative = 1.0 * line.MemoryBytes / maxBytes;
                    line.MaxMemoryBytes = maxBytes;
                }
            }
        }

        private void ParseComponentLine(string[] columns)
        {
            TComponentLine newLine;
            // Column 8 holds the counter, 9 the component name and 10 the progress; commas are
            // turned into periods so either decimal mark parses under the en-US culture.
            newLine.Time = long.Parse(columns[8]);
            newLine.Name = columns[9];
            newLine.Progress = double.Parse(columns[10].Replace(',', '.'));
            _componentLines.Add(newLine);
        }

        private void ParseLine(string line)
        {
            // take out the unnecessary strings
            var columns = line.Split(' ');
            // With fewer than 11 tokens column 10 cannot exist, so the line is dropped silently;
            // splitting on single spaces means repeated spaces add empty tokens and shift the
            // indexes.
            if (columns.Length < 11)
            {
                return;
            }

            // check log level
            if (columns[3] != LogLevel)
            {
                return;
            }

            // check monitor name
            if (columns[4] != MonitorName)
            {
                return;
            }

            // what kind of line are we looking at?
            switch (columns[6])
            {
                case "total":
                    ParseSystemLine(columns);
                    break;
                case "component":
                    ParseComponentLine(columns);
                    break;
                default:
                    // Lines that pass the level and name filters but carry another kind are
                    // reported and skipped.
                    Console.WriteLine("Unknown line format: {0}", line);
                    break;
            }
        }

        private void ParseSystemLine(string[] columns)
        {
            TSystemLine newLine;
            newLine.Time = long.Parse(columns[8]);
            // long.Parse rejects a decimal point here, so column 10 of a "total" line must be a
            // whole number.
            newLine.MemoryBytes = long.Parse(columns[10]);
            _systemLines.Add(newLine);
        }

        private void WriteCsvLine(StreamWriter file, CompleteLine line)
        {
            var sb = new StringBuilder();
            // Values are formatted with the current thread culture, which the constructor set to
            // en-US, so doubles use periods.
            sb.Append(line.Time);
            sb.Append(CsvSeparator);
            sb.Append(line.MemoryBytes);
            sb.Append(CsvSeparator);
            sb.Append(line.MemoryRelative);
            foreach (var progress in line.ComponentProgress.Values)
            {
                sb.Append(CsvSeparator);
                sb.Append(progress);
            }

            file.WriteLine(sb.ToString());
        }

        #endregion
    }
}
