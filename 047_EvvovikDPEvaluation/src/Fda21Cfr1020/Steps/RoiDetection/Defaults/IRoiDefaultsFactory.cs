using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.Phobos.Common.DefinitionTypes;

namespace Evvovik.DPEvaluation.Fda21Cfr1020.Steps.RoiDetection.Defaults
{
    /// <summary>
    /// Provides predefined Regions of Interest for a specific volume (slice) size.
    /// </summary>
    public interface IRoiDefaultsFactory
    {
        /// <summary>
        /// Loads region of interest default values based on Phantom type describing max. Original slice dimension.
        /// </summary>
        /// <param name="volumeSize">Fda21Cfr1020 phantom.</param>
        /// <param name="sliceSize">Dimensions of the evaluated slice.</param>
        /// <param name="pixelSize">Dimension of one slice element.</param>
        /// <returns>VolumeSizeDependant RORs.</returns>
        IVolumeSizeDependantRois LoadDefaultsFor(VolumeSize volumeSize, IImageSize sliceSize, IPixelSize pixelSize);
    }
}
