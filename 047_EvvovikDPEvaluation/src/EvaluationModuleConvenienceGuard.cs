using System;
using Evvovik.DPEvaluation;
using Evvovik.DPEvaluation.Common.Logging;
using Evvovik.DPEvaluation.DIN6868.Steps;
using Evvovik.DPEvaluation.Shared.IO;
using Evvovik.Phobos.Common;
using Evvovik.Phobos.Common.DefinitionTypes;
using Evvovik.Phobos.Common.ExceptionHandling;
using Evvovik.Phobos.Common.Results;

namespace Evvovik.DPEvaluation
{
    /// <summary>
    /// Decorator over another IEvaluationModuleConvenience that lets StatusCodeException through
    /// untouched and wraps every other exception in TechnicalDin6868Exception, so callers see
    /// either a functional status or a single technical failure type.
    /// </summary>
    public sealed class EvaluationModuleConvenienceGuard : IEvaluationModuleConvenience
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EvaluationModuleConvenienceGuard"/> class.
        /// Uses DPEvaluation as default evaluation module. Uses a guard to wrap non-functional exceptions.
        /// </summary>
        /// <param name="infrastructure">The infrastructure.</param>
        public EvaluationModuleConvenienceGuard(Infrastructure infrastructure)
        {
            // No null check here, unlike the other constructor; whatever DPEvaluation does with a
            // null infrastructure decides the outcome.
            EvaluationModule = new DPEvaluation(infrastructure);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EvaluationModuleConvenienceGuard"/> class.
        /// Uses a guard to wrap non-functional exceptions.
        /// </summary>
        /// <param name="evaluationModule">The evaluation module to guard.</param>
        public EvaluationModuleConvenienceGuard(IEvaluationModuleConvenience evaluationModule)
        {
            // Rejecting null at construction keeps every later call from failing with a
            // NullReferenceException that would then be wrapped as a technical error.
            EvaluationModule = evaluationModule ?? throw new ArgumentNullException(nameof(evaluationModule));
        }

        private IEvaluationModuleConvenience EvaluationModule { get; }

        /// <summary>
        /// Calculates the DIN6868 acceptance result.
        /// </summary>
        /// <param name="definition">The definition.</param>
        /// <param name="rotatedVolume"></param>
        /// <param name="isoCenterDose"></param>
        /// <returns></returns>
        public DIN3DEvalResult CalculateDIN6868AcceptanceResult(
            QualityCheckDefinition definition,
            IVolumeWithMetaData rotatedVolume,
            double isoCenterDose)
        {
            // The catch order matters: StatusCodeException must come before the general Exception
            // clause, or it would be wrapped too.
            try
            {
                return EvaluationModule.CalculateDIN6868AcceptanceResult(definition, rotatedVolume, isoCenterDose);
            }
            catch (StatusCodeException)
            {
                // A bare throw keeps the original stack trace; StatusCodeException carries a
                // functional result and must reach the caller unchanged.
                throw;
            }
            catch (Exception ex)
            {
                // The original exception becomes the inner exception, so its cause and stack stay
                // available to logging.
                throw new TechnicalDin6868Exception("Unknown DIN6868 acceptance check exception", ex);
            }
        }

        /// <summary>
        /// Calculates the DIN6868 monthly constancy result.
        /// </summary>
        /// <param name="definition">The definition.</param>
        /// <param name="rotatedVolume"></param>
        /// <param name="previousQualityCheckResult">The result of the previous quality check.</param>
        /// <returns>Result of quality check</returns>
        public DIN3DEvalResult CalculateDIN6868MonthlyConstancyResult(
            QualityCheckDefinition definition,
            IVolumeWithMetaData rotatedVolume,
            AcceptanceStepsParam previousQualityCheckResult)
        {
            try
            {
                return EvaluationModule.CalculateDIN6868MonthlyConstancyResult(definition, rotatedVolume, previousQualityCheckResult);
            }
            catch (StatusCodeException)
            {
                throw;
            }
            catch (Exception ex)
            {
                // Monthly and annual checks share this message, so only the stack trace of the
                // inner exception tells them apart.
                throw new TechnicalDin6868Exception("Unknown DIN6868 constancy check exception", ex);
            }
        }

        /// <summary>
        /// Calculates the DIN6868 annual constancy result.
        /// </summary>
        /// <param name="definition">The definition.</param>
        /// <param name="rotatedVolume"></param>
        /// <param name="previousQualityCheckResult">The result of the previous quality check.</param>
        /// <param name="measuredDose"></param>
        /// <returns>Result of quality check</returns>
        public DIN3DEvalResult CalculateDIN6868AnnualConstancyResult(
            QualityCheckDefinition definition,
            IVolumeWithMetaData rotatedVolume,
            AcceptanceStepsParam previousQualityCheckResult,
            double measuredDose)
        {
            try
            {
                return EvaluationModule.CalculateDIN6868AnnualConstancyResult(definition, rotatedVolume, previousQualityCheckResult, measuredDose);
            }
            catch (StatusCodeException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new TechnicalDin6868Exception("Unknown DIN6868 constancy check exception", ex);
            }
        }
    }
}
