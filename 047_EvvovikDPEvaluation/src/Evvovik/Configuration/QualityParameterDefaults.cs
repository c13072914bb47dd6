namespace Evvovik.DPEvaluation.Evvovik.Configuration
{
    using System;

    using global::Evvovik.Phobos.Common;
    using global::Evvovik.Phobos.Common.DefinitionTypes;


    /// <summary>
    /// Implements the <see cref="IQualityParameterDefaults"/> interface.
    /// </summary>
    public sealed class QualityParameterDefaults : IQualityParameterDefaults
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="QualityParameterDefaults"/> class.
        /// </summary>
        /// <param name="volumeSize">The volume size.</param>
        /// <exception cref="NotSupportedException">Will be thrown if a <paramref name="volumeSize"/> is unsupported.</exception>
        public QualityParameterDefaults(VolumeSize volumeSize)
        {
            // Each property is a factory, so every call returns a new parameter with Value null.
            // Callers can set Value without affecting other results.
            this.Contrast = () => new ParamBaseClass(
                reference: 0.093,
                lowerTolerance: 50.0,
                upperTolerance: 100.0,
                value: null, 
                precision: 3);

            // The MTF limits use an infinite max, so only the lower bound restricts them.
            this.ModulationTransferFunction10 = () => new ParamBaseClass(
                reference: 1.7,
                lowerTolerance: 0.0,
                upperTolerance: double.PositiveInfinity,
                value: null, 
                precision: 3);

            this.ModulationTransferFunction50 = () => new ParamBaseClass(
                reference: 0.7,
                lowerTolerance: 0.0,
                upperTolerance: double.PositiveInfinity,
                value: null, 
                precision: 3);

            this.ProjectionImageQuality = () => new ParamBaseClass(
                reference: 14400.0,
                lowerTolerance: 15.0,
                upperTolerance: 100.0,
                value: null, 
                precision: 3);

            this.SignalToNoiseRatio = () => new ParamBaseClass(
                reference: 22.0,
                lowerTolerance: 25.0,
                upperTolerance: 100.0,
                value: null, 
                precision: 3);

            // Only the 512 and 128 volumes replace the projection limits, for example nominal
            // 22571 and min 30 instead of 14400 and 15. All other sizes keep the values set above.
            if (volumeSize == VolumeSize.Vol_11x10 || volumeSize == VolumeSize.Vol_8x8)
            {
                this.ProjectionImageQuality = () => new ParamBaseClass(
                    reference: 22571.0,
                    lowerTolerance: 30.0,
                    upperTolerance: 100.0,
                    value: null, 
                    precision: 3);
            }
        }

        /// <summary>
        /// Gets the contrast.
        /// </summary>
        /// <value>
        /// The contrast.
        /// </value>
        public Func<ParamBaseClass> Contrast { get; }

        /// <summary>
        /// Gets the modulation transfer function10.
        /// </summary>
        /// <value>
        /// The modulation transfer function10.
        /// </value>
        public Func<ParamBaseClass> ModulationTransferFunction10 { get; }

        /// <summary>
        /// Gets the modulation transfer function50.
        /// </summary>
        /// <value>
        /// The modulation transfer function50.
        /// </value>
        public Func<ParamBaseClass> ModulationTransferFunction50 { get; }

        /// <summary>
        /// Gets the projection image quality.
        /// </summary>
        /// <value>
        /// The projection image quality.
        /// </value>
        public Func<ParamBaseClass> ProjectionImageQuality { get; }

        /// <summary>
        /// Gets the signal to noise ratio.
        /// </summary>
        /// <value>
        /// The signal to noise ratio.
        /// </value>
        public Func<ParamBaseClass> SignalToNoiseRatio { get; }
    }
}
