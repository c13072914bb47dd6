/*
 * Runs the constancy steps on one exposure, taking an AcceptanceStepsParam as the previous result
 * alongside the settings, and returns float-typed results.
 */
using Evvovik.DPEvaluation.PhantomDIN.Steps;
using Evvovik.DPEvaluation.UkHpaRpd065.Configuration;
using System;

namespace Evvovik.DPEvaluation.UkHpaRpd065.Steps
{
    public interface IConstancySteps
    {
        ConstancyStepsResult<float> Execute<T>(IStepsExposureData<T> exposureData, AcceptanceStepsParam previousResult, IStepsSettings settings) where T : IComparable, IConvertible, IComparable<T>, IEquatable<T>, IFormattable;
    }
}
