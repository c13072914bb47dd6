/*
 * Declares the develop-mode Evvovik constancy verb, which needs volumes while the projection image
 * is optional.
 */
using System.Collections.Generic;
using CommandLine;
using JetBrains.Annotations;
using Evvovik.Phobos.Common.DefinitionTypes;

namespace Evvovik.DPEvaluation.CLI
{
    [Verb("develop-evvovik-constancy", HelpText = "Starts the evvovik constancy check in develop mode.")]
    [UsedImplicitly]
    public sealed class EvvovikConstancyStartupOptions : CommonMandatoryStartupOptions
    {
        [Option('v', "volumes", Required = true, HelpText = "The volumes to use.")]
        [UsedImplicitly]
        public IEnumerable<string> Volumes { get; set; }

        /// <summary>
        /// Optional, unlike in the acceptance verb, so it may be left null.
        /// </summary>
        [Option('p', "projectionimage", Required = false, HelpText = "The projection image to use.")]
        [UsedImplicitly]
        public string ProjectionImage { get; set; }
    }
}
