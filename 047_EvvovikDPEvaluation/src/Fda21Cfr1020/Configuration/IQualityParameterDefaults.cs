using System;
using Evvovik.Phobos.Common;
namespace Evvovik.DPEvaluation.Fda21Cfr1020.Configuration
{
    /// <summary>
    /// Provides function within the step to create the default parameter values for given parameter classes.
    /// </summary>
    public interface IQualityParameterDefaults
    {
        /// <summary>
        /// Default parameter for ContrastScaleQuality
        /// </summary>
        Func<ParamBaseClass> ContrastScaleQuality { get; }
        /// <summary>
        /// Default parameter for Mean Reference Material 1
        /// </summary>
        Func<ParamBaseClass> MeanReferenceMaterial1 { get; }
        /// <summary>
        /// Default parameter for Mean Reference Material 2
        /// </summary>
        Func<ParamBaseClass> MeanReferenceMaterial2 { get; }
        /// <summary>
        /// Default parameter for ModulationTransferFunction10
        /// </summary>
        Func<ParamBaseClass> ModulationTransferFunction10 { get; }
        /// <summary>
        /// Default parameter for ModulationTransferFunction50
        /// </summary>
        Func<ParamBaseClass> ModulationTransferFunction50 { get; }
        /// <summary>
        /// Default parameter for NoiseQuality
        /// </summary>
        Func<ParamBaseClass> NoiseQuality { get; }
    }
}
