using System;
using Evvovik.DataProcessing.Base.Interfaces;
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
    /// Same guard pattern as EvaluationModuleConvenienceGuard, but over the full IEvaluationModule;
    /// each standard wraps into its own technical exception type (21CFR1020, DIN6868, Evvovik, UK).
    /// </summary>
    public sealed class EvaluationModuleGuard : IEvaluationModule
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EvaluationModuleGuard"/> class.
        /// Uses DPEvaluation as default evaluation module. Uses a guard to wrap non-functional exceptions.
        /// </summary>
        /// <param name="infrastructure">The infrastructure.</param>
        public EvaluationModuleGuard(Infrastructure infrastructure)
        {
            EvaluationModule = new DPEvaluation(infrastructure);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EvaluationModuleGuard"/> class.
        /// Uses a guard to wrap non-functional exceptions.
        /// </summary>
        /// <param name="evaluationModule">The evaluation module to guard.</param>
        public EvaluationModuleGuard(IEvaluationModule evaluationModule)
        {
            // Rejecting null here means a misconfigured guard fails at construction instead of on
            // the first check.
            EvaluationModule = evaluationModule ?? throw new ArgumentNullException(nameof(evaluationModule));
        }

        private IEvaluationModule EvaluationModule { get; }

        /// <summary>
        /// Calculates 21cfr1020 acceptance result.
        /// </summary>
        /// <param name="definition">The definition.</param>
        /// <param name="volume">The volume.</param>
        /// <returns>
        /// Result of quality check
        /// </returns>
        public Cfr3DEvalResults Calculate21CFR1020AcceptanceResult(
            QualityCheckDefinition definition,
            IVolumeWithMetaData volume)
        {
            // StatusCodeException is caught first and rethrown; every other exception, including
            // argument errors from the wrapped module, becomes Technical21CFR1020Exception.
            try
            {
                return EvaluationModule.Calculate21CFR1020AcceptanceResult(definition, volume);
            }
            catch (StatusCodeException)
            {
                // A bare throw keeps the stack trace of the functional status exception.
                throw;
            }
            catch (Exception ex)
            {
                throw new Technical21CFR1020Exception("Unknown 21CFR1020 acceptance check exception", ex);
            }
        }

        /// <summary>
        /// Calculates the 21 CFR 1020 constancy result.
        /// </summary>
        /// <param name="definition">The definition.</param>
        /// <param name="volume">The volume.</param>
        /// <returns>
        /// Result of quality check
        /// </returns>
        public Cfr3DEvalResults Calculate21CFR1020ConstancyResult(
            QualityCheckDefinition definition,
            IVolumeWithMetaData volume)
        {
            try
            {
                return EvaluationModule.Calculate21CFR1020ConstancyResult(definition, volume);
            }
            catch (StatusCodeException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new Technical21CFR1020Exception("Unknown 21CFR1020 constancy check exception", ex);
            }
        }

        /// <summary>
        /// Calculates the DIN6868 acceptance result.
        /// </summary>
        /// <param name="definition">The definition.</param>
        /// <param name="originalVolume">The original volume.</param>
        /// <param name="rotatedVolume"></param>
        /// <param name="projectionImage">The projection image.</param>
        /// <param name="isoCenterDose"></param>
        /// <returns>Result of quality check</returns>
        public DIN3DEvalResult CalculateDIN6868AcceptanceResult(
            QualityCheckDefinition definition,
            IVolumeWithMetaData originalVolume,
            IVolumeWithMetaData rotatedVolume,
            IProjectionInfo projectionImage,
            double isoCenterDose)
        {
            // Any failure other than a StatusCodeException surfaces as TechnicalDin6868Exception
            // with the original as its inner exception.
            try
            {
                return EvaluationModule.CalculateDIN6868AcceptanceResult(definition, originalVolume, rotatedVolume, projectionImage, isoCenterDose);
            }
            catch (StatusCodeException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new TechnicalDin6868Exception("Unknown DIN6868 acceptance check exception", ex);
            }
        }

        /// <summary>
        /// Calculates the DIN6868 monthly constancy result.
        /// </summary>
        /// <param name="definition">The definition.</param>
        /// <param name="originalVolume">The original volume.</param>
        /// <param name="rotatedVolume"></param>
        /// <param name="projectionImage">The projection image.</param>
        /// <param name="previousQualityCheckResult">The result of the previous quality check.</param>
        /// <returns>Result of quality check</returns>
        public DIN3DEvalResult CalculateDIN6868MonthlyConstancyResult(
            QualityCheckDefinition definition,
            IVolumeWithMetaData originalVolume,
            IVolumeWithMetaData rotatedVolume,
            IProjectionInfo projectionImage,
            AcceptanceStepsParam previousQualityCheckResult)
        {
            try
            {
                return EvaluationModule.CalculateDIN6868MonthlyConstancyResult(definition, originalVolume, rotatedVolume, projectionImage, previousQualityCheckResult);
            }
            catch (StatusCodeException)
            {
                throw;
            }
            catch (Exception ex)
            {
                // The monthly and annual DIN6868 checks use the same message; the inner exception
                // tells them apart.
                throw new TechnicalDin6868Exception("Unknown DIN6868 constancy check exception", ex);
            }
        }

        /// <summary>
        /// Calculates the DIN6868 annual constancy result.
        /// </summary>
        /// <param name="definition">The definition.</param>
        /// <param name="originalVolume">The original volume.</param>
        /// <param name="rotatedVolume"></param>
        /// <param name="projectionImage">The projection image.</param>
        /// <param name="previousQualityCheckResult">The result of the previous quality check.</param>
        /// <param name="doseMeasurement"></param>
        /// <returns>Result of quality check</returns>
        public DIN3DEvalResult CalculateDIN6868AnnualConstancyResult(
            QualityCheckDefinition definition,
            IVolumeWithMetaData originalVolume,
            IVolumeWithMetaData rotatedVolume,
            IProjectionInfo projectionImage,
            AcceptanceStepsParam previousQualityCheckResult,
            double doseMeasurement)
        {
            try
            {
                return EvaluationModule.CalculateDIN6868AnnualConstancyResult(definition, originalVolume, rotatedVolume, projectionImage, previousQualityCheckResult, doseMeasurement);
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
        
        /// <summary>
        /// Calculate acceptance result.
        /// </summary>
        /// <param name="definition"></param>
        /// <param name="volume">The volume.</param>
        /// <param name="projectionImage">The projection image.</param>
        public Evvovik3DEvalResult CalculateEvvovikAcceptanceResult(QualityCheckDefinition definition, IVolumeWithMetaData volume, IProjectionInfo projectionImage)
        {
            // The Evvovik checks wrap into TechnicalEvvovikException; the StatusCodeException
            // pass-through matches the other standards.
            try
            {
                return EvaluationModule.CalculateEvvovikAcceptanceResult(definition, volume, projectionImage);
            }
            catch (StatusCodeException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new TechnicalEvvovikException("Unknown Evvovik acceptance check exception", ex);
            }
        }

        /// <summary>
        /// Calculate constancy result.
        /// </summary>
        /// <param name="definition"></param>
        /// <param name="volume">The volume.</param>
        /// <param name="projectionImage">The projection image.</param>
        public Evvovik3DEvalResult CalculateEvvovikConstancyResult(QualityCheckDefinition definition, IVolumeWithMetaData volume, IProjectionInfo projectionImage)
        {
            try
            {
                return EvaluationModule.CalculateEvvovikConstancyResult(definition, volume, projectionImage);
            }
            catch (StatusCodeException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new TechnicalEvvovikException("Unknown Evvovik constancy check exception", ex);
            }
        }

        /// <summary>
        /// Calculates the UK acceptance result.
        /// </summary>
        /// <param name="definition">The definition.</param>
        /// <param name="originalVolume">The original volume.</param>
        /// <param name="rotatedVolume"></param>
        /// <returns>Result of quality check.</returns>
        public UK3DEvalResult CalculateUkAcceptanceResult(
            QualityCheckDefinition definition,
            IVolumeWithMetaData originalVolume,
            IVolumeWithMetaData rotatedVolume)
        {
            // The UK checks wrap into TechnicalUkException; a new standard added here should
            // follow the same two-clause pattern so callers can keep treating StatusCodeException
            // as functional.
            try
            {
                return EvaluationModule.CalculateUkAcceptanceResult(definition, originalVolume, rotatedVolume);
            }
            catch (StatusCodeException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new TechnicalUkException("Unknown UK acceptance check exception", ex);
            }
        }

        /// <summary>
        /// Calculates the UK constancy result.
        /// </summary>
        /// <param name="definition">The definition.</param>
        /// <param name="originalVolume">The original volume.</param>
        /// <param name="rotatedVolume"></param>
        /// <param name="previousResult">The result of the previous quality check.</param>
        /// <returns>Result of quality check.</returns>
        public UK3DEvalResult CalculateUkConstancyResult(
            QualityCheckDefinition definition,
            IVolumeWithMetaData originalVolume,
            IVolumeWithMetaData rotatedVolume,
            UkHpaRpd065.Steps.AcceptanceStepsParam previousResult)
        {
            try
            {
                return EvaluationModule.CalculateUkConstancyResult(definition, originalVolume, rotatedVolume, previousResult);
            }
            catch (StatusCodeException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new TechnicalUkException("Unknown UK constancy check exception", ex);
            }
        }
    }
}
