using System;
using System.Diagnostics.CodeAnalysis;
using Evvovik.DataProcessing.Base.DataTypes;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DPEvaluation.Common.Interop;
using Evvovik.DPEvaluation.Common.Logging;
using Evvovik.DPEvaluation.Shared;
using Evvovik.DPEvaluation.Shared.Extensions;
using Evvovik.Phobos.Common;

namespace Evvovik.DPEvaluation.PhantomDIN.Steps.ContrastToNoiseRatio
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
        /// <param name="contrastToNoiseRatio">
        /// Provides the regions of interest for the calculation which are defined by an upper and lower bound.
        /// </param>
        /// <param name="defaultParam">
        /// Parameter class with preset value for the spatial resolution
        /// and references for visual quality indicators.
        /// </param>
        /// <param name="renderRegionsOfInterest">Flag for rendering the processed regions of interest on top of the averaged axial slice image.</param>
        public ContrastToNoiseRatioResult ComputeContrastToNoiseRatio(
            IVolumeSlice<float> averagedAxialSlice,
            RegionOfInterestBounds contrastToNoiseRatio,
            ParamBaseClass defaultParam,
            bool renderRegionsOfInterest
            )
        {
            // Any failure, including a null slice or null bounds reaching the native call, is
            // returned as an invalid result instead of being thrown.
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

                // The native routine returns both the ratio and the contrast it used; the contrast
                // is passed on as OptimalContrast.
                var pixelIntensityDifferenceTuple = NativeWrapper.CalcOptimalCnr(
                    averagedAxialSlice,
                    contrastToNoiseRatio.LowerBound,
                    contrastToNoiseRatio.UpperBound,
                    renderRegionsOfInterest);

                // A NaN ratio is only logged; it is still stored and the result stays valid
                // because no validation messages are passed.
                if (double.IsNaN(pixelIntensityDifferenceTuple.Ratio))
                {
                    Log.Info($"cnr calculation: {pixelIntensityDifferenceTuple.Ratio}");
                }
                
                // In this acceptance step the measured ratio serves as both the reference and the
                // value.
                resultValue.Reference = pixelIntensityDifferenceTuple.Ratio;
                resultValue.Value = pixelIntensityDifferenceTuple.Ratio;

                if (renderRegionsOfInterest)
                {
                    // The two bounds are drawn after the native CNR call, so the drawn regions do
                    // not change the measured data.
                    NativeWrapper.RenderROIToImage(averagedAxialSlice, contrastToNoiseRatio.LowerBound);
                    NativeWrapper.RenderROIToImage(averagedAxialSlice, contrastToNoiseRatio.UpperBound);
                }

                return new ContrastToNoiseRatioResult(
                    pixelIntensityDifferenceTuple.Contrast,
                    resultValue);
            }
            catch (Exception exception)
            {
                Log.Error(exception, $"Unexpected exception calculating the contrast to noise ratio: {exception.Message}");
                return new ContrastToNoiseRatioResult(exception);
            }
        }
        #endregion
    }
}
