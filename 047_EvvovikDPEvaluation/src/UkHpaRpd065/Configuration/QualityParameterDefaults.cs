/*
 * Builds, for one volume size, factories for the default specification of each image quality
 * parameter. The constructor assigns every property a lambda that creates a new ParamBaseClass, so
 * each call returns a fresh instance that a caller can change without affecting later calls. Only
 * the three material intensity lambdas use the captured volume size, and they choose a different
 * first argument for Vol_17x13 than for any other size. All other factories return the same
 * arguments whatever the volume size.
 */
namespace Evvovik.DPEvaluation.UkHpaRpd065.Configuration
{
    using System;
    using Phobos.Common;
    using Phobos.Common.DefinitionTypes;

    /// <summary>
    /// Provides default specifications for all quality parameters.
    /// </summary>
    public sealed class QualityParameterDefaults : IQualityParameterDefaults
    {
        /// <summary>
        /// Constructs the <see cref="QualityParameterDefaults"/> type.
        /// </summary>
        /// <param name="volumeSize">The <see cref="VolumeSize"/>.</param>
        public QualityParameterDefaults(VolumeSize volumeSize)
        {
            // Shared precision for the ratio, dose, MTF, noise and uniformity factories; the two
            // spatial resolution factories pass 2 instead, and the intensity factories use their
            // own constant.
            const int significantFigures = 3;

            // Dose constancy and MTF 50 repeat the argument list 0, 40, 40 as separate literals,
            // so changing it here does not carry over to them.
            this.ContrastToNoiseRatio = () =>
                new ParamBaseClass(0, 40, 40, precision: significantFigures);

            this.DoseConstancy = () =>
                new ParamBaseClass(0, 40, 40, precision: significantFigures);

            // Dose reproducibility differs from dose constancy only in its second and third
            // arguments, 10 instead of 40.
            this.DoseReproducibility = () =>
                new ParamBaseClass(0, 10, 10, precision: significantFigures);

            // MTF 10 passes 1d, 0 and positive infinity; it is the only factory whose third
            // argument is not a finite number.
            this.ModulationTransferFunction10 = () =>
                new ParamBaseClass(1d, 0, double.PositiveInfinity, precision: significantFigures);

            this.ModulationTransferFunction50 = () =>
                new ParamBaseClass(0, 40, 40, precision: significantFigures);

            // Both spatial resolution factories use a fixed precision of 2 rather than the shared
            // constant, and the sagittal/coronal variant differs in all three leading arguments
            // (18, 2.778, 2.778 versus 40, 1.25, 1.25).
            this.SpatialResolution = () =>
                new ParamBaseClass(40, 1.25, 1.25, precision: 2);

            this.SpatialResolutionSagittalCoronal = () =>
                new ParamBaseClass(18, 2.778, 2.778, precision: 2);

            // Precision for the three material intensity factories, kept separate from the shared
            // value of 3.
            const int significantFiguresIntensity = 1;

            // The captured volume size is checked on every call: Vol_17x13 gives air 900, while
            // Vol_8x8, Vol_11x10 or any other size gives 631; PMMA (1250 or 1060) and PVC (1500 or
            // 1429) follow the same pattern.
            this.IntensityAir = () =>
                new ParamBaseClass(volumeSize == VolumeSize.Vol_17x13 ? 900 : 631, 10, 10, precision: significantFiguresIntensity);

            this.IntensityPMMA = () =>
                new ParamBaseClass(volumeSize == VolumeSize.Vol_17x13 ? 1250 : 1060, 10, 10, precision: significantFiguresIntensity);

            this.IntensityPVC = () =>
                new ParamBaseClass(volumeSize == VolumeSize.Vol_17x13 ? 1500 : 1429, 10, 10, precision: significantFiguresIntensity);

            // The three noise factories share 36, 40, 40 and the three uniformity factories below
            // share 5, 20, 20; each position has its own lambda, so one position can be changed on
            // its own.
            this.NoiseQualityAboveCenter = () =>
                new ParamBaseClass(36, 40, 40, precision: significantFigures);

            this.NoiseQualityBelowCenter = () =>
                new ParamBaseClass(36, 40, 40, precision: significantFigures);

            this.NoiseQualityBottom = () =>
                new ParamBaseClass(36, 40, 40, precision: significantFigures);

            this.UniformityAboveCenter = () =>
                new ParamBaseClass(5, 20, 20, precision: significantFigures);

            this.UniformityBelowCenter = () =>
                new ParamBaseClass(5, 20, 20, precision: significantFigures);

            this.UniformityBottom = () =>
                new ParamBaseClass(5, 20, 20, precision: significantFigures);
        }

        /// <inheritdoc cref="IQualityParameterDefaults.ContrastToNoiseRatio"/>
        public Func<ParamBaseClass> ContrastToNoiseRatio { get; }

        /// <inheritdoc cref="IQualityParameterDefaults.DoseConstancy"/>
        public Func<ParamBaseClass> DoseConstancy { get; }

        /// <inheritdoc cref="IQualityParameterDefaults.DoseReproducibility"/>
        public Func<ParamBaseClass> DoseReproducibility { get; }

        /// <inheritdoc cref="IQualityParameterDefaults.ModulationTransferFunction10"/>
        public Func<ParamBaseClass> ModulationTransferFunction10 { get; }

        /// <inheritdoc cref="IQualityParameterDefaults.ModulationTransferFunction50"/>
        public Func<ParamBaseClass> ModulationTransferFunction50 { get; }

        /// <inheritdoc cref="IQualityParameterDefaults.SpatialResolution"/>
        public Func<ParamBaseClass> SpatialResolution { get; }

        /// <inheritdoc cref="IQualityParameterDefaults.SpatialResolutionSagittalCoronal"/>
        public Func<ParamBaseClass> SpatialResolutionSagittalCoronal { get; }

        /// <inheritdoc cref="IQualityParameterDefaults.IntensityAir"/>
        public Func<ParamBaseClass> IntensityAir { get; }

        /// <inheritdoc cref="IQualityParameterDefaults.IntensityPMMA"/>
        public Func<ParamBaseClass> IntensityPMMA { get; }

        /// <inheritdoc cref="IQualityParameterDefaults.IntensityPVC"/>
        public Func<ParamBaseClass> IntensityPVC { get; }

        /// <inheritdoc cref="IQualityParameterDefaults.NoiseQualityAboveCenter"/>
        public Func<ParamBaseClass> NoiseQualityAboveCenter { get; }

        /// <inheritdoc cref="IQualityParameterDefaults.NoiseQualityBelowCenter"/>
        public Func<ParamBaseClass> NoiseQualityBelowCenter { get; }

        /// <inheritdoc cref="IQualityParameterDefaults.NoiseQualityBottom"/>
        public Func<ParamBaseClass> NoiseQualityBottom { get; }

        /// <inheritdoc cref="IQualityParameterDefaults.UniformityAboveCenter"/>
        public Func<ParamBaseClass> UniformityAboveCenter { get; }

        /// <inheritdoc cref="IQualityParameterDefaults.UniformityBelowCenter"/>
        public Func<ParamBaseClass> UniformityBelowCenter { get; }

        /// <inheritdoc cref="IQualityParameterDefaults.UniformityBottom"/>
        public Func<ParamBaseClass> UniformityBottom { get; }
    }
}
