/*
 * Declares the command-line verb for the develop-mode fda constancy check, which takes only
 * volumes in addition to the shared options.
 */
using CommandLine;
using JetBrains.Annotations;
using System.Collections.Generic;


namespace Evvovik.DPEvaluation.CLI
{
    [Verb("develop-fda-constancy", HelpText = "Starts the fda constancy check in develop mode.")]
    [UsedImplicitly]
    public sealed class CfrConstancyStartupOptions:CommonMandatoryStartupOptions
    {
        /// <summary>
        /// This option is required here, unlike the optional volume lists of the DIN and UK
        /// constancy verbs.
        /// </summary>
        [Option('v', "volumes", Required = true, HelpText = "The volumes to use.")]
        [UsedImplicitly]
        public IEnumerable<string> Volumes { get; set; }

    }
}
