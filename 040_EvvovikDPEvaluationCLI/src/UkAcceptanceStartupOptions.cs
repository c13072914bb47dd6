/*
 * Declares the develop-mode UK acceptance verb, which requires both normal and rotated volumes and
 * takes no projection image.
 */
using System.Collections.Generic;
using CommandLine;
using JetBrains.Annotations;

namespace Evvovik.DPEvaluation.CLI
{
    [Verb("develop-uk-acceptance", HelpText = "Starts the UK acceptance check in develop mode.")]
    [UsedImplicitly]
    public sealed class UkAcceptanceStartupOptions : CommonMandatoryStartupOptions
    {
        /// <summary>
        /// Filled from rotated volume packages when options come from a data container.
        /// </summary>
        [Option('r', "rotatedVolumes", Required = true, HelpText = "The rotated volumes to use.")]
        [UsedImplicitly]
        public IEnumerable<string> RotatedVolumes { get; set; }

        [Option('v', "volumes", Required = true, HelpText = "The volumes to use.")]
        [UsedImplicitly]
        public IEnumerable<string> Volumes { get; set; }
    }
}
