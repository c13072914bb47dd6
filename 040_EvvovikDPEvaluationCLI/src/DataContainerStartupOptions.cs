/*
 * Declares the default verb, which takes one or more data container paths as positional arguments.
 */
using System.Collections.Generic;
using CommandLine;

namespace Evvovik.DPEvaluation.CLI
{
    [Verb("datacontainer", HelpText = "Starts default operation mode where data container paths are expected.")]
    public class DataContainerStartupOptions
    {
        /// <summary>
        /// Required, so running the verb with no paths is rejected by the command-line parser.
        /// </summary>
        [Value(0, HelpText = "The data container paths to process.", Required = true)]
        public IEnumerable<string> DataContainerPaths { get; set; }
    }
}
