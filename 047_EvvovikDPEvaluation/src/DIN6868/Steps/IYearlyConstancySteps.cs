using System;
using Evvovik.DPEvaluation.Common.Logging;
using Evvovik.DPEvaluation.DIN6868.Configuration;
using Evvovik.DPEvaluation.DIN6868.InspectionImages;
using Evvovik.DPEvaluation.DIN6868.Steps.AcceptanceIndicator;
using Evvovik.DPEvaluation.DIN6868.Steps.AxialSlicing;
using Evvovik.DPEvaluation.DIN6868.Steps.DoseConstancy;
using Evvovik.DPEvaluation.DIN6868.Steps.DoseReproducibility;
using Evvovik.DPEvaluation.DIN6868.Steps.Homogeneity;
using Evvovik.DPEvaluation.PhantomDIN.Steps;
using Evvovik.DPEvaluation.PhantomDIN.Steps.ContrastToNoiseRatio;
using Evvovik.DPEvaluation.PhantomDIN.Steps.ModulationTransferFunction;
using Evvovik.DPEvaluation.PhantomDIN.Steps.RoiDetection;
using Evvovik.Phobos.Common.DefinitionTypes;

namespace Evvovik.DPEvaluation.DIN6868.Steps
{
    /// <summary>
    /// All required steps for the DIN yearly constancy test.
    /// </summary>
    public interface IYearlyConstancySteps
    {
        /// <summary>
        /// Execute DIN yearly constancy steps sequential (and perform the Evaluation).
        /// </summary>
        /// <typeparam name="T">Volume precision. Either uint16 or float.</typeparam>
        /// <param name="exposureData">Input exposure data containing volume and projection image.</param>
        /// <param name="previousCheckResult">Previously calculated acceptance step values.</param>
        /// <param name="settings">DIN settings.</param>
        /// <returns>All required results.</returns>
        ConstancyStepsResult<float> Execute<T>(IStepsExposureData<T> exposureData, AcceptanceStepsParam previousCheckResult, IStepsSettings settings)
            where T : IComparable, IComparable<T>, IConvertible, IEquatable<T>, IFormattable;
    }
}
