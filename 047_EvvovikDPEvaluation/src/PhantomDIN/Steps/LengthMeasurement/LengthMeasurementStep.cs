using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Evvovik.DataProcessing.Base.DataTypes;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DPEvaluation.Common;
using Evvovik.DPEvaluation.Common.Interop;
using Evvovik.DPEvaluation.Common.Logging;
using Evvovik.DPEvaluation.Shared.Extensions;
using Evvovik.Phobos.Common;

namespace Evvovik.DPEvaluation.PhantomDIN.Steps.LengthMeasurement
{
    /// <summary>
    /// Performs the length measurement of the DIN phantom.
    /// </summary>
    public sealed class LengthMeasurementStep : ILengthMeasurementStep
    {
        ///////////////////////////////////////////////////////////////////
        // 
        //  Construction & Init
        // 
        ///////////////////////////////////////////////////////////////////
        #region Construction & Init
        /// <summary>
        /// Creates a new length measurement step.
        /// </summary>
        /// <param name="log"> Log interface for information logging. </param>
        /// <param name="nativeWrapper"> Performs the native calls. </param>
        [SuppressMessage(
            "StyleCopPlus.StyleCopPlusRules",
            "SP0003:ConstructorsShouldNotContainStatements",
            Justification = "Assignment of parameters for the standard constructor.")]
        public LengthMeasurementStep(
            ILoggingService<LengthMeasurementStep> log = null,
            ICommonWrapper nativeWrapper = null)
        {
            // Missing collaborators fall back to default implementations, so the step can be built
            // with no arguments.
            this.Log = log ?? new LoggingService<LengthMeasurementStep>();
            this.NativeWrapper = nativeWrapper ?? new CommonWrapper();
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
        private ILoggingService<LengthMeasurementStep> Log { get; }

        /// <summary>
        /// Gets the native wrapper library.
        /// </summary>
        /// <value>
        /// The native wrapper library.
        /// </value>
        private ICommonWrapper NativeWrapper { get; }
        #endregion

        ///////////////////////////////////////////////////////////////////
        // 
        //  Public methods
        // 
        ///////////////////////////////////////////////////////////////////
        #region Public methods
        /// <summary>
        /// Performs the length measurement.
        /// </summary>
        /// <param name="dinKernelRoi">
        /// Provides the width and height of the DIN kernel.
        /// </param>
        /// <param name="diagnostics">
        /// Provides the optional diagnostic flag for diagnostic checks.
        /// If set true, the kernel region of interest is rendered onto the image.
        /// </param>
        /// <param name="defaultParam">
        /// Parameter class with preset value for the spatial resolution
        /// and references for visual quality indicators.
        /// </param>
        /// <param name="allowHorizontalMeasurement">
        /// If set true and the width of the DIN phantom is larger then its height, the width will be used in the calculation
        /// of the spatial resolution
        /// </param>
        /// <param name="computeResultPerPixel">
        /// If set true, the result of the performed measurement will be calculated into project depending units.
        /// </param>
        public LengthMeasurementResult PerformLengthMeasurement(
            RoiBaseClass dinKernelRoi,
            ValueTuple<IVolumeSlice<float>, bool> diagnostics,
            ParamBaseClass defaultParam,
            bool allowHorizontalMeasurement = false, // use greater side if kernel is not distorted (rotated 90 degree)
            bool computeResultPerPixel = true)
        {
            // Stays null unless the kernel diameter is negative; a null list makes the result
            // count as valid.
            ICollection<string> validationMessages = null;

            // Every failure, including one from the native render call, is turned into an invalid
            // result instead of being thrown to the caller.
            try
            {
                Log.Info($"performing length measurement");

                // A missing kernel ROI is returned as an invalid result rather than thrown, so
                // callers must check the result's validity.
                if (dinKernelRoi == null)
                {
                    return new LengthMeasurementResult(new Exception($"No kernel available to determine kernel length"));
                }

                if (defaultParam == null)
                {
                    return new LengthMeasurementResult(new ArgumentNullException(nameof(defaultParam)));
                }

                // This is the caller's parameter object, not a copy: Reference and Value set below
                // change the instance that was passed in.
                var resultValue = defaultParam;

                //dataslice/pixelsize from axial slice
                var pixelsize = diagnostics.Item1.PixelSize;

                // Only the ROI's millimetre width and height are used; the pixel size is passed
                // but has no effect on the returned values.
                var edgeDistanceResultTuple = CalcEdgeDistance(dinKernelRoi, pixelsize);

                Log.Info($"Voxel size estimation: kernel width = {edgeDistanceResultTuple.Item1}, kernel height = {edgeDistanceResultTuple.Item2}");

                // By default the vertical extent (height) is taken as the kernel diameter.
                double kernelDiameterMm = edgeDistanceResultTuple.Item2;

                if (allowHorizontalMeasurement)
                {
                    // With horizontal measurement allowed, the larger side wins; for a 12 mm wide
                    // and 10 mm high kernel the diameter becomes 12.
                    kernelDiameterMm = Math.Max(edgeDistanceResultTuple.Item1, edgeDistanceResultTuple.Item2);
                }

                Log.Info($"Using {kernelDiameterMm} as kernel diameter");
                
                // A negative diameter only adds a validation message; the calculation still goes
                // on with that value.
                if (kernelDiameterMm < 0)
                {
                    validationMessages = new List<string>(new []
                    {
                        "No suitable ROI for edge distance calculation found"
                    });
                }

                if (computeResultPerPixel)
                {
                    // The pixel height becomes the new reference, replacing the preset reference
                    // used in the ratio below.
                    var kernelFov = pixelsize.Height;
                    var kernelFovReference = resultValue.Reference;

                    // Scales the pixel height by reference over diameter; with a pixel height of
                    // 0.2, a reference of 10 and a diameter of 8 this gives 0.25. A diameter of
                    // zero gives an infinite or NaN result, not an exception.
                    var spatialResolution  = kernelFov * kernelFovReference / kernelDiameterMm;

                    // Reference must be read into kernelFovReference before it is overwritten
                    // here, otherwise the ratio would use the pixel height twice.
                    resultValue.Reference = kernelFov;
                    resultValue.Value = spatialResolution;

                    Log.Info($"Spatial resolution quality check: {resultValue.Prettify(spatialResolution)}");
                }
                else
                {
                    // Without per-pixel conversion the raw kernel diameter in mm is reported as
                    // the value and Reference is left unchanged.
                    resultValue.Value = kernelDiameterMm;
                }

                if (diagnostics.Item2)
                {
                    // The ROI is drawn onto the diagnostic slice only after all values are
                    // computed, so rendering cannot affect the measurement.
                    NativeWrapper.RenderROIToImage(diagnostics.Item1, dinKernelRoi);
                }

                return new LengthMeasurementResult(resultValue, validationMessages);

            }
            catch (Exception exception)
            {
                Log.Error(exception, $"Unexpected exception calculating the length measurement: {exception.Message}");
                return new LengthMeasurementResult(exception);
            }
        }

        #endregion

        ///////////////////////////////////////////////////////////////////
        // 
        //  Private methods
        // 
        ///////////////////////////////////////////////////////////////////
        #region Private methods

        /// <summary>
        /// Calculates the edge distance from the ROI.
        /// </summary>
        /// <param name="axialKernelRoi">roi of the kernel of the axial slice.</param>
        /// <param name="pixelSize">pixel size (in mm).</param>
        /// <returns>A tuple including the width,height of the located roi (in mm).</returns>
        [SuppressMessage(
            "StyleCopPlus.StyleCopPlusRules",
            "SP2100:SP2100CodeMustNotContainBadXmlSyntax",
            Justification = "Documentation is finsihed in future template.")]
        private Tuple<double, double> CalcEdgeDistance(RoiBaseClass axialKernelRoi, IPixelSize pixelSize)
        {
            var width = axialKernelRoi.WidthMM;
            var height = axialKernelRoi.HeightMM;
            
            return new Tuple<double, double>(width, height);
        }

        #endregion
    }
}
