using System;
using System.Diagnostics.CodeAnalysis;
using Evvovik.DataProcessing.Base.DataTypes;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DPEvaluation.Common;
using Evvovik.DPEvaluation.Common.Logging;
using Evvovik.DPEvaluation.PhantomDIN.Steps.RoiDetection.Defaults;
using Evvovik.DPEvaluation.Shared;
using Evvovik.Phobos.Common.DefinitionTypes;
using Evvovik.Phobos.Common.ExceptionHandling;

namespace Evvovik.DPEvaluation.PhantomDIN.Steps.RoiDetection
{
    /// <summary>
    /// Step for ROI detection within an axial phantom slice
    /// </summary>
    public sealed class RoiDetectionStep : IRoiDetectionStep
    {
        ///////////////////////////////////////////////////////////////////
        // 
        //  Construction & Init
        // 
        ///////////////////////////////////////////////////////////////////
        #region Construction & Init
        /// <summary>
        /// Initializes a new instance of the <see cref="RoiDetectionStep"/> class.
        /// </summary>
        /// <param name="kernelDetector"> Provides the overall DIN kernel detection. </param>
        /// <param name="defaultsFactory"> Provides the regions of interest defaults for all volume sizes. </param>
        /// <param name="log"> The log interface for information logging. </param>
        [SuppressMessage(
            "StyleCopPlus.StyleCopPlusRules",
            "SP0100:AdvancedNamingRules",
            Justification = "Methods are called inside!")]
        [SuppressMessage(
            "StyleCopPlus.StyleCopPlusRules",
            "SP0003:ConstructorsShouldNotContainStatements",
            Justification = "Assignment of parameters for the standard constructor.")]
        public RoiDetectionStep(
            IDinKernelDetector kernelDetector = null,
            IRoiDefaultsFactory defaultsFactory = null,
            ILoggingService<RoiDetectionStep> log = null)
        {
            // Missing collaborators fall back to default implementations, so the step can be built
            // with no arguments.
            this.KernelDetector = kernelDetector ?? new DinKernelDetector();
            this.Log = log ?? new LoggingService<RoiDetectionStep>();
            this.RegionOfInterestDefaults = defaultsFactory ?? new RoiDefaultsFactory();
        }

        #endregion

        ///////////////////////////////////////////////////////////////////
        // 
        //  Properties
        // 
        ///////////////////////////////////////////////////////////////////
        #region Properties

        /// <summary>
        /// Gets the kernel detection.
        /// </summary>
        /// <value>
        /// The kernel detection.
        /// </value>
        private IDinKernelDetector KernelDetector { get; }

        /// <summary>
        /// Gets the log interface.
        /// </summary>
        /// <value>
        /// The log interface.
        /// </value>
        private ILoggingService<RoiDetectionStep> Log { get; }

        /// <summary>
        /// Gets the region of interest defaults.
        /// </summary>
        /// <value>
        /// The region of interest defaults.
        /// </value>
        private IRoiDefaultsFactory RegionOfInterestDefaults { get; }
        #endregion

        ///////////////////////////////////////////////////////////////////
        // 
        //  Protected methods
        // 
        ///////////////////////////////////////////////////////////////////
        #region Protected methods
        /// <summary>
        /// Performs the region of interest detection.
        /// </summary>
        /// <param name="axialSlice"> Data provided by the <see cref="IDataVolumeService"/> with the following volume configuration:
        /// - One slice
        /// - No averaging
        /// - Temporary channel enabled.
        /// </param>
        /// <param name="params"> Configuration that has been used during the volume scan.</param>
        /// <param name="mtfThreshold"> Threshold for the difference in mm between the default MTF ROI and the detected MTF ROI, other items need then also be adjusted by the default and not by detection!</param>
        /// <param name="useLowerEdge">
        /// Flag, if true: uses lower edge of detected DIN kernel to calculate ROI for modulation transfer function (MTF)
        /// if false: uses upper edge
        /// </param>
        /// <param name="averagedAxialSlice After averaging, the signal seems to be lower, so we need to use the average slices to detect the DIN kernels./param>
        /// <returns> The detected regions of interest. </returns>
        [SuppressMessage(
            "StyleCopPlus.StyleCopPlusRules",
            "SP2100:SP2100CodeMustNotContainBadXmlSyntax",
            Justification = "Documentation is finsihed in future template.")]
        public RoiDetectionResult DetectDinRegionsOfInterest(
            IVolumeSlice<float> axialSlice,
            IVolumeSlice<float> averagedAxialSlice,
            (VolumeSize volumeSize, uint numberOfPixelsToCrop, double volumeDiameterMm) @params,  
            double mtfThreshold = 10,
            bool useLowerEdge = true)
        {
            try
            {
                // Defaults come first: they are the fallback if no kernel is found and provide the
                // expected MTF position that detection is checked against. An unsupported volume
                // size throws here and ends as an invalid result.
                var defaults = this.RegionOfInterestDefaults.LoadDefaultsFor(@params.volumeSize, @params.volumeDiameterMm);

                // Single-peak detection is allowed only for the 25 mm volume.
                var kernelRois = this.DetectDinKernelRegionsOfInterest(
                    axialSlice,
                    averagedAxialSlice,
                    @params.numberOfPixelsToCrop,
                    @params.volumeSize == VolumeSize.Vol_5x5);

                var axialKernelRoi = kernelRois.axialKernelRoi;
                var averagedAxialKernelRoi = kernelRois.averagedAxialKernelRoi;

                // Without an axial kernel the size defaults are returned unchanged. No validation
                // message is added, so this result still counts as valid, with a null Kernel.
                if (axialKernelRoi == null)
                {
                    return new RoiDetectionResult(null, defaults);
                }

                // The kernel ROI is converted to millimetres for the result; the detection steps
                // below still use the pixel ROI.
                var roiKernelPositioned = RoiBaseClassExtensions.ToAxialRoiMM<float>(axialKernelRoi,
                    axialSlice.PixelSize,
                    axialSlice.VolumeParameter.VolSizeX,
                    axialSlice.VolumeParameter.VolSizeY);

                // MTF placement must run before CNR placement, because the CNR row is derived from
                // the MTF ROI height in pixels.
                var mtfRoiTuple = this.DetectMtfRegionOfInterestBounds(
                    axialKernelRoi,
                    axialSlice,
                    defaults.ModulationTransferFunction,
                    mtfThreshold,
                    useLowerEdge);

                // Detected positions overwrite the defaults object in place, while its widths and
                // heights remain the defaults.
                defaults.ModulationTransferFunction.LowerBound.XPosMM = mtfRoiTuple.LowerBoundXMm;
                defaults.ModulationTransferFunction.LowerBound.YPosMM = mtfRoiTuple.YMm;

                defaults.ModulationTransferFunction.UpperBound.XPosMM = mtfRoiTuple.UpperBoundXMm;
                defaults.ModulationTransferFunction.UpperBound.YPosMM = mtfRoiTuple.YMm;

                // The CNR bounds use the averaged slice's kernel. If only the axial kernel was
                // found, this ROI is null and the call throws; the exception ends as an invalid
                // result.
                var cnrRoiTuple = this.DetectCnrRegionOfInterestBounds(
                    averagedAxialKernelRoi,
                    averagedAxialSlice,
                    mtfRoiTuple.MtfRoiHeightPx);

                defaults.ContrastToNoiseRatio.LowerBound.XPosMM = cnrRoiTuple.LowerBoundXMm;
                defaults.ContrastToNoiseRatio.LowerBound.YPosMM = cnrRoiTuple.YMm;

                defaults.ContrastToNoiseRatio.UpperBound.XPosMM = cnrRoiTuple.UpperBoundXMm;
                defaults.ContrastToNoiseRatio.UpperBound.YPosMM = cnrRoiTuple.YMm;

                return new RoiDetectionResult(
                    roiKernelPositioned,
                    defaults);
            }
            catch (Exception exception)
            {
                Log.Error(exception, $"Unexpected exception detecting the regions of interest: {exception.Message}");
                return new RoiDetectionResult(exception);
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
        /// Detects the din kernel regions of interest.
        /// </summary>
        /// <param name="axialSlice"> 
        /// Data provided by the <see cref="IDataVolumeService"/> with the following volume configuration:
        /// - One slice
        /// - No averaging
        /// - Temporary channel enabled.
        /// </param>
        /// <param name="averagedAxialSlice">
        /// After averaging, the signal seems to be lower, so we need to use the average slices to detect the DIN kernels.
        /// </param>
        /// <param name="numberOfPixelsToCrop"> The number of pixels to crop. </param>
        /// <param name="allowSinglePeakDetection">
        /// If set "true", the peak detection routine allows detecting a valid peak 
        /// with a minimum height of 1 upper/lower peak.
        /// </param>
        /// <returns> Roi's of the uncropped axial slice and the already cropped averaged axial slice./> </returns>
        private (IRoi axialKernelRoi, IRoi averagedAxialKernelRoi) DetectDinKernelRegionsOfInterest(
            IVolumeSlice<float> axialSlice,
            IVolumeSlice<float> averagedAxialSlice,
            uint numberOfPixelsToCrop,
            bool allowSinglePeakDetection)
        {
            var axialKernelRoi = this.KernelDetector.DetectDinKernelRoi(
                axialSlice,
                (int)numberOfPixelsToCrop,
                allowSinglePeakDetection,
                false);

            if (axialKernelRoi == null)
            {
                Log.Error("Unable to find DIN kernel region of interest in axial slice");
            }
            else
            {
                Log.Info($"Axial Kernel Detected: {axialKernelRoi}");
            }

            var averagedAxialKernelRoi = this.KernelDetector.DetectDinKernelRoi(
                averagedAxialSlice,
                (int)numberOfPixelsToCrop,
                allowSinglePeakDetection,
                false);

            if (averagedAxialKernelRoi == null)
            {
                Log.Error("Unable to find DIN kernel region of interest in averaged axial slice");
            }
            else
            {
                Log.Info($"Averaged Axial Kernel Detected: {averagedAxialKernelRoi}");
            }

            return (axialKernelRoi, averagedAxialKernelRoi);
        }

        /// <summary>
        /// Detects the modulation transfer functions region of interest bounds.
        /// </summary>
        /// <param name="axialKernelRoi">
        /// Data provided by the <see cref="IDataVolumeService"/> with the following volume configuration:
        /// - One slice
        /// - No averaging
        /// - Temporary channel enabled.
        /// </param>
        /// <param name="axialSlice">
        /// The non averaged axial slice.
        /// </param>
        /// <param name="modulationTransferFunction">
        /// The modulation transfer function to process.
        /// </param>
        /// <param name="threshold">
        /// Threshold for the difference in mm between the default MTF ROI and the detected MTF ROI,
        /// other items need then also be adjusted by the default and not by detection!
        /// </param>
        /// <param name="useLowerEdge">
        /// Flag, if true: uses lower edge of detected DIN kernel to calculate ROI for modulation transfer function (MTF)
        /// if false: uses upper edge.
        /// </param>
        private (double MtfRoiHeightPx, double YMm, double LowerBoundXMm, double UpperBoundXMm) DetectMtfRegionOfInterestBounds(
            IRoi axialKernelRoi,
            IVolumeSlice<float> axialSlice,
            RegionOfInterestBounds modulationTransferFunction,
            double threshold,
            bool useLowerEdge)
        {
            // Converts the default MTF height to pixels; an 8 mm ROI with 0.2 mm pixels gives 40
            // px.
            var mtfRoiHeightPx = modulationTransferFunction.LowerBound.HeightMM / axialSlice.PixelSize.Height;

            // Anchors the ROI at the kernel's bottom edge when useLowerEdge is set, otherwise at
            // its top edge.
            var offset = useLowerEdge ? axialKernelRoi.Height : 0;

            // Centres the ROI on the chosen edge and measures from the slice centre. With kernel Y
            // 100, height 200, an MTF height of 40 px, a slice height of 500 and 0.2 mm pixels:
            // (100+200-20-250)*0.2 = 6 mm.
            var yMm = (axialKernelRoi.Y + offset - mtfRoiHeightPx * 0.5 - axialSlice.Height / 2.0) * axialSlice.PixelSize.Height;

            this.Log.Debug($"Optimized MTF Roi Position Y: old {modulationTransferFunction.LowerBound.YPosMM} mm, new {yMm} mm");

            // If detection drifts more than the threshold (in mm) from the default position, the
            // method throws. The caller catches this and returns an invalid result, not the
            // defaults.
            if (Math.Abs(modulationTransferFunction.LowerBound.YPosMM - yMm) > threshold)
            {
                throw new RoiDetectionException($"DIN Kernel out of valid region, shift > {threshold} mm in y direction");
            }

            // A fixed 10 mm ROI width, converted to pixels.
            var mtfRoiWidthPx = 10d / axialSlice.PixelSize.Width;//mm

            // The lower bound sits half an ROI width inside the kernel's left edge; the upper
            // bound below sits one full width inside its right edge.
            var lowerBoundXMm = (axialKernelRoi.X + 0.5 * mtfRoiWidthPx - axialSlice.Width / 2.0f) * axialSlice.PixelSize.Width;

            var upperBoundXMm = (axialKernelRoi.X + axialKernelRoi.Width - mtfRoiWidthPx - axialSlice.Width / 2.0f) * axialSlice.PixelSize.Width;

            this.Log.Debug($"Optimized MTF Roi Position X: old {modulationTransferFunction.LowerBound.XPosMM} mm, new {lowerBoundXMm} mm");

            // Only the lower bound's X is checked against the threshold; the upper bound is not
            // checked.
            if (Math.Abs(modulationTransferFunction.LowerBound.XPosMM - lowerBoundXMm) > threshold)
            {
                throw new RoiDetectionException($"DIN Kernel out of valid region, shift > {threshold} mm in x direction");
            }

            return (mtfRoiHeightPx, yMm, lowerBoundXMm, upperBoundXMm);
        }

        /// <summary>
        /// Detects the contrast to noise ratio region of interest bounds.
        /// </summary>
        /// <param name="averagedAxialKernelRoi">
        /// Data provided by the <see cref="IDataVolumeService"/> with the following volume configuration:
        /// - One slice
        /// - Averaging of the whole volume
        /// - Temporary channel enabled.
        /// </param>
        /// <param name="averagedAxialSlice">
        /// The averaged axial slice.
        /// </param>
        /// <param name="mtfHeightPx">
        /// Height of the modulation transfer function
        /// </param>
        private (double YMm, double LowerBoundXMm, double UpperBoundXMm) DetectCnrRegionOfInterestBounds(
            IRoi averagedAxialKernelRoi,
            IVolumeSlice<float> averagedAxialSlice,
            double mtfHeightPx)
        {
            // helperA is 10 mm in pixels along X; the lower bound is placed 1.2 of these (12 mm)
            // inside the left kernel edge.
            var helperA = 10d / averagedAxialSlice.PixelSize.Width;//mm

            var lowerBoundXMm = (averagedAxialKernelRoi.X + 1.2 * helperA - averagedAxialSlice.Width / 2.0f) * averagedAxialSlice.PixelSize.Width;

            // helperB is 10 mm in pixels along Y.
            var helperB = 10d / averagedAxialSlice.PixelSize.Height;//mm

            // The CNR row sits 10 mm plus half the MTF height above the kernel's bottom edge. The
            // MTF height is in pixels of the non-averaged slice, so both slices must share the
            // same pixel size for this to hold.
            var yMm = (averagedAxialKernelRoi.Y + averagedAxialKernelRoi.Height - helperB - 0.5 * mtfHeightPx - averagedAxialSlice.Height / 2.0f) * averagedAxialSlice.PixelSize.Height;

            // The upper bound is placed 2.2 helper widths (22 mm) inside the kernel's right edge.
            var upperBoundXMm = (averagedAxialKernelRoi.X + averagedAxialKernelRoi.Width - 2.2 * helperA - averagedAxialSlice.Width / 2.0f) * averagedAxialSlice.PixelSize.Width;

            return (yMm, lowerBoundXMm, upperBoundXMm);
        }

        #endregion
    }
}
