using Evvovik.DPEvaluation.Common.Logging;
using Evvovik.DPEvaluation.Fda21Cfr1020.Summary;
using Evvovik.DPEvaluation.Fda21Cfr1020.Configuration;
using Evvovik.DPEvaluation.Fda21Cfr1020.InspectionImages;
using Evvovik.DPEvaluation.Fda21Cfr1020.Steps.ContrastScaleAndNoise;
using Evvovik.DPEvaluation.Fda21Cfr1020.Steps.MeanReferenceMaterial;
using Evvovik.DPEvaluation.Fda21Cfr1020.Steps.RoiDetection;
using Evvovik.DPEvaluation.Fda21Cfr1020.Steps.RoiDetection.Defaults;
using Evvovik.DPEvaluation.PhantomEvvovik.Steps.ModulationTransferFunction;
using Evvovik.DPEvaluation.PhantomEvvovik.Steps.SagittalSlicing;

namespace Evvovik.DPEvaluation.Fda21Cfr1020.Steps
{
    /// <summary>
    /// All required 21CFR1020 steps.
    /// </summary>
    public interface I21CFR1020Steps
    {
        /// <summary>
        /// Execute 21CFR1020 steps sequential.
        /// </summary>
        /// <param name="exposureData">Input 21CFR1020 exposure data.</param>
        /// <param name="settings">21CFR1020 settings.</param>
        Fda21Cfr1020StepsResult Execute(IStepsExposureData exposureData, IStepsSettings settings);
    }
}
