using System;
using Evvovik.Phobos.Common;
namespace Evvovik.DPEvaluation.DIN6868.Configuration
{
    /// <summary>
    /// Provides function within the step to create the default parameter values for given parameter classes so that we do not need access to this data from the UI and DB.
    /// </summary>
    public interface IQualityParameterDefaults
    {
        /// <summary>
        /// Default parameter for IsoCenterDose
        /// </summary>
        Func<ParamBaseClass> IsoCenterDose { get; }
        /// <summary>
        /// Default parameter for DoseReproducibility
        /// </summary>
        Func<ParamBaseClass> DoseReproducibility { get; }
        /// <summary>
        /// Default parameter for DoseConstancy
        /// </summary>
        Func<ParamBaseClass> DoseConstancy { get; }
        /// <summary>
        /// Default parameter for ContrastToNoiseRatio
        /// </summary>
        Func<ParamBaseClass> ContrastToNoiseRatio { get; }
        /// <summary>
        /// Default parameter for ModulationTransferFunction10
        /// </summary>
        Func<ParamBaseClass> ModulationTransferFunction10 { get; }
        /// <summary>
        /// Default parameter for ModulationTransferFunction50
        /// </summary>
        Func<ParamBaseClass> ModulationTransferFunction50 { get; }
        /// <summary>
        /// Default parameter for SpatialResolution
        /// </summary>
        Func<ParamBaseClass> SpatialResolution { get; }
        /// <summary>
        /// Default parameter for Homogeneity
        /// </summary>
        Func<ParamBaseClass> Homogeneity { get; }
        /// <summary>
        /// Default parameter for QualityIndicator
        /// </summary>
        Func<ParamBaseClass> QualityIndicator { get; }
    }
}
