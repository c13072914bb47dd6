/*
 * Runs the acceptance steps on one exposure with the given settings and returns float-typed
 * results; unlike the constancy steps, it takes no previous result.
 */
using Evvovik.DPEvaluation.PhantomDIN.Steps;
using Evvovik.DPEvaluation.UkHpaRpd065.Configuration;
using System;

namespace Evvovik.DPEvaluation.UkHpaRpd065.Steps
{
    public interface IAcceptanceSteps
    {
        AcceptanceStepsResult<float> Execute<T>(IStepsExposureData<T> exposureData, IStepsSettings settings) where T : IComparable, IConvertible, IComparable<T>, IEquatable<T>, IFormattable;
    }
}
