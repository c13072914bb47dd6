/*
 * Declares the develop-mode Evvovik acceptance verb on top of the shared volume size and output
 * options.
 */
using System.Collections.Generic;
using CommandLine;
using JetBrains.Annotations;
using Evvovik.Phobos.Common.DefinitionTypes;

namespace Evvovik.DPEvaluation.CLI
{
    /// <summary>
    /// The Evvovik acceptance check needs both volumes and a projection image.
    /// </summary>
    [Verb("develop-evvovik-acceptance", HelpText = "Starts the evvovik acceptance check in develop mode.")]
    [UsedImplicitly]
    public sealed class EvvovikAcceptanceStartupOptions : CommonMandatoryStartupOptions
    {
        /// <summary>
        /// Required, like the projection image below.
        /// </summary>
        [Option('v', "volumes", Required = true, HelpText = "The volumes to use.")]
        [UsedImplicitly]
        public IEnumerable<string> Volumes { get; set; }

        /// <summary>
        /// Required here but optional in the Evvovik constancy verb.
        /// </summary>
        [Option('p', "projectionimage", Required = true, HelpText = "The projection image to use.")]
        [UsedImplicitly]
        public string ProjectionImage { get; set; }
    }
}
