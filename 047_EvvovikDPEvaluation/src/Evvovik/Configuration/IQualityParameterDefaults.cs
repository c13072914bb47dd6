/*
 * Supplies delegates for five quality parameters; each property is a Func, so callers invoke it to
 * obtain a ParamBaseClass.
 */
using Evvovik.Phobos.Common;
using System;

namespace Evvovik.DPEvaluation.Evvovik.Configuration
{
    public interface IQualityParameterDefaults
    {
        Func<ParamBaseClass> Contrast { get; }
        Func<ParamBaseClass> ModulationTransferFunction10 { get; }
        Func<ParamBaseClass> ModulationTransferFunction50 { get; }
        Func<ParamBaseClass> ProjectionImageQuality { get; }
        Func<ParamBaseClass> SignalToNoiseRatio { get; }
    }
}
