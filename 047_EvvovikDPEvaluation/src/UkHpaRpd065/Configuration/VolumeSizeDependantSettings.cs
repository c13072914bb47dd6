namespace Evvovik.DPEvaluation.UkHpaRpd065.Configuration
{
    using Phobos.Common.DefinitionTypes;

    /// <summary>
    /// Implements <see cref="IVolumeSizeDependantSettings"/> interface.
    /// </summary>
    public sealed class VolumeSizeDependantSettings : IVolumeSizeDependantSettings
    {
        /// <summary>
        /// Parametrizes a new instance of <see cref="VolumeSizeDependantSettings"/>.
        /// </summary>
        /// <param name="volumeSize"><see cref="VolumeSize"/> in mm to test.</param>
        /// <param name="volumeDiameter">Diameter of the volume.</param>
        /// <param name="numberOfPixelsToCrop">Number of pixels to crop from each side when analysing the sagittal or coronal images.</param>
        public VolumeSizeDependantSettings(VolumeSize volumeSize, double volumeDiameter, uint numberOfPixelsToCrop)
        {
            // Values are stored as given without checks. ConfigurationProvider only builds the
            // pairs 80/0, 110/0 and 170/100.
            this.VolumeSize = volumeSize;
            this.VolumeDiameter = volumeDiameter;
            this.NumberOfPixelsToCrop = numberOfPixelsToCrop;
        }

        /// <inheritdoc cref="IVolumeSizeDependantSettings.VolumeSize"/>
        public VolumeSize VolumeSize { get; }

        /// <inheritdoc cref="IVolumeSizeDependantSettings.VolumeDiameter"/>
        public double VolumeDiameter { get; }

        /// <inheritdoc cref="IVolumeSizeDependantSettings.NumberOfPixelsToCrop"/>
        public uint NumberOfPixelsToCrop { get; }
    }
}
