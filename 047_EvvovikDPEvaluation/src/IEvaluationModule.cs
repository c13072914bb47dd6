using System;
using System.Linq;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DPEvaluation;
using Evvovik.DPEvaluation.Common;
using Evvovik.DPEvaluation.Common.Logging;
using Evvovik.DPEvaluation.DIN6868.Steps;
using Evvovik.DPEvaluation.Shared.IO;
using Evvovik.Phobos.Common.DefinitionTypes;
using Evvovik.Phobos.Common.Results;

namespace Evvovik.DPEvaluation
{
    /// <summary>
    /// Implements the evaluation module. This contains all of the evauation of PhantomDIN, PhantomUK, and PhantomEvvovik. 
    /// </summary>
    public interface IEvaluationModule
    {
        /// <summary>
        /// Calculate the DIN Acceptance results.
        /// </summary>
        /// <param name="definition">Quality check parameter.</param>
        /// <param name="originalVolume">The original Volume (i.e., before rotating).</param>
        /// <param name="rotatedVolume">Rotated 3D volume to calculate DIN evaluation steps from.</param>
        /// <param name="projectionImage">The Projection Image: for IsoCenterDose calculation.</param>
        /// <param name="measuredDose">Measured dose in nAnC.</param>
        /// <exception cref="ArgumentNullException">All input parameters can't be null.</exception>
        /// <exception cref="ArgumentException">Unexpected DIN PhantomSize or unexpected Volume precision or type of the volume data.</exception>
        /// <returns>DIN Acceptance results.</returns>
        DIN3DEvalResult CalculateDIN6868AcceptanceResult(QualityCheckDefinition definition,
            IVolumeWithMetaData originalVolume, IVolumeWithMetaData rotatedVolume,
          IProjectionInfo projectionImage, double measuredDose);

        /// <summary>
        /// Calculate the DIN Monthly Constancy results.
        /// </summary>
        /// <param name="definition">Quality check parameter.</param>
        /// <param name="originalVolume">The original Volume (i.e., before rotating).</param>
        /// <param name="rotatedVolume">Rotated 3D volume to calculate DIN evaluation steps from.</param>
        /// <param name="projectionImage">The Projection Image: for IsoCenterDose calculation.</param>
        /// <param name="previousQualityCheckResult">Acceptance results to compare against for constancy.</param>
        /// <exception cref="ArgumentNullException">All input parameters can't be null.</exception>
        /// <exception cref="ArgumentException">Unexpected DIN PhantomSize or unexpected Volume precision or type of the volume data.</exception>
        /// <returns>DIN Monthly Constancy results.</returns>
        DIN3DEvalResult CalculateDIN6868MonthlyConstancyResult(QualityCheckDefinition definition,
            IVolumeWithMetaData originalVolume, IVolumeWithMetaData rotatedVolume,
            IProjectionInfo projectionImage, AcceptanceStepsParam previousQualityCheckResult);

        /// <summary>
        /// Calculate the DIN Yearly Constancy results.
        /// </summary>
        /// <param name="definition">Quality check parameter.</param>
        /// <param name="originalVolume">The original Volume (i.e., before rotating).</param>
        /// <param name="rotatedVolume">Rotated 3D volume to calculate DIN evaluation steps from.</param>
        /// <param name="projectionImage">The Projection Image: for IsoCenterDose calculation.</param>
        /// <param name="previousQualityCheckResult">Acceptance results to compare against for constancy.</param>
        /// <param name="measuredDose">Measured dose in nAnC.</param>
        /// <exception cref="ArgumentNullException">All input parameters can't be null.</exception>
        /// <exception cref="ArgumentException">Unexpected DIN PhantomSize or unexpected Volume precision or type of the volume data.</exception>
        /// <returns>DIN Yearly Constancy results.</returns>
        DIN3DEvalResult CalculateDIN6868AnnualConstancyResult(QualityCheckDefinition definition,
            IVolumeWithMetaData originalVolume, IVolumeWithMetaData rotatedVolume,
            IProjectionInfo projectionImage, AcceptanceStepsParam previousQualityCheckResult, double measuredDose);
        /// <summary>
        /// Calculate the Evvovik (PhantomEvvovik) Acceptance results.
        /// </summary>
        /// <param name="definition">Quality check parameter.</param>
        /// <param name="volume">uint16 rotated volume.</param>
        /// <param name="projectionImage">The projection image for IsoCenterDose calculation.</param>
        /// <exception cref="ArgumentNullException">All input parameters can't be null.</exception>
        /// <exception cref="ArgumentException">Unexpected Volume precision or type of the volume data.</exception>
        /// <returns>Evvovik Acceptance results: Contrast Scale, Iso Center Dose, MTF10, MTF50, Noise.</returns>
        Evvovik3DEvalResult CalculateEvvovikAcceptanceResult(QualityCheckDefinition definition,
            IVolumeWithMetaData volume, IProjectionInfo projectionImage);

        /// <summary>
        /// Calculate the Evvovik (PhantomEvvovik) Constancy results.
        /// </summary>
        /// <param name="definition">Quality check parameter.</param>
        /// <param name="volume">uint16 rotated volume.</param>
        /// <param name="projectionImage">The projection image for IsoCenterDose calculation.</param>
        /// <exception cref="ArgumentNullException">All input parameters can't be null.</exception>
        /// <exception cref="ArgumentException">Unexpected Volume precision or type of the volume data.</exception>
        /// <returns>Evvovik Constancy results: Contrast Scale, Iso Center Dose, MTF10, MTF50, Noise.</returns>
        Evvovik3DEvalResult CalculateEvvovikConstancyResult(QualityCheckDefinition definition,
            IVolumeWithMetaData volume, IProjectionInfo projectionImage);

        /// <summary>
        /// Calculate the 21 CFR 1020 Acceptance results.
        /// </summary>
        /// <param name="definition">Quality check parameter.</param>
        /// <param name="volume">uint16 volume data.</param>
        /// <exception cref="ArgumentNullException">All input parameters can't be null.</exception>
        /// <exception cref="ArgumentException">Unexpected Volume precision or type of the volume data.</exception>
        /// <returns>21CFR 1020 - Acceptance results: Contrast Scale, Mean Value, Noise, MTF10, MTF50</returns>
        Cfr3DEvalResults Calculate21CFR1020AcceptanceResult(QualityCheckDefinition definition,
            IVolumeWithMetaData volume);

        /// <summary>
        /// Calculate the 21 CFR 1020 Constancy results.
        /// </summary>
        /// <param name="definition">Quality check parameter.</param>
        /// <param name="volume">uint16 volume data.</param>
        /// <exception cref="ArgumentNullException">All input parameters can't be null.</exception>
        /// <exception cref="ArgumentException">Unexpected Volume precision or type of the volume data.</exception>
        /// <returns>21CFR 1020 - Constancy results: Contrast Scale, Mean Value, Noise, MTF10, MTF50</returns>
        Cfr3DEvalResults Calculate21CFR1020ConstancyResult(QualityCheckDefinition definition,
            IVolumeWithMetaData volume);

        /// <summary>
        /// Calculate the UK (PhantomUK) Acceptance results.
        /// </summary>
        /// <param name="definition">Quality check parameter.</param>
        /// <param name="originalVolume">The original Volume (i.e., before rotating).</param>
        /// <param name="rotatedVolume">The rotated volume.</param>
        /// <exception cref="ArgumentNullException">All input parameters can't be null.</exception>
        /// <exception cref="ArgumentException">Unexpected Volume precision or type of the volume data.</exception>
        /// <returns>PhantomUK Acceptance results: Slice Separation, Resolution Diagonal, Radial Distortion, Limiting MTF.</returns>
        UK3DEvalResult CalculateUkAcceptanceResult(QualityCheckDefinition definition,
            IVolumeWithMetaData originalVolume, IVolumeWithMetaData rotatedVolume);

        /// <summary>
        /// Calculate the UK (PhantomUK) Constancy results.
        /// </summary>
        /// <param name="definition">Quality check parameter.</param>
        /// <param name="originalVolume">The original Volume (i.e., before rotating).</param>
        /// <param name="rotatedVolume">The rotated volume.</param>
        /// <param name="previousCheckResult">Acceptance results to compare against for constancy.</param>
        /// <exception cref="ArgumentNullException">All input parameters can't be null.</exception>
        /// <exception cref="ArgumentException">Unexpected Volume precision or type of the volume data.</exception>
        /// <returns>PhantomUK Constancy results: Slice Separation, Resolution Diagonal, Radial Distortion, Limiting MTF.</returns>
        UK3DEvalResult CalculateUkConstancyResult(QualityCheckDefinition definition,
            IVolumeWithMetaData originalVolume, IVolumeWithMetaData rotatedVolume,
            UkHpaRpd065.Steps.AcceptanceStepsParam previousCheckResult);
    }
}
