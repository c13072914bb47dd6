using System;
using System.Diagnostics.CodeAnalysis;
using Evvovik.Phobos.Common.DefinitionTypes;

namespace Evvovik.DPEvaluation.PhantomDIN.Steps.RoiDetection.Defaults
{
    /// <summary>
    /// Factory for creating region of interest layouts holding the default values for the given volume size.
    /// </summary>
    public sealed class RoiDefaultsFactory : IRoiDefaultsFactory
    {
        ///////////////////////////////////////////////////////////////////
        // 
        //  Public methods
        // 
        ///////////////////////////////////////////////////////////////////
        #region Public methods
        /// <summary>
        /// Loads the default regions of interest for the given volume size.
        /// </summary>
        /// <param name="volumeSize">
        /// The volume size where defaults should be loaded for.
        /// </param>
        /// <param name="volumeDiameter">
        /// Volume diameter in mm
        /// </param>
        /// <returns>
        /// The default regions of interest for the given volume size.
        /// </returns>
        [SuppressMessage(
            "StyleCopPlus.StyleCopPlusRules",
            "SP0100:AdvancedNamingRules",
            Justification = "Method signature can not be changed, because it is an interface implementation!")]
        public IVolumeSizeDependantRois LoadDefaultsFor(VolumeSize volumeSize, double volumeDiameter)
        {
            // Each volume size maps to its own default layout; the volume diameter only scales the
            // homogeneity ROIs.
            switch (volumeSize)
            {
                case VolumeSize.Vol_5x5:
                    return new RoiDefaults5x5(volumeDiameter);
                case VolumeSize.Vol_8x8:
                    return new RoiDefaults8x8(volumeDiameter);
                case VolumeSize.Vol_11x10:
                    return new RoiDefaults11x10(volumeDiameter);
                case VolumeSize.Vol_17x13:
                    return new RoiDefaults17x13(volumeDiameter);
                default:
                    // Any other volume size throws; RoiDetectionStep turns this into an invalid
                    // result.
                    throw new NotSupportedException("");

            }
        }
        #endregion
    }
}
