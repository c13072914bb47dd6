/*
 * Declares the develop-datacontainer verb: container paths plus optional overrides for the output
 * path, QA definition, check variant, previous result file and data subfolder. Apart from the
 * paths, every option is optional.
 */
using System.Collections.Generic;
using CommandLine;
using JetBrains.Annotations;

namespace Evvovik.DPEvaluation.CLI
{
    [Verb("develop-datacontainer", HelpText = "Extended datacontainer loading, allowing to overwrite or automatically derive options.")]
    [UsedImplicitly]
    public class DevContainerStartupOptions
    {
        [Value(0, HelpText = "The data container paths to process.", Required = true)]
        [UsedImplicitly]
        public IEnumerable<string> DataContainerPaths { get; set; }



        /// <summary>
        /// Optional here, unlike the required output option of the develop check verbs.
        /// </summary>
        [Option('o', "output", Required = false, HelpText =
            "The output path to write the results to."
            )]
        [UsedImplicitly]
        public string OutputPath { get; set; }

        /// <summary>
        /// Taken as a free-form string, so matching it to a definition is left to whatever consumes
        /// it.
        /// </summary>
        [Option('q', "qa-def", Required = false, HelpText =
            "Overwrite the quality assurance definition: DIN, UK, Evvovik, Cfr, etc."+
            " (Can cause problems if checks are not compatible)"
            )]
        [UsedImplicitly]
        public string Definition { get; set; }

        [Option('c', "check", Required = false, HelpText =
            "Overwrite the check variant: acceptance or constancy"+
            " (Can cause problems if QA definition of acceptance and constancy are different)"
            )]
        [UsedImplicitly]
        public string Check { get; set; }

        /// <summary>
        /// The parser reads a previous result file only in its constancy branches, which fits this
        /// option's help text.
        /// </summary>
        [Option('r', "prev-result", Required = false, HelpText =
            "Overwrite the previous result filepath"+
            " (only considered in combination with a constancy check)"
            )]
        [UsedImplicitly]
        public string PreviousResult { get; set; }

        /// <summary>
        /// Under this verb -s means sub-folder, while the develop check verbs use -s for the volume
        /// size.
        /// </summary>
        [Option('s', "sub-folder", Required = false, HelpText =
            "Specify a folder, where the data for quality assurance is located"+
            " (Useful, if there are multiple reconstructions inside a single datacontainer)"
            )]
        [UsedImplicitly]
        public string SubFolder { get; set; }
    }
}
