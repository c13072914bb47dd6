/*
 * Declares the develop-mode DIN constancy verb; only the rotated volumes are required, and the
 * previous values compared against are optional doubles.
 */
using CommandLine;
using JetBrains.Annotations;
using Evvovik.Phobos.Common.DefinitionTypes;

namespace Evvovik.DPEvaluation.CLI
{
    [Verb("develop-din-constancy", HelpText = "Starts the din constancy check in develop mode.")]
    [UsedImplicitly]
    public sealed class DinConstancyStartupOptions : CommonMandatoryStartupOptions
    {
        [Option('p', "projectionimage", Required = false, HelpText = "The projection image to use.")]
        [UsedImplicitly]
        public string ProjectionImage { get; set; }

        [Option('r', "rotatedVolumes", Required = true, HelpText = "The rotated volumes to use.")]
        [UsedImplicitly]
        public System.Collections.Generic.IEnumerable<string> RotatedVolumes { get; set; }

        [Option('v', "volumes", Required = false, HelpText = "The volumes to use.")]
        [UsedImplicitly]
        public System.Collections.Generic.IEnumerable<string> Volumes { get; set; }

        /// <summary>
        /// Optional, so it is 0.0 when omitted, which also happens when no previous dose
        /// reproducibility value exists.
        /// </summary>
        [Option('d', "meanDose", Required = false, HelpText = "The measured mean dose.")]
        [UsedImplicitly]
        public double DoseMeasurement { get; set; }

        /// <summary>
        /// The previous values below default to 0.0 both when omitted here and when the acceptance
        /// result lacks them.
        /// </summary>
        [Option("prevDoseRepro", Required = false, HelpText = "The previous dose reproducibility value.")]
        [UsedImplicitly]
        public double PreviousDoseReproducibilityValue { get; set; }

        [Option("prevMtf50", Required = false, HelpText = "The previous mtf50 value.")]
        [UsedImplicitly]
        public double PreviousMtf50 { get; set; }

        [Option("prevCnr", Required = false, HelpText = "The previous cnr value.")]
        [UsedImplicitly]
        public double PreviousCnr { get; set; }
    }
}
