using Evvovik.Phobos.Common.DefinitionTypes;

namespace Evvovik.DPEvaluation.DIN6868.Configuration
{
    /// <summary>
    /// Settings that depend on the DIN volume size.
    /// </summary>
    public interface IVolumeSizeDependantSettings
    {
        /// <summary>
        /// DIN PhantomSize.
        /// </summary>
        VolumeSize VolumeSize { get; }
        /// <summary>
        /// DIN Volume diameter.
        /// </summary>
        double VolumeDiameter { get; }
        /// <summary>
        /// Number of pixels to crop.
        /// </summary>
        uint NumberOfPixelsToCrop { get; }
    }
}
