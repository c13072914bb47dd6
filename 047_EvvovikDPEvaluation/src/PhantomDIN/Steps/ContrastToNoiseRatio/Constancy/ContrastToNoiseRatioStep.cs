using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Evvovik.DataProcessing.Base.DataTypes;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DPEvaluation.Common.Interop;
using Evvovik.DPEvaluation.Common.Logging;
using Evvovik.DPEvaluation.Shared;
using Evvovik.DPEvaluation.Shared.Extensions;
using Evvovik.Phobos.Common;

namespace Evvovik.DPEvaluation.PhantomDIN.Steps.ContrastToNoiseRatio.Constancy
{
    /// <summary>
    /// Contrast to noise ratio measurement for the 6 and 9 cup wheel holder of the DIN kernels.
    /// </summary>
    public sealed class ContrastToNoiseRatioStep : IContrastToNoiseRatioStep
    {
        ///////////////////////////////////////////////////////////////////
        // 
        //  Construction & Init
        // 
        ///////////////////////////////////////////////////////////////////
        #region Construction & Init

        /// <summary>
        /// Creates and initializes a new instance of the <see cref="ContrastToNoiseRatioStep"/>.
        /// </summary>
        /// <param name="log"> The log interface for information logging. </param>
        /// <param name="nativeWrapper"> Performs the native calls. </param>
        [SuppressMessage(
            "StyleCopPlus.StyleCopPlusRules",
            "SP0003:ConstructorsShouldNotContainStatements",
            Justification = "Assignment of parameters for the standard constructor.")]
        public ContrastToNoiseRatioStep(
            ILoggingService<ContrastToNoiseRatioStep> log = null,
            IPhantomDINWrapper nativeWrapper = null)
        {
            // Missing collaborators fall back to default implementations, so the step can be built
            // with no arguments.
            this.Log = log ?? new LoggingService<ContrastToNoiseRatioStep>();
            this.NativeWrapper = nativeWrapper ?? new PhantomDINWrapper();
        }

        #endregion

        ///////////////////////////////////////////////////////////////////
        // 
        //  Properties
        // 
        ///////////////////////////////////////////////////////////////////
        #region Properties

        /// <summary>
        /// Gets the log interface.
        /// </summary>
        /// <value>
        /// The log interface.
        /// </value>
        private ILoggingService<ContrastToNoiseRatioStep> Log { get; }

        /// <summary>
        /// Gets the native wrapper library.
        /// </summary>
        /// <value>
        /// The native wrapper library.
        /// </value>
        private IPhantomDINWrapper NativeWrapper { get; }
        #endregion

        ///////////////////////////////////////////////////////////////////
        // 
        //  Public methods
        // 
        ///////////////////////////////////////////////////////////////////
        #region Public methods

        /// <summary>
        /// Performs the contrast to noise ratio calculation.
        /// <para />
        /// Contrast to noise ratio is calculated using following formula:
        /// <para />
        /// (Mean_ROI1 - Mean_ROI2) / Sqrt(SD_ROI1^2 + SD_ROI2^2)
        /// <para />
        /// ROI1 is the region of interest within the inner object, ROI2 within the filling material.
        /// </summary>
        /// <param name="averagedAxialSlice">
        /// Data provided by the <see cref="IDataVolumeService"/> with the following volume configuration:
        ///  - Average values over cropped region.
        /// </param>
        /// <param name="params">
        /// The CNR result of the acceptance phantom used as reference and the regions of interest for the calculation.
        /// </param>
        /// <param name="defaultParam">
        /// Parameter class with preset value for the spatial resolution
        /// and references for visual quality indicators.
        /// </param>
        /// <param name="renderRegionsOfInterest">Flag for rendering the processed regions of interest on top of the averaged axial slice image.</param>
        public ContrastToNoiseRatioResult ComputeContrastToNoiseRatio(
            IVolumeSlice<float> averagedAxialSlice,
            (ContrastToNoiseRatioResult acceptancePhantomCnr,
                RegionOfInterestBounds contrastToNoiseRatio) @params,
            ParamBaseClass defaultParam,
            bool renderRegionsOfInterest = false
            )
        {
            // Any failure is returned as an invalid result instead of being thrown.
            try
            {
                Log.Info($"cnr calculation");

                if (defaultParam == null)
                {
                    return new ContrastToNoiseRatioResult(new ArgumentNullException(nameof(defaultParam)));
                }

                // The caller's parameter object is changed in place; Reference and Value are
                // overwritten below.
                var resultValue = defaultParam;

                var intensityDifferenceTuple = NativeWrapper.CalcOptimalCnr(
                    averagedAxialSlice,
                    @params.contrastToNoiseRatio.LowerBound,
                    @params.contrastToNoiseRatio.UpperBound,
                    renderRegionsOfInterest);

                // A NaN ratio is only logged; it is still stored and the result stays valid.
                if (double.IsNaN(intensityDifferenceTuple.Ratio))
                {
                    Log.Info($"cnr calculation: {intensityDifferenceTuple.Ratio}");
                }

                if (renderRegionsOfInterest)
                {
                    NativeWrapper.RenderROIToImage(averagedAxialSlice, @params.contrastToNoiseRatio.LowerBound);
                    NativeWrapper.RenderROIToImage(averagedAxialSlice, @params.contrastToNoiseRatio.UpperBound);
                }

                // The null-conditional chain yields null when there is no acceptance result or its
                // CNR is missing.
                var acceptancePhantomCnrResult = @params.acceptancePhantomCnr?.ContrastToNoiseRatio?.Value;

                // The acceptance CNR is the reference when present; otherwise the measured ratio
                // is its own reference, so the check compares the value with itself.
                var cnr = acceptancePhantomCnrResult.HasValue 
                                        ? acceptancePhantomCnrResult.GetValueOrDefault() 
                                        : intensityDifferenceTuple.Ratio;

                resultValue.Reference = cnr;
                // Value is always the current measurement, whichever reference was chosen.
                resultValue.Value = intensityDifferenceTuple.Ratio;

                Log.Info($"CNR constancy check: {resultValue.Prettify(intensityDifferenceTuple.Ratio)}");

                return new ContrastToNoiseRatioResult(
                    intensityDifferenceTuple.Contrast,
                    resultValue);
            }
            catch (Exception exception)
            {
                Log.Error(exception, $"Unexpected exception calculating the accpetance indicator: {exception.Message}");
                return new ContrastToNoiseRatioResult(exception);
            }
        }
        #endregion
    }
}
