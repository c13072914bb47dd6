using System;
using Evvovik.DPEvaluation.Common.Logging;
using Evvovik.DPEvaluation.DIN6868.Configuration;
using Evvovik.DPEvaluation.DIN6868.InspectionImages;
using Evvovik.DPEvaluation.DIN6868.Steps.AcceptanceIndicator;
using Evvovik.DPEvaluation.DIN6868.Steps.AxialSlicing;
using Evvovik.DPEvaluation.DIN6868.Steps.Homogeneity;
using Evvovik.DPEvaluation.PhantomDIN.Steps;
using Evvovik.DPEvaluation.PhantomDIN.Steps.ContrastToNoiseRatio;
using Evvovik.DPEvaluation.PhantomDIN.Steps.ModulationTransferFunction;
using Evvovik.DPEvaluation.PhantomDIN.Steps.RoiDetection;
using Evvovik.Phobos.Common.DefinitionTypes;

namespace Evvovik.DPEvaluation.DIN6868.Steps
{
    /// <summary>
    /// All required steps for the DIN acceptance test (Abnahme).
    /// </summary>
    public interface IAcceptanceSteps
    {
        /// <summary>
        /// Execute DIN acceptance steps sequential (and perform the Evaluation).
        /// </summary>
        /// <typeparam name="T">Volume precision. Either uint16 or float.</typeparam>
        /// <param name="exposureData">Input exposure data containing volume and projection image.</param>
        /// <param name="settings">DIN settings.</param>
        /// <returns>All required results.</returns>
        AcceptanceStepsResult<float> Execute<T>(IStepsExposureData<T> exposureData, IStepsSettings settings)
            where T : IComparable, IComparable<T>, IConvertible, IEquatable<T>, IFormattable;
    }
}
