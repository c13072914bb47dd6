using Evvovik.DataProcessing.Base.Definitions;

namespace Evvovik.DataProcessing.Base.Interfaces
{
    /// <summary>
    /// OPG image
    /// </summary>
    /// <typeparam name="T">Generic paramater, pixel type of OPG image</typeparam>
    public interface IOPGImage<T> : IReconstructedImage<T>
    {
        /// <summary>
        /// Translation correction factor (between 0.9 and 1.1) derived from the autofocus run.
        /// Only set by outputs of PreProcessing pipeline (which includes Autofocus)
        /// </summary>
        double AutoCorrFactorX { get; set; }

        /// <summary>
        /// Translation correction factor (between 0.9 and 1.9) derived from the autofocus run.
        /// Only set by outputs of PreProcessing pipeline (which includes Autofocus)
        /// </summary>
        double AutoCorrFactorY { get; set; }

        /// <summary>
        /// Flag that is set depending on the existence of an Autofocus
        /// Only set by outputs of PreProcessing pipeline (which includes Autofocus)
        /// </summary>
        bool IsAutoFocus { get; set; }

        /// <summary>
        /// Flags set by the pipeline stages that build the OPG image.
        /// </summary>
        bool IsConstantProjectionRatio { get; set; }

        bool IsGapImage { get; set; }

        /// <summary>
        /// Flag that is set by Autofocus to define the most important layer (henceforth it is also called 'Focus layer', 'core layer'
        /// or 'average layer').
        /// </summary>
        bool IsReferenceLayer { get; set; }

        /// <summary>
        /// Gets or sets the LRDescriptionType. 
        /// Left/right indicator only for use in rendering workflow.
        /// </summary>
        LRDescriptionType LRDescription { get; set; }
    }
}
