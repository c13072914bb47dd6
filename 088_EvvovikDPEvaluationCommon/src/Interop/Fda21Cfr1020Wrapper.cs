using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.Phobos.Common;

namespace Evvovik.DPEvaluation.Common.Interop
{
    /// <summary>
    /// Measurements after 21 CFR 1020.33 on the sagittal phantom slice.
    /// </summary>
    public class Fda21Cfr1020Wrapper : CommonWrapper, I21Cfr1020Wrapper
    {
        public double CalcMean(IImage<float> img, RoiBaseClass roi) =>
            NativeKernels.ComputeMean(NativeKernels.GetFloatImageRoi(img, roi.ToPixelRoi(img)));

        public MtfResult CalcMtf(IImage<float> img, RoiBaseClass roi) =>
            NativeKernels.ComputeMtf(NativeKernels.GetFloatImageRoi(img, roi.ToPixelRoi(img)), img.PixelSize);

        public RegionsOfInterest OptimizeROIs(IImage<float> img, float minVariationThresh, float minGVOffset, RegionsOfInterest rois, RoiBaseClass threshold_Roi) =>
            NativeKernels.OptimizeRois(img, minVariationThresh, minGVOffset, rois, threshold_Roi);

        /// <summary>
        /// Contrast scale CS = (muPom - muPa6) / (mean(POM) - mean(PA6)): attenuation per grey value.
        /// </summary>
        public double CalcContrastScale(IImage<float> img, RoiBaseClass pomRoi, double linearAttenuationPom, RoiBaseClass pa6Roi, double linearAttenuationPa6) =>
            NativeKernels.ComputeRatio(
                NativeKernels.GetFloatImageRoi(img, pomRoi.ToPixelRoi(img)), linearAttenuationPom,
                NativeKernels.GetFloatImageRoi(img, pa6Roi.ToPixelRoi(img)), linearAttenuationPa6);

        /// <summary>
        /// Noise in percent of the material's attenuation: sd(ROI) * CS * 100 / mu.
        /// </summary>
        public double CalcNoise(IImage<float> img, RoiBaseClass roi, double linearAttenuation, double contrastScale) =>
            NativeKernels.ComputeStdDev(NativeKernels.GetFloatImageRoi(img, roi.ToPixelRoi(img))) * contrastScale * 100 / linearAttenuation;
    }
}
