namespace Evvovik.DPEvaluation.UkHpaRpd065.Configuration
{
    using System;

    /// <summary>
    /// Implements the <see cref="IStepsSettings"/> interface.
    /// </summary>
    public sealed class StepsSettings : IStepsSettings
    {
        /// <summary>
        /// Create new instance of <see cref="StepsSettings"/>.
        /// </summary>
        /// <param name="volumeSizeDependant">Volume dependant step settings.</param>
        /// <exception cref="ArgumentNullException">If volumeSizeDependant is null.</exception>
        public StepsSettings(IVolumeSizeDependantSettings volumeSizeDependant)
        {
            // The slice positions are derived from the same volume size, so they always match the
            // size-dependent settings.
            this.VolumeSizeDependant = volumeSizeDependant ?? throw new ArgumentNullException(nameof(volumeSizeDependant));
            this.SlicePositions = new SlicePositions(volumeSizeDependant.VolumeSize);
        }

        /// <inheritdoc cref="IStepsSettings.VolumeSizeDependant"/>
        public IVolumeSizeDependantSettings VolumeSizeDependant { get; }

        /// <inheritdoc cref="IStepsSettings.SlicePositions"/>
        public IAxialSlicePositions SlicePositions { get; }

        /// <inheritdoc cref="IStepsSettings.RenderRegionsOfInterest"/>
        public bool RenderRegionsOfInterest { get; } = true;

        /// <inheritdoc cref="IStepsSettings.MtfThreshold"/>
        public double MtfThreshold { get; } = 10;

        /// <inheritdoc cref="IStepsSettings.UseLowerEdge"/>
        public bool UseLowerEdge { get; } = true;

        /// <inheritdoc cref="IStepsSettings.CropOffsetKernelDetection"/>
        public uint CropOffsetKernelDetection { get; } = 100;

        /// <inheritdoc cref="IStepsSettings.NonAxialOffsetToKernelEdge"/>
        public double NonAxialOffsetToKernelEdge { get; } = 1;
    }
}
