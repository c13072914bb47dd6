/*
 * Supplies factories that each build a ParamBaseClass with fixed constructor arguments for one
 * quality check; the volume size given to the constructor is captured by the closures and changes
 * only the first argument of MeanReferenceMaterial1.
 */
using System;

using Evvovik.Phobos.Common;
using Evvovik.Phobos.Common.DefinitionTypes;

namespace Evvovik.DPEvaluation.Fda21Cfr1020.Configuration
{
    /// <summary>
    /// Provides factories for the various <see cref="ParamBaseClass"/> used by the FDA evaluation.
    /// </summary>
    public sealed class QualityParameterDefaults : IQualityParameterDefaults
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="QualityParameterDefaults" /> class.
        /// </summary>
        /// <param name="volumeSize">Size of the volume.</param>
        public QualityParameterDefaults(VolumeSize volumeSize)
        {
            // Each property is a delegate rather than an instance, so every call yields a separate
            // object; callers such as ContrastScaleAndNoiseStep set Value on what they get without
            // affecting later calls.
            ContrastScaleQuality = () => new ParamBaseClass(0.00064d, 100d, double.PositiveInfinity, null, 5);
            // Vol_17x13 yields 1345 as the first argument; every other size yields 1246.
            MeanReferenceMaterial1 = () => new ParamBaseClass(volumeSize == VolumeSize.Vol_17x13 ? 1345d : 1246d, 10d, 10d, null, 3);
            MeanReferenceMaterial2 = () => new ParamBaseClass(859d, 100d, double.PositiveInfinity, null, 3);
            ModulationTransferFunction10 = () => new ParamBaseClass(1d, 0d, double.PositiveInfinity, null, 3);
            ModulationTransferFunction50 = () => new ParamBaseClass(0.7d, 0d, double.PositiveInfinity, null, 3);
            NoiseQuality = () => new ParamBaseClass(3d, 100d, 0d, null, 3);
        }

        public Func<ParamBaseClass> ContrastScaleQuality { get; }

        public Func<ParamBaseClass> MeanReferenceMaterial1 { get; }

        public Func<ParamBaseClass> MeanReferenceMaterial2 { get; }

        public Func<ParamBaseClass> ModulationTransferFunction10 { get; }

        public Func<ParamBaseClass> ModulationTransferFunction50 { get; }

        public Func<ParamBaseClass> NoiseQuality { get; }
    }
}
