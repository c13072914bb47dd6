namespace Evvovik.DPEvaluation.UkHpaRpd065.Configuration
{
    using System;
    using Phobos.Common.DefinitionTypes;

    /// <summary>
    /// Provides step parameter settings for the dedicated acceptance test
    /// </summary>
    public sealed class ConfigurationProvider : IConfigurationProvider
    {
        /// <summary>
        /// Provides the step parameters for the current test using the given volume size.
        /// </summary>
        /// <param name="volumeSize">Current <see cref="VolumeSize"/>.</param>
        /// <returns>The step parameter settings for current test for the provided volume size.</returns>
        /// <exception cref="NotSupportedException">If the <see cref="VolumeSize"/> is not valid</exception>
        public IStepsSettings GetUKStepsSettingsFor(VolumeSize volumeSize)
        {
            // The diameter equals the nominal volume size in mm. Only V170 crops pixels from each
            // side in sagittal or coronal analysis; the others crop 0.
            IVolumeSizeDependantSettings configuration;
            switch (volumeSize)
            {
                case VolumeSize.Vol_8x8:
                    {
                        configuration = new VolumeSizeDependantSettings(VolumeSize.Vol_8x8, 80, 0);
                    }
                    break;
                case VolumeSize.Vol_11x10:
                    {
                        configuration = new VolumeSizeDependantSettings(VolumeSize.Vol_11x10, 110, 0);
                    }
                    break;
                case VolumeSize.Vol_17x13:
                    {
                        configuration = new VolumeSizeDependantSettings(VolumeSize.Vol_17x13, 170, 100);
                    }
                    break;
                // Any other size is rejected here, so later steps never see unconfigured sizes.
                default: throw new NotSupportedException($"Unsupported volume size: {volumeSize}");
            }
            return new StepsSettings(configuration);
        }

        /// <summary>
        /// Provides the <see cref="IInspectionSlicePositions"/> for the different volume sizes.
        /// </summary>
        /// <param name="volumeSize">The given volume size of the phantom data set.</param>
        /// <returns>An IInspectionSlicePositions object, which contains the positions of the inspection images.</returns>
        public IInspectionSlicePositions GetInspectionSlicePositions(VolumeSize volumeSize) =>
            new SlicePositions(volumeSize);
    }
}
