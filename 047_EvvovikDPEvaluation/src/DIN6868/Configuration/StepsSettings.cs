using System;

namespace Evvovik.DPEvaluation.DIN6868.Configuration
{
    /// <summary>
    /// Acceptance check steps settings.
    /// </summary>
    /// <seealso cref="Evvovik.DPEvaluation.DIN6868.Configuration.IStepsSettings" />
    public sealed class StepsSettings : IStepsSettings
    {
        /// <summary>
        /// These geometry values are the same for every volume size; only the values set in the
        /// constructor depend on it.
        /// </summary>
        public double FocusDetectorDistance { get; } = 524;
        public double FocusRotationCenterDistance { get; } = 332.3;
        public double RadiatedDetectorWidth { get; } = 157;
        public double MtfThreshold { get; } = 10;
        public bool UseLowerEdge { get; } = true;

        /// <summary>
        /// Initializes a new instance of the <see cref="StepsSettings" /> class.
        /// </summary>
        /// <param name="volumeSizeDependant">The volume size dependant settings.</param>
        public StepsSettings(IVolumeSizeDependantSettings volumeSizeDependant)
        {
            // A null argument is rejected before it is used, since the volume size is read on the
            // next line.
            VolumeSizeDependant = volumeSizeDependant ?? throw new ArgumentNullException(nameof(volumeSizeDependant));
            // Slice positions are built from the same volume size, so they always match the volume
            // size dependant settings.
            SlicePositions = new SlicePositions(volumeSizeDependant.VolumeSize);

            // Only E17 changes these flags; every other size keeps the lower edge and disallows
            // horizontal length measurement.
            if (volumeSizeDependant.VolumeSize == Phobos.Common.DefinitionTypes.VolumeSize.Vol_5x5)
            {
                UseLowerEdge = false;
                AllowHorizontalLengthMeasurement = true;
            }
        }

        /// <summary>
        /// Gets the volume size dependant settings.
        /// </summary>
        /// <value>
        /// The volume size dependant settings.
        /// </value>
        public IVolumeSizeDependantSettings VolumeSizeDependant { get; }

        /// <summary>
        /// Gets a value indicating whether to render iso center and focal spot pixel regions of interest.
        /// </summary>
        /// <value>
        ///   <c>true</c> if regions of interest rendering feature is on.
        /// </value>
        public bool RenderRegionsOfInterest { get; }

        /// <summary>
        /// Gets the inspection dependant slice positions provider.
        /// </summary>
        /// <value>
        /// The inspection slice positions provider.
        /// </value>
        public IAxialSlicePositions SlicePositions { get; }

        /// <summary>
        /// Gets a value indicating whether horizontal line based length measurement is allowed instead of of steel ball distance.
        /// </summary>
        /// <value>
        ///   <c>true</c> if horizontal line measurement allowed; otherwise, <c>false</c>.
        /// </value>
        public bool AllowHorizontalLengthMeasurement { get; }
    }
}
