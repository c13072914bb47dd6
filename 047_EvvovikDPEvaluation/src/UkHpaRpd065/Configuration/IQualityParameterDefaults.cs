/*
 * Supplies delegates for sixteen quality parameters; callers invoke each Func to obtain a
 * ParamBaseClass.
 */
using Evvovik.Phobos.Common;
using System;

namespace Evvovik.DPEvaluation.UkHpaRpd065.Configuration
{
    public interface IQualityParameterDefaults
    {
        Func<ParamBaseClass> ContrastToNoiseRatio { get; }
        Func<ParamBaseClass> DoseConstancy { get; }
        Func<ParamBaseClass> DoseReproducibility { get; }
        Func<ParamBaseClass> ModulationTransferFunction10 { get; }
        Func<ParamBaseClass> ModulationTransferFunction50 { get; }
        Func<ParamBaseClass> SpatialResolution { get; }
        Func<ParamBaseClass> SpatialResolutionSagittalCoronal { get; }
        /// <summary>
        /// Provides one delegate per material region passed to IMaterialIntensityStep: air, PMMA
        /// and PVC.
        /// </summary>
        Func<ParamBaseClass> IntensityAir { get; }
        Func<ParamBaseClass> IntensityPMMA { get; }
        Func<ParamBaseClass> IntensityPVC { get; }
        /// <summary>
        /// Noise and uniformity each get three delegates, one per slice that IImageNoiseStep and
        /// IUniformityStep receive: above center, below center and bottom.
        /// </summary>
        Func<ParamBaseClass> NoiseQualityAboveCenter { get; }
        Func<ParamBaseClass> NoiseQualityBelowCenter { get; }
        Func<ParamBaseClass> NoiseQualityBottom { get; }
        Func<ParamBaseClass> UniformityAboveCenter { get; }
        Func<ParamBaseClass> UniformityBelowCenter { get; }
        Func<ParamBaseClass> UniformityBottom { get; }
    }
}
