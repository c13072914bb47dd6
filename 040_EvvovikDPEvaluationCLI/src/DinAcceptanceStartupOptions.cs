/*
 * Declares the develop-mode DIN acceptance verb, which needs a projection image, normal and
 * rotated volumes, and a measured mean dose, all required.
 */
using CommandLine;
using JetBrains.Annotations;
using Evvovik.Phobos.Common.DefinitionTypes;

namespace Evvovik.DPEvaluation.CLI
{
    [Verb("develop-din-acceptance", HelpText = "Starts the din acceptance check in develop mode.")]
    [UsedImplicitly]
    public sealed class DinAcceptanceStartupOptions : CommonMandatoryStartupOptions
    {
        [Option('p', "projectionimage", Required = true, HelpText = "The projection image to use.")]
        [UsedImplicitly]
        public string ProjectionImage { get; set; }

        [Option('r', "rotatedVolumes", Required = true, HelpText = "The rotated volumes to use.")]
        [UsedImplicitly]
        public System.Collections.Generic.IEnumerable<string> RotatedVolumes { get; set; }

        [Option('v', "volumes", Required = true, HelpText = "The volumes to use.")]
        [UsedImplicitly]
        public System.Collections.Generic.IEnumerable<string> Volumes { get; set; }

        /// <summary>
        /// When built from a data container, this value comes from the dose metadata file and is
        /// 0.0 if that file is missing or unreadable.
        /// </summary>
        [Option('d', "meanDose", Required = true, HelpText = "The measured mean dose to use by DIN6868 quality checks.")]
        [UsedImplicitly]
        public double MeanMeasuredDose { get; set; }
    }
}
