/*
 * Abstract base holding the two options that every develop check verb shares: the volume size and
 * the output path.
 */
using CommandLine;
using JetBrains.Annotations;
using Evvovik.Phobos.Common.DefinitionTypes;

namespace Evvovik.DPEvaluation.CLI
{
    public abstract class CommonMandatoryStartupOptions
    {
        /// <summary>
        /// The value is parsed into the VolumeSize enum, so it must match one of its member names.
        /// </summary>
        [Option('s', "volumeSize", Required = true, HelpText =
            "The volume size to perform the quality check for ( Vol_11x10, Vol_17x13, ...).")]
        [UsedImplicitly]
        public VolumeSize VolumeSize { get; set; }



        /// <summary>
        /// When options come from a data container, the parser sets this to the container path.
        /// </summary>
        [Option('o', "output", Required = true, HelpText =
            "The output path to write the results to.")]
        [UsedImplicitly]
        public string OutputPath { get; set; }
    }
}
