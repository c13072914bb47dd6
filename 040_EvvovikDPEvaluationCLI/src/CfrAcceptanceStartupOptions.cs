/*
 * Declares the command-line verb and input volume list for the develop-mode fda acceptance check.
 */
using CommandLine;
using JetBrains.Annotations;


namespace Evvovik.DPEvaluation.CLI
{
    [Verb("develop-fda-acceptance", HelpText = "Starts the fda acceptance check in develop mode.")]
    [UsedImplicitly]
    public sealed class CfrAcceptanceStartupOptions:CommonMandatoryStartupOptions
    {
        /// <summary>
        /// The only input is the normal volume list, with no projection image or rotated volumes.
        /// </summary>
        [Option('v', "volumes", Required = true, HelpText = "The volumes to use.")]
        [UsedImplicitly]
        public System.Collections.Generic.IEnumerable<string> Volumes { get; set; }

    }
}
