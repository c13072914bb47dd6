/*
 * Each measurement converts a millimetre ROI to pixels with ToPixelRoi, copies the part inside the
 * image through NativeKernels and computes its statistics from that copy. A ROI with no pixel
 * inside the image throws ArgumentOutOfRangeException.
 */
using System;

using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.Phobos.Common;

namespace Evvovik.DPEvaluation.Common.Interop
{
    /// <summary>
    /// Measurements on the Evvovik phantom's sagittal slice and projection image.
    /// </summary>
    public class EvvovikWrapper : CommonWrapper, IEvvovikWrapper
    {
        public double CalcMean(IImage<float> img, RoiBaseClass roi) =>
            NativeKernels.ComputeMean(NativeKernels.GetFloatImageRoi(img, roi.ToPixelRoi(img)));

        public double CalcMean(IImage<ushort> img, RoiBaseClass roi) =>
            NativeKernels.ComputeMean(NativeKernels.GetUShortImageRoi(img, roi.ToPixelRoi(img)));

        /// <summary>
        /// mean / standard deviation in the ROI.
        /// </summary>
        public double CalcSnr(IImage<float> img, RoiBaseClass roi)
        {
            // One copy serves both the mean and the standard deviation.
            var region = NativeKernels.GetFloatImageRoi(img, roi.ToPixelRoi(img));
            // The standard deviation is the sample (n - 1) form.
            return NativeKernels.ComputeMean(region) / NativeKernels.ComputeStdDev(region);
        }

        public MtfResult CalcMtf(IImage<float> img, RoiBaseClass roi) =>
            NativeKernels.ComputeMtf(NativeKernels.GetFloatImageRoi(img, roi.ToPixelRoi(img)), img.PixelSize);

        /// <summary>
        /// Returns new PA6, POM, MTF and SNR regions; a zero-size region comes back unchanged.
        /// </summary>
        public RegionsOfInterest OptimizeROIs(IImage<float> img, float minVariationThresh, float minGVOffset, RegionsOfInterest rois, RoiBaseClass threshold_ROI) =>
            NativeKernels.OptimizeRois(img, minVariationThresh, minGVOffset, rois, threshold_ROI);

        /// <summary>
        /// Michelson contrast of the two regions' means: |m1 - m2| / (m1 + m2).
        /// </summary>
        public double CalcContrast(IImage<float> img, RoiBaseClass roi1, RoiBaseClass roi2)
        {
            var mean1 = CalcMean(img, roi1);
            var mean2 = CalcMean(img, roi2);
            // Example: means 300 and 100 give 200 / 400 = 0.5.
            return Math.Abs(mean1 - mean2) / (mean1 + mean2);
        }
    }
}
