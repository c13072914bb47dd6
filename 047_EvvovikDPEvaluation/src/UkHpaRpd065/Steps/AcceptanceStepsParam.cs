namespace Evvovik.DPEvaluation.UkHpaRpd065.Steps
{
    using System;
    using PhantomDIN.Steps.ContrastToNoiseRatio;
    using PhantomDIN.Steps.ModulationTransferFunction;
    using ImageNoise;
    using MaterialIntensity;
    using Uniformity;

    /// <summary>
    /// Describes all necessary parameters for <see cref="UkAcceptanceStep"/>.
    /// </summary>
    public class AcceptanceStepsParam
    {
        /// <summary>
        /// Parametrizes a new instance of <see cref="AcceptanceStepsParam"/>.
        /// </summary>
        /// <param name="contrastToNoiseRatio">Contrast to noise ratio evaluation result of the current measurement.</param>
        /// <param name="imageNoise">Definition of results which are important for <see cref="ImageNoiseStep"/>.</param>
        /// <param name="modulationTransferFunction">Modulation Transfer Function results of the current DICOM measurement.</param>
        /// <param name="materials">Material intensities of the current measurement.</param>
        /// <param name="uniformity">Indicators defined for current uniformity step.</param>
        /// <exception cref="ArgumentNullException">If a parameter is null.</exception>
        public AcceptanceStepsParam(
            ModulationTransferFunctionResult modulationTransferFunction,
            ContrastToNoiseRatioResult contrastToNoiseRatio,
            ImageNoiseResult imageNoise,
            UniformityResult uniformity,
            MaterialIntensityResult materials)
        {
            // Every result is required. A null throws here, so later acceptance evaluation never
            // sees a missing result.
            this.ModulationTransferFunction = modulationTransferFunction ?? throw new ArgumentNullException(nameof(modulationTransferFunction));
            this.ContrastToNoiseRatio = contrastToNoiseRatio ?? throw new ArgumentNullException(nameof(contrastToNoiseRatio));
            this.ImageNoise = imageNoise ?? throw new ArgumentNullException(nameof(imageNoise));
            this.Uniformity = uniformity ?? throw new ArgumentNullException(nameof(uniformity));
            this.MaterialIntensities = materials ?? throw new ArgumentNullException(nameof(materials));
        }

        /// <summary>
        /// Gets the <see cref="PhantomDIN.Steps.ModulationTransferFunction.ModulationTransferFunctionResult"/>.
        /// </summary>
        public ModulationTransferFunctionResult ModulationTransferFunction { get; }

        /// <summary>
        /// Gets the result of <see cref="ImageNoiseStep"/>.
        /// </summary>
        public ImageNoiseResult ImageNoise { get; }

        /// <summary>
        /// Gets the result of <see cref="UniformityStep"/>.
        /// </summary>
        public UniformityResult Uniformity { get; }

        /// <summary>
        /// Gets the <see cref="ContrastToNoiseRatioResult"/>.
        /// </summary>
        public ContrastToNoiseRatioResult ContrastToNoiseRatio { get; }

        /// <summary>
        /// Gets the <see cref="MaterialIntensityResult" />.
        /// </summary>
        public MaterialIntensityResult MaterialIntensities { get; }
    }
}
