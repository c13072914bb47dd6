using System;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DPEvaluation.Common.Logging;
using Evvovik.DPEvaluation.DIN6868.Steps;
using Evvovik.DPEvaluation.Shared.IO;
using Evvovik.Phobos.Common.DefinitionTypes;
using Evvovik.Phobos.Common.Results;

namespace Evvovik.DPEvaluation
{
    /// <summary>
    /// More convenient interface for <see cref="IEvaluationModule"/> to be used in MATE tests.
    /// </summary>
    public interface IEvaluationModuleConvenience
    {
        /// <summary>
        /// Calculate the DIN Acceptance results.
        /// </summary>
        /// <param name="definition">Quality check parameter.</param>
        /// <param name="rotatedVolume">Rotated 3D volume to calculate DIN evaluation steps from.</param>
        /// <param name="isoCenterDose">Already calculated dose.</param>
        /// <exception cref="ArgumentNullException">All input parameters can't be null.</exception>
        /// <exception cref="ArgumentException">Unexpected DIN PhantomSize or unexpected Volume precision or type of the volume data.</exception>
        /// <returns>DIN Acceptance results.</returns>
        DIN3DEvalResult CalculateDIN6868AcceptanceResult(QualityCheckDefinition definition,
            IVolumeWithMetaData rotatedVolume, double isoCenterDose);

        /// <summary>
        /// Calculate the DIN Monthly Constancy results.
        /// </summary>
        /// <param name="definition">Quality check parameter.</param>
        /// <param name="rotatedVolume">Rotated 3D volume to calculate DIN evaluation steps from.</param>
        /// <param name="previousQualityCheckResult">Already existing acceptance results for constancy.</param>
        /// <exception cref="ArgumentNullException">All input parameters can't be null.</exception>
        /// <exception cref="ArgumentException">Unexpected DIN PhantomSize or unexpected Volume precision or type of the volume data.</exception>
        /// <returns>DIN Monthly Constancy results.</returns>
        DIN3DEvalResult CalculateDIN6868MonthlyConstancyResult(QualityCheckDefinition definition,
            IVolumeWithMetaData rotatedVolume, DIN6868.Steps.AcceptanceStepsParam previousQualityCheckResult);
        /// <summary>
        /// Calculate the DIN Yearly Constancy results.
        /// </summary>
        /// <param name="definition">Quality check parameter.</param>
        /// <param name="rotatedVolume">Rotated 3D volume to calculate DIN evaluation steps from.</param>
        /// <param name="previousQualityCheckResult">Already existing acceptance results for constancy.</param>
        /// <param name="measuredDose">Already calculated dose (input paramter instead of <see cref="IProjectionInfo"/>).</param>
        /// <exception cref="ArgumentNullException">All input parameters can't be null.</exception>
        /// <exception cref="ArgumentException">Unexpected DIN PhantomSize or unexpected Volume precision or type of the volume data.</exception>
        /// <returns>DIN Yearly Constancy results.</returns>
        DIN3DEvalResult CalculateDIN6868AnnualConstancyResult(QualityCheckDefinition definition, IVolumeWithMetaData rotatedVolume, DIN6868.Steps.AcceptanceStepsParam previousQualityCheckResult, double measuredDose);
    }
}
