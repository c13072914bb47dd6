using System;
using Evvovik.Phobos.Common.DefinitionTypes;

namespace Evvovik.DPEvaluation.DIN6868.Configuration
{
    /// <summary>
    /// An acceptance check inspections settings provider.
    /// </summary>
    /// <seealso cref="Evvovik.DPEvaluation.DIN6868.Configuration.IConfigurationProvider" />
    public sealed class ConfigurationProvider : IConfigurationProvider
    {
        /// <summary>
        /// Gets the steps settings for din 6868 inspection volume size.
        /// </summary>
        /// <param name="volumeSize">The volume size.</param>
        /// <value>
        /// The <see cref="IStepsSettings"/> for din 6868 inspection.
        /// </value>
        public IStepsSettings GetDin6868StepsSettingsFor(VolumeSize volumeSize)
        {
            // Each supported size sets a volume diameter and a pixel crop count; for example E32
            // uses diameter 170 and crops 100 pixels.
            IVolumeSizeDependantSettings volumeSizeDependant = null;

            switch (volumeSize)
            {
                case VolumeSize.Vol_5x5:
                    volumeSizeDependant = new VolumeSizeDependantSettings(volumeSize, 50, 5);
                    break;
                case VolumeSize.Vol_8x8:
                    volumeSizeDependant = new VolumeSizeDependantSettings(volumeSize, 80, 0);
                    break;
                case VolumeSize.Vol_11x10:
                    volumeSizeDependant = new VolumeSizeDependantSettings(volumeSize, 110, 0);
                    break;
                case VolumeSize.Vol_17x13:
                    volumeSizeDependant = new VolumeSizeDependantSettings(volumeSize, 170, 100);
                    break;
                default:
                    // Sizes without a case throw, so adding a volume size needs a new case here.
                    throw new NotSupportedException($"Unsupported volume size: {volumeSize}");
            }

            return new StepsSettings(volumeSizeDependant);
        }

        /// <summary>
        /// Gets the inspection slice positions.
        /// </summary>
        /// <param name="volumeSize">Volume size of the scan.</param>
        /// <returns>The <see cref="IInspectionSlicePositions"/> interface for given volume size.</returns>
        public IInspectionSlicePositions GetInspectionSlicePositions(VolumeSize volumeSize)
        {
            // Gives the same positions as the slice settings built for that size in
            // GetDin6868StepsSettingsFor.
            return new SlicePositions(volumeSize);
        }
    }
}
