using Evvovik.Phobos.Common.DefinitionTypes;

namespace Evvovik.DPEvaluation.DIN6868.Configuration
{
    /// <summary>
    /// Volume size dependant settings.
    /// </summary>
    /// <seealso cref="Evvovik.DPEvaluation.DIN6868.Configuration.IVolumeSizeDependantSettings" />
    public sealed class VolumeSizeDependantSettings : IVolumeSizeDependantSettings
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="VolumeSizeDependantSettings" /> class.
        /// </summary>
        /// <param name="volumeSize">Acquisition volume size (in mm).</param>
        /// <param name="volumeDiameter">The acquisition volume diameter.</param>
        /// <param name="numberOfPixelsToCrop">The number of pixels to crop.</param>
        public VolumeSizeDependantSettings(VolumeSize volumeSize, double volumeDiameter, uint numberOfPixelsToCrop)
        {
            // Values are stored as given; the diameter and the crop count are not range checked.
            VolumeSize = volumeSize;
            VolumeDiameter = volumeDiameter;
            NumberOfPixelsToCrop = numberOfPixelsToCrop;
        }

        /// <summary>
        /// Gets the volume diameter.
        /// </summary>
        /// <value>
        /// The acquisition volume diameter.
        /// </value>
        public double VolumeDiameter { get; }

        /// <summary>
        /// Gets the acquisition volume size (in mm).
        /// </summary>
        /// <value>
        /// The acquisition volume size.
        /// </value>
        public VolumeSize VolumeSize { get; }

        /// <summary>
        /// Gets the number of pixels to crop.
        /// </summary>
        /// <value>
        /// The number of pixels to crop.
        /// </value>
        public uint NumberOfPixelsToCrop { get; }
    }
}
