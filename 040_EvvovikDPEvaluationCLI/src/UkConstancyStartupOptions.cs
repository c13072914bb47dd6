/*
 * Declares the develop-mode UK constancy verb. Rotated volumes and every previous value are
 * required on the command line, and the volumes are optional.
 */
using System.Collections.Generic;
using CommandLine;
using JetBrains.Annotations;

namespace Evvovik.DPEvaluation.CLI
{
    [Verb("develop-uk-constancy", HelpText = "Starts the UK constancy check in develop mode.")]
    [UsedImplicitly]
    public sealed class UkConstancyStartupOptions : CommonMandatoryStartupOptions
    {
        [Option('r', "rotatedVolumes", Required = true, HelpText = "The rotated volumes to use.")]
        [UsedImplicitly]
        public IEnumerable<string> RotatedVolumes { get; set; }

        /// <summary>
        /// Optional here, although the acceptance verb requires it.
        /// </summary>
        [Option('v', "volumes", Required = false, HelpText = "The volumes to use.")]
        [UsedImplicitly]
        public IEnumerable<string> Volumes { get; set; }

        /// <summary>
        /// When built from a data container, each previous value below is copied from the
        /// acceptance result and stays 0.0 if that result or parameter is missing.
        /// </summary>
        [Option("prevCnr", Required = true, HelpText = "The previous CNR value.")]
        [UsedImplicitly]
        public double PreviousCnr { get; set; }

        [Option("prevMtf50", Required = true, HelpText = "The previous mtf50 value.")]
        [UsedImplicitly]
        public double PreviousMtf50 { get; set; }

        /// <summary>
        /// The three material values come from separate result parameters, each copied only when it
        /// holds a value.
        /// </summary>
        [Option("prevAir", Required = true, HelpText = "The previous material density value of air.")]
        [UsedImplicitly]
        public double PreviousMaterialAir { get; set; }

        [Option("prevPMMA", Required = true, HelpText = "The previous material density value of PMMA.")]
        [UsedImplicitly]
        public double PreviousMaterialPMMA { get; set; }

        [Option("prevPVC", Required = true, HelpText = "The previous material density value of PVC.")]
        [UsedImplicitly]
        public double PreviousMaterialPVC { get; set; }

        /// <summary>
        /// The three noise values cover three slice locations and are filled independently.
        /// </summary>
        [Option("prevNoiseAboveCenter", Required = true, HelpText = "The previous noise value at the slice location above the phantom center.")]
        [UsedImplicitly]
        public double PreviousNoiseAboveCenter { get; set; }

        [Option("prevNoiseBelowCenter", Required = true, HelpText = "The previous noise value at the slice location below the phantom center.")]
        [UsedImplicitly]
        public double PreviousNoiseBelowCenter { get; set; }

        [Option("prevNoiseBottom", Required = true, HelpText = "The previous noise value at the bottom slice location.")]
        [UsedImplicitly]
        public double PreviousNoiseBottom { get; set; }

        /// <summary>
        /// The three uniformity means are copied together from one result parameter, without a
        /// per-value check.
        /// </summary>
        [Option("prevUniAboveCenterMean", Required = true, HelpText = "The previous uniformity ROI mean at the slice location above the phantom center.")]
        [UsedImplicitly]
        public double PreviousUniformityAboveCenterMean { get; set; }

        [Option("prevUniBelowCenterMean", Required = true, HelpText = "The previous uniformity ROI mean at the slice location below the phantom center.")]
        [UsedImplicitly]
        public double PreviousUniformityBelowCenterMean { get; set; }

        [Option("prevUniBottomMean", Required = true, HelpText = "The previous uniformity ROI mean at the bottom slice location.")]
        [UsedImplicitly]
        public double PreviousUniformityBottomMean { get; set; }

    }
}
