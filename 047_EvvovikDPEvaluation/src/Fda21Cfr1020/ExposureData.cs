namespace Evvovik.DPEvaluation.Fda21Cfr1020
{
    using System;

    using global::Evvovik.DataProcessing.Base.Interfaces;
    using global::Evvovik.DPEvaluation.Fda21Cfr1020.Steps;
    using global::Evvovik.DPEvaluation.Shared.IO;
    using global::Evvovik.Phobos.Common.DefinitionTypes;


    /// <summary>
    /// Implements the <see cref="IStepsExposureData"/> interface
    /// </summary>
    public sealed class ExposureData : IStepsExposureData
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ExposureData"/> class.
        /// </summary>
        /// <param name="volumeSize">Size of the volume.</param>
        /// <param name="volume">The reconstructed volume.</param>
        /// <param name="metaData">The meta data cache.</param>
        /// <exception cref="ArgumentNullException">
        /// Will be thrown if <paramref name="volume"/> or <paramref name="metaData"/> is <c>null</c>.
        /// </exception>
        public ExposureData(
            VolumeSize volumeSize,
            IVolume<ushort> volume,
            IMetaDataCache metaData)
        {
            // VolumeSize is stored without checking it against the volume's dimensions. It selects
            // the settings and limits used downstream.
            this.VolumeSize = volumeSize;
            // Volume and metadata are required, while volumeSize, being an enum, can take any
            // value.
            this.Volume = volume ?? throw new ArgumentNullException(nameof(volume));
            this.MetaData = metaData ?? throw new ArgumentNullException(nameof(metaData));
        }

        /// <summary>
        /// Gets the size of the volume.
        /// </summary>
        /// <value>
        /// The size of the volume.
        /// </value>
        public VolumeSize VolumeSize { get; }

        /// <summary>
        /// Gets the volume
        /// </summary>
        /// <value>
        /// The volume.
        /// </value>
        public IVolume<ushort> Volume { get; }

        /// <summary>
        /// Gets the meta data cache.
        /// </summary>
        /// <value>
        /// The meta data cache.
        /// </value>
        public IMetaDataCache MetaData { get; }
    }
}
